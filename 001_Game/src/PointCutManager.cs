/*
 * Sends section enter and exit pointcut events to the CRM system as JSON holding section,
 * first_time and resumed fields. It remembers the last section entered, so that entering a new one
 * first sends an exit_section event for the old one.
 */
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class PointCutManager : GameComponent
    {
        // the location we last pointcutted into, so we can pointcut out easily
        private string mCurrentSectionName = "";

        public static PointCutManager Instance => GameApplication.Instance.World.GetActiveComponent<PointCutManager>();

        /// <summary>
        /// While a tutorial is ready, no events are sent and the remembered section is forgotten.
        /// Otherwise the remembered section gets an exit event, unless this call is a resume, and
        /// is then cleared.
        /// </summary>
        public void OnNewSectionEntered(string location, string name, bool firstTime = false, bool resumed = false)
        {
            if (TutorialManager.Instance.IsTutorialReady == true)
            {
                mCurrentSectionName = "";
                return;
            }
            
            if (!string.IsNullOrWhiteSpace(mCurrentSectionName))
            {
                if (resumed == false)
                {
                    JObject data = CreatePointCutJson(mCurrentSectionName, false, false);
                    var crm = OizysManager.GetSystem<lannelia.CRMSystem>();
                    crm.TriggerPointcut("exit_section", data.ToString());
                }

                mCurrentSectionName = "";
            }

            if (!string.IsNullOrWhiteSpace(location))
            {
                // Enter events are sent only once the final tutorial step is complete. Because the
                // remembered section was just cleared, every non-blank location passes the next
                // check.
                if (PlayerProfile.Instance.FlaggedEventsData.IsTutorialComplete(TutorialType.FinalStep))
                {
                    if (location != mCurrentSectionName)
                    {
                        JObject data = CreatePointCutJson(location, firstTime, resumed);
                        var crm = OizysManager.GetSystem<lannelia.CRMSystem>();
                        crm.TriggerPointcut(name, data.ToString());

                        mCurrentSectionName = location;
                    }
                }
            }
        }

        private JObject CreatePointCutJson(string location, bool firstTime, bool resumed)
        {
            JObject data = new JObject();
            data["section"] = location;
            data["first_time"] = firstTime;
            data["resumed"] = resumed;

            return data;
        }
    }
}
