/*
 * Creates the on-screen spinner only when Start is called. Start adds the spinner to the chosen UI
 * layer and updates it every frame through a task batch. Stop cancels that task, removes and
 * disposes the spinner, and clears the started flag, so the same object can be started again. The
 * constructor only stores the settings.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using UserInterface;
using Game.Components.UI;
using Common;

namespace Game
{
    /// <summary>
    /// Draws and handles the moving of a circular spinner.
    /// </summary>
    public class Spinner : ISpinner
    {
        /// <summary>
        /// Places a half-scale spinner 0.3 units above the minifig parent's world position,
        /// projected into UI screen coordinates by the active camera.
        /// </summary>
        public static Spinner MakeSpinnerForAsyncMinifigLoad(GameObject minifigParent)
        {
            Vector3 dir = Vector3.Up * 0.3f;
            Vector2 spinnerPos = CameraDirectorComponent.Instance.ActiveCamera.WorldToScreen(minifigParent.WorldPosition + dir, GameApplication.Instance.World.GetUIScreenSize());
            return new Spinner("Menus/images/loadscreens/rocket_spinner.png", spinnerPos, 0.5f);
        }
    
        /// <summary>
        /// Reads and writes the live spinner, which exists only between Start and Stop.
        /// </summary>
        public Vector2 Position
        {
            get { return mUISpinner.Position; }
            set { mUISpinner.Position = value; }
        }


        public Spinner(string bitmap, Vector2 position, float scale = 1, UILayer uiLayer = UILayer.Load)
        {
            mBitmap = bitmap;
            mPosition = position;
            mScale = scale;
            mUILayer = uiLayer;
        }

        public void Start()
        {
            // A second Start while running does nothing, so only one spinner and one update task
            // ever exist per instance.
            if (mIsStarted)
                return;
            else mIsStarted = true;

            mUISpinner = new CSSpinner(mBitmap, mPosition, mScale);
            mUISpinner.Name = "Spinner";
            UIRootNode.Instance.AddToLayer(mUILayer, mUISpinner);
            mTaskBatch.Create((dt) => mUISpinner.Update(dt));
        }

        public void Stop()
        {
            // Stop before Start, or a repeated Stop, returns here without touching the layer.
            if (mUISpinner == null)
                return;

            mTaskBatch.CancelAll();
            UIRootNode.Instance.RemoveFromLayer(mUILayer, mUISpinner);
            mUISpinner.Dispose();
            mUISpinner = null;
            mIsStarted = false;
        }

        private CSSpinner mUISpinner;
        private readonly string mBitmap;
        private readonly Vector2 mPosition;
        private readonly float mScale;
        private readonly UILayer mUILayer;
        private bool mIsStarted;

        private readonly UpdaterGameTaskBatch mTaskBatch = new UpdaterGameTaskBatch();
    }
}
