/*
 * When it starts, shows a spinner at this object's position on screen and asks DLCManager to load
 * FileToLoad under this object's parent. When the loaded object arrives, it gets the local
 * transform of a child named "Transform" if there is one, and OnDLCLoaded is raised with it.
 * Stopping the component cancels a load still in progress.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface;

using Vector2 = Ixtarex.Engine.Vector2;

namespace Game
{
    public class DLCLoaderComponent : GameComponent
    {
        [FileName("Template", "*.*")]
        public string FileToLoad { get; set; }

        public Game.ISpinner Spinner { get; private set; }

        private AsyncGameObjectLoader mLoader;
        public event System.EventHandler<Ixtarex.Engine.GameObject> OnDLCLoaded;

        public override void OnStart()
        {
            Vector2 center = CameraDirectorComponent.Instance.ActiveCamera.WorldToScreen(
                base.GameObject.WorldPosition, WorldExtensions.GetUIScreenSize(GameApplication.Instance.World));
            Spinner = new Game.Spinner("Menus/images/loadscreens/rocket_spinner.png", center, 1f, UILayer.Load);
            mLoader = DLCManager.Instance.LoadGameObject(GameObject.Parent, FileToLoad, CreateOptions.None, Spinner, DLCLoadedCallback);
        }

        private Ixtarex.Engine.Transform? TransformToApply
        {
            // Read again on each access, and null when the child is missing, so the loaded object
            // keeps its own transform.
            get { return GameObject.GetChildByName("Transform", false)?.LocalTransform; }
        }

        private void DLCLoadedCallback(GameObject obj)
        {
            if (TransformToApply.HasValue)
                obj.LocalTransform = TransformToApply.Value;

            OnDLCLoaded?.Invoke(this, obj);
        }

        public override void OnStop()
        {
            mLoader?.Cancel();
            mLoader = null;
        }
    }
}
