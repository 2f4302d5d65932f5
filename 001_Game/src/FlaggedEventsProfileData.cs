/*
 * Tracks one-off profile flags: completed game events as a bitmask, completed tutorials as a list,
 * and the chosen town square visual profile. Completing an event or changing the visual profile
 * updates the local value and then starts a server send that is not awaited. Completing a tutorial
 * is stored only locally. Deserialize returns an empty instance on null input or on any
 * deserialization exception, so bad saved data resets these flags instead of failing the load.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Templates;
using Common;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// All misc boolean profile data used to keep track of certain event types
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FlaggedEventsProfileData
    {
        /// <summary>
        /// Has no initializer, so it holds its type's default until set or deserialized.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        [JsonProperty("CompletedGameEvents")]
        public BitMask<FlaggedEventsType> CompletedEventsMask;

        [TemplateIgnore(true)]
        [Browsable(false)]
        [JsonProperty("CompletedTutorials")]
        public List<TutorialType> CompletedTutorialsMask = new List<TutorialType>();

        [TemplateIgnore(true)]
        [Browsable(false)]
        [JsonProperty("tsvp")]
        public TownSquareVisualProfileId TownSquareVisualProfile;
        
        public void CompleteEvent(FlaggedEventsType type)
        {
            // The local bit is set first, so IsEventComplete reports true at once, before the
            // server replies.
            CompletedEventsMask.Set(type);

            MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCompleteFlaggedEvent(type));
        }

        public bool IsEventComplete(FlaggedEventsType type)
        {
            return CompletedEventsMask.IsSet(type);
        }

        /// <summary>
        /// Marks the given tutorial as completed so it does not play again.
        /// </summary>
        /// <param name="type"></param>
        public void CompleteTutorial(TutorialType type)
        {
            // No duplicate check; a repeated call adds the type again, and IsTutorialComplete is
            // true either way.
            CompletedTutorialsMask.Add(type);
        }

        public bool IsTutorialComplete(TutorialType type)
        {
            return CompletedTutorialsMask.Contains(type);
        }

        public void SetTownSquareVisualProfile( TownSquareVisualProfileId profId )
        {
            TownSquareVisualProfile = profId;
            // The send task is not awaited, so this method returns before the server call
            // finishes.
            MoreAsync.FireAndForgetTask( TorNetServerManager.Instance.SendSetTownSquareVisualProfile( profId ) );
        }

        public static FlaggedEventsProfileData Deserialize(JObject data)
        {
            if (data != null)
            {
                // Any exception from ToObject lands in the catch below and yields a fresh, empty
                // instance.
                try
                {
                    FlaggedEventsProfileData objData = data.ToObject<FlaggedEventsProfileData>();
                    return objData;
                }
                catch (System.Exception)
                {
                    // Something went wrong with deserializing data. Will not proceed.
                    return new FlaggedEventsProfileData();
                }
            }

            return new FlaggedEventsProfileData();
        }

        public JObject Serialize()
        {
            // Only the three JsonProperty members are written, under "CompletedGameEvents",
            // "CompletedTutorials" and "tsvp".
            return JObject.FromObject(this);
        }
    }
}
