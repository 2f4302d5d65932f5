using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Handles in-game camera switching. Singleton instance can be obtained with GameStateManager class.
    /// Only one camera is active at any given time. ActiveCamera is the camera that is currently active, 
    /// DefaultCamera is the camera that is active when no other cameras are active.
	/// </summary>
	public class CameraDirectorComponent
	{
        /// <summary>
        /// Null when there is no GameStateManager instance; throws if the current game state is
        /// null.
        /// </summary>
        public static CameraDirectorComponent Instance { get => GameStateManager.Instance?.CurrentGameState.CameraDirector; }

        private List<CameraComponent> mCameras = new List<CameraComponent>();
        /// <summary>
        /// Adds a TweenTransformAction to the active camera the first time one is needed, so tweens
        /// always have a component to run on.
        /// </summary>
        private TweenTransformAction CameraTween { get => ActiveCamera.GetComponent<TweenTransformAction>() ?? ActiveCamera.GameObject.AddComponent<TweenTransformAction>(); }
        private Transform CameraTransform { get => ActiveCamera.GameObject.WorldTransform; }

        /// <summary>
        /// All cameras created in game. Last camera is the active camera.
        /// </summary>
        public List<CameraComponent> Cameras { get => mCameras; }

        /// <summary>
        /// Currently active camera.
        /// </summary>
        public CameraComponent ActiveCamera { get => mCameras.LastOrDefault(); }

        /// <summary>
        /// Default camera.
        /// </summary>
        public CameraComponent DefaultCamera { get => GameApplication.Instance.World.Root.FindObject("Cameras/Main Camera/Camera Holder")?.GetComponent<CameraComponent>(); }

        public void CameraComponent() { }
	    /// <summary>
	    /// Resets cameras to default camera.
	    /// </summary>
	    public void ResetCameras()
        {
            // The default camera is looked up by path on every access, so if it cannot be found
            // the stack is left empty and ActiveCamera returns null.
            mCameras.Clear();

            if (DefaultCamera != null)
            {
                mCameras.Add(DefaultCamera);
                SetCameraEnabled(DefaultCamera, true);
                DefaultCamera.Main = true;
            }
        }

        /// <summary>
        /// Pushes new camera onto the stack.
        /// </summary>
        public void PushCamera(CameraComponent camera)
        {
            // Pushing the camera that is already active does nothing, so it is never listed twice
            // in a row.
            if (camera != ActiveCamera)
            {
                // A camera whose object is "unrooted" is left as it is, not disabled; the
                // null-conditional also covers an empty stack.
                if (ActiveCamera?.GameObject?.Path != "unrooted")
                {
                    SetCameraEnabled(ActiveCamera, false);
                }

                SetCameraEnabled(camera, true);
                camera.Main = true;
                mCameras.Add(camera);
            }
        }

        /// <summary>
        /// Pop camera off the camera stack. Cannot pop the default camera.
        /// </summary>
        /// <returns>Returns true if camera was popped, otherwise false (i.e. default camera will not be popped).</returns>
        public bool PopCamera()
        {
            // The bottom entry is never removed, so the stack always keeps one camera once it
            // holds any.
            if (mCameras.Count > 1)
            {
                if (ActiveCamera.GameObject.Path != "unrooted")
                {
                    SetCameraEnabled(ActiveCamera, false);
                }

                mCameras.RemoveAt(mCameras.Count - 1);

                // If the newly exposed camera is "unrooted" it is skipped by popping again, until
                // a rooted camera or the bottom entry is reached.
                if (ActiveCamera.GameObject.Path != "unrooted")
                {
                    ActiveCamera.Main = true;
                    SetCameraEnabled(ActiveCamera, true);
                }
                else
                {
                    PopCamera();
                }
                    
                return true;
            }
            else
            {
                return false;
            }
        }

        private void SetCameraEnabled(CameraComponent camera, bool enabled)
        {
            if (camera != null)
                camera.GameObject.Enabled = enabled;
        }

        /// <summary>
        /// Moves camera between the start transform and end transform.
        /// </summary>
        /// <param name="startTransform">The start transform.</param>
        /// <param name="endTransform">End transform.</param>
        /// <param name="duration">Duration of tweening.</param>
        public void MoveTo(TweenTransform startTransform, TweenTransform endTransform, float duration) => MakeMoveToTask(startTransform, endTransform, duration).Run();
        public void MoveTo(TweenTransform endTransform, float duration) => MakeMoveToTask(endTransform, duration).Run();
		
		/// <summary>
		/// The task finishes only when the tween's completion callback runs, so tasks run in
		/// sequence wait for the whole move.
		/// </summary>
		public GameTask MakeMoveToTask(TweenTransform startTransform, TweenTransform endTransform, float duration)
		{
			return new GenericWaitingGameTask((GenericWaitingGameTask t) => CameraTween.StartTween(startTransform, endTransform, duration, () => t.FinishWaiting(), CubicEaseOut));
		}
		
		public GameTask MakeMoveToTask(TweenTransform endTransform, float duration)
		{
			// A null start makes the tween begin from wherever the camera currently is.
			return new GenericWaitingGameTask((GenericWaitingGameTask t) => CameraTween.StartTween(null, endTransform, duration, () => t.FinishWaiting(), CubicEaseOut));
		}

		#region Easing functions
		private float QuadraticEaseOut(float t) { return -t * (t - 2); }
		/// <summary>
		/// (t - 1)^3 + 1 maps 0 to 0 and 1 to 1 and slows near the end; t = 0.5 gives 0.875.
		/// </summary>
		private float CubicEaseOut(float t) { return (float)Math.Pow(t - 1, 3) + 1; }
		private float QuarticEaseOut(float t) { return -(float)Math.Pow(t - 1, 4) + 1; }
		private float QuinticEaseOut(float t) { return (float)Math.Pow(t - 1, 5) + 1; }
		#endregion
	}
}
