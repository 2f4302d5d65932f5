/*
 * Tutorial action that ends at once but, when its tutorial ends, unsubscribes and asks the
 * tutorial manager to check and load the tutorial for ScreenToLoadTutorial.
 */
using System;

namespace Game
{
    public class PreloadTutorialAction : TutorialAction
    {
        public RequiredScreen ScreenToLoadTutorial { get; set; }

        protected override void Create()
        {
            Tutorial.End += PreLoadNext;
            EndAction();
        }

        public override void Destroy()
        {
        }

        private void PreLoadNext(object sender, EventArgs e)
        {
            (sender as Tutorial).End -= PreLoadNext;
            TutorialManager.Instance.CheckAndLoadTutorial(ScreenToLoadTutorial);
        }
    }
}
