/*
 * Holds a debug stats HUD that is hidden by default. It can be toggled or forced visible, and it
 * can be given credential and build-info text. Once per second of accumulated frame time, its
 * update samples render stats, memory and the active minifig count.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(DebugStatsView))]
    public class DebugStatsController : HudController, IManageableLifetime
    {
        new private DebugStatsView mView; //View

        /// <summary>
        /// Seconds of accumulated frame time between samples.
        /// </summary>
        private float mTargetTime = 1;
        private float mElapsedTime = 0;
        public int SpawnedVFX = 0;

        public void OnInit()
        {
            Spawn();
        }

        public void OnDestroy()
        {
            Despawn();
        }

        //IUIController functions
        override protected void OnSetupView(IUIView view)
        {
            mView = view as DebugStatsView;
            mView.StatsString = "Initializing DebugStats";
            // Starts hidden; ToggleDebugStats or ShowDebugStats reveals it.
            Visible = false;
        }

        public void OnViewDestroyed(IUIView view)
        {
            
        }
        public void ToggleDebugStats()
        {
            Visible = !Visible;
        }

        public void ShowDebugStats()
        {
            Visible = true;
        }

        public void SetCredentialString(string creds)
        {
            // Needs the view to be set up first, as does SetBuildInfoString.
            mView.CredentialString = creds;
        }

        public void SetBuildInfoString(string buildInfo)
        {
            mView.BuildInfoString = buildInfo;
        }

        public void OnUpdate()
        {
            if (mElapsedTime >= mTargetTime)
            {
                // Resets to 0 without adding this frame's time, so each interval runs slightly
                // over mTargetTime.
                mElapsedTime = 0;
                int fpsCount = GameApplication.Instance.World.RenderStats.FPS;
                int triangles = GameApplication.Instance.World.RenderStats.Triangles;
                int drawCalls = GameApplication.Instance.World.RenderStats.DrawCalls;
                // Integer division truncates, so 52,428,800 becomes 50.
                int allocatedMemory = MemoryMonitor.GetTotalMemoryAllocated() / (1024 * 1024);

                float deltaTimeMillisec = GameApplication.Instance.World.DeltaTime.Milliseconds;
                int activeMinifigs = GameApplication.Instance.World.EnumerateActiveComponents<MinifigComponent>().ToArray().Length;
            }
            else
            {
                mElapsedTime += GameApplication.Instance.World.DeltaTime.Seconds;
            }


        }
    }
}
