/*
 * Engine component that exposes a loading screen controller through ILoadingScreenProvider. Show
 * and Hide spawn and despawn the controller, DisplayInEngine maps a bool onto them, and OnUpdate
 * passes the component's update on to the controller.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game.Components.UI
{
    [Component("UI/Controller/LoadingScreenController")]
    [KeepInHeadlessMode(false)]
    public class LoadingScreenControllerComponent : UIControllerHolderComponent<LoadingScreenController>, ILoadingScreenProvider
    {
        /// <summary>
        /// Looked up among the current world's components, so it is null when there is no world or
        /// the world lacks this component.
        /// </summary>
        public static LoadingScreenControllerComponent Instance { get { return GameApplication.Instance.World?.WorldComponents.GetComponent<LoadingScreenControllerComponent>(); } }

        public class LoadingScreenItem
        {
            [FileName("Level Template File", "*.tx")]
            public string KeyWord { get; set; }

            [FileName("Loading Screen File", "*.png")]
            public string Image { get; set; }
        }

        public List<LoadingScreenItem> LoadingScreen { get; set; }
        public Dictionary<LoadingScreenInfoType, string> LoadingInfoText { get; private set; } = new Dictionary<LoadingScreenInfoType, string>();
        private string m_debugText = string.Empty;

        private LoadingScreenControllerComponent() { }

        public void UpdateLoadingInfoText(LoadingScreenInfoType infoType, string text)
        {
        }

        public void SetBackgroundImage(string imageName) => Controller.SetBackgroundImage(imageName);

        public void Hide() => Controller.Despawn();
        public void Show()
        {
            // Each showing starts with an empty info text table.
            LoadingInfoText.Clear();
            Controller.Spawn();
        }

        public bool VisibleInAllViews { get; set; }

        public bool DisplayInEngine
        {
            get { return Controller.Visible; }
            // Reads the controller's Visible flag but writes through Show and Hide, so setting
            // true also clears LoadingInfoText.
            set { if (value) { Show(); } else { Hide(); } }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Passes the update on after the base component's own update.
            Controller.OnUpdate();
        }
    }
}
