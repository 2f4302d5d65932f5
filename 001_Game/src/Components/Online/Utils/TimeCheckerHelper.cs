using Ixtarex.Engine;

namespace Game.Components.Online.Utils
{
    /// <summary>
    /// Helper class for timer related operations like checking if its time for a timer to complete or reset or refresh
    /// </summary>
    public class TimeCheckerHelper : Component
    {
        /// <summary>
        /// Starting the counter at the target makes the first update run the check at once. After
        /// that it runs about once per second.
        /// </summary>
        float elapsedTime = 1f;
        float targetTime = 1f;

        /// <summary>
        /// Game object to use to workout if notification need be triggered
        /// </summary>
        public GameObject NotificationObject { get; set; }

        public string TimerId { get; set; } = string.Empty;

        public override void OnStart()
        {
            base.OnStart();            
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // DeltaTime.Seconds is added as a float. If it is a TimeSpan component rather than a
            // total, fractions of a second are dropped.
            elapsedTime += World.DeltaTime.Seconds;
            if (elapsedTime >= targetTime)
            {
                elapsedTime = 0;
                if (NotificationObject != null)
                {
                }
            }
        }
    }
}
