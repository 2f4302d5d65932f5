/*
 * Eases a camera forward into its resting position over a fixed duration. Init picks the camera,
 * records its world position, and computes a start point pulled back by Distance along the
 * camera's front vector. Start then rewinds the elapsed time. Each OnUpdate advances the elapsed
 * time, maps its fraction of Duration through a cubic Bezier easing curve, and places the camera
 * that far from the start point toward the recorded position. When the elapsed time reaches
 * Duration, the camera stops moving and OnEaseInComplete is raised on that frame.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Camera/CameraEaseInComponent", false)]
    internal class CameraEaseInComponent : GameComponent
    {
        public event System.Action OnEaseInComplete = null;

        Vector3 OriginalPosition;
        Vector3 ModifiedPosition;
        Vector3 Direction;
        Vector3 DistanceVector;
        float mag;
        GameObject CameraObject;
        public float Distance { get; set; } = 10.0f;
        public float Duration { get; set; } = 5.0f;
        public bool UseForwardVectorPerFrame { get; set; } = false;

        [Ixtarex.Util.InfoText]
        [System.ComponentModel.Browsable(true)]
        [EditorOnly]
        public string BezierCurveGenerator { get { return "Generated Using: " + "http://cubic-bezier.com/"; } }
        Vector2 p0 = new Vector2(0.0f, 0.0f);
        Vector2 p3 = new Vector2(1.0f, 1.0f);
        public Vector2 BezierCurvePoint1 { get; set; } = new Vector2(0.04f, 1.08f);
        public Vector2 BezierCurvePoint2 { get; set; } = new Vector2(0.68f, 1.05f);

        public float totalTime = 0.0f;
        bool Initialized = false;

        public override void OnActivate()
        {
            base.OnActivate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void Init(bool SetPosition = true)
        {
            var camera = this.GameObject.GetComponent<CameraComponent>();
            // Uses this object when it carries a CameraComponent; otherwise it falls back to the
            // director's active camera.
            if (camera != null)
            {
                CameraObject = this.GameObject;
            }
            else
            {
                var activeCameraObject = CameraDirectorComponent.Instance.ActiveCamera;
                CameraObject = activeCameraObject?.GameObject;
            }

            OriginalPosition = CameraObject.WorldPosition;
            // Example: a camera at (0,0,0) facing +Z with Distance 10 gets a start point at
            // (0,0,-10).
            ModifiedPosition = OriginalPosition - CameraObject.Front * Distance;

            if (SetPosition)
                CameraObject.WorldPosition = ModifiedPosition;

            DistanceVector = OriginalPosition - ModifiedPosition;
            mag = DistanceVector.Length;
            Direction = DistanceVector.GetNormalized();

            Initialized = true;
        }
        /// <summary>
        /// Init runs only on the first Start. Later calls just rewind totalTime, so the positions
        /// captured the first time are reused.
        /// </summary>
        public void Start()
        {
            if (Enabled)
            {
                if (!Initialized)
                {
                    Init();
                }

                totalTime = 0;
            }
        }
        /// <summary>
        /// Jumping totalTime to Duration makes OnUpdate return early, so the camera stays where it
        /// is and OnEaseInComplete is not raised.
        /// </summary>
        public void Stop()
        {
            totalTime = Duration;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (CameraDirectorComponent.Instance == null || !Initialized)
                return;

            if (totalTime >= Duration)
            {
                return;
            }

            // totalTime is divided by Duration and passed to the curve as progress in the range
            // 0 to 1.
            totalTime += GameApplication.Instance.ApplicationDeltaTime.Seconds;

            float bezier = GetBezier(System.Math.Min(totalTime / Duration, 1.0f), BezierCurvePoint1, BezierCurvePoint2);
            Vector3 DistanceVectorToUse = DistanceVector;
            if (UseForwardVectorPerFrame)
            {
                DistanceVectorToUse = CameraObject.Front * Distance;
            }
            // Both branches place the camera at ModifiedPosition plus the vector times bezier.
            // Values above 1 overshoot the target, and negative values move it back behind the
            // start point.
            if (bezier > 0)
            {
                CameraObject.WorldPosition = ModifiedPosition + DistanceVectorToUse * (System.Math.Abs(bezier));
            }
            else
            {
                CameraObject.WorldPosition = ModifiedPosition - DistanceVectorToUse * (System.Math.Abs(bezier));
            }

            if (totalTime >= Duration)
            {
                OnEaseInComplete?.Invoke();
            }
        }

        /// <summary>
        /// Returns the Y of a cubic Bezier from (0,0) to (1,1) at parameter t equal to the
        /// progress. With the default points, t = 0.5 gives 0.375·1.08 + 0.375·1.05 + 0.125 ≈
        /// 0.924.
        /// </summary>
        float GetBezier(float linearProgress, Vector2 p1, Vector2 p2)
        {
            float t = linearProgress;
            float tInv = 1 - t;

            Vector2 pRes = tInv * tInv * tInv * p0 + (3) * tInv * tInv * t * p1 + (3) * tInv * t * t * p2 + t * t * t * p3;
            return pRes.Y;
        }


    }
}
