/*
 * Plays a VFX file inside the Flash-style display tree by wrapping it in a display container.
 * Setting Path validates the file and rebuilds the effect, but only once the control is on a
 * Stage, because the VFX manager needs Stage.World. Stage add and remove events rebuild and tear
 * down the effect, so it exists only while the control is displayed. Loop, UniformScale and the
 * play state are kept in fields and reapplied on every rebuild. An animator "clipEnd" event is
 * turned into the OnComplete event.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Linq;
using System.Collections.Generic;
using Common;


namespace UserInterface.Controls.CS
{
    /// <summary>
    /// The VFX, its manager and its world display are owned here and are created in Init and
    /// destroyed in Clear.
    /// </summary>
    public class CSBdaeDisplay : DisplayObjectContainer
    {
        #region Public Events
        /// <summary>
        /// Raised only when the animator reports an event named "clipEnd"; nothing is raised before
        /// a VFX exists.
        /// </summary>
        public event Action OnComplete;
        #endregion

        #region Public Properties
        /// <summary>
        /// A change of value asserts the file exists and rebuilds only if it does, so a missing
        /// file leaves the old effect in place. Assigning the current value again does nothing and
        /// does not restart playback.
        /// </summary>
        public string                           Path                { get { return mPath; } set { if( mPath != value ) { mPath = value; LogUtils.Assert( GlfStream.Exists( mPath ), "Unable to find file at -> " + mPath + "." ); if( GlfStream.Exists( mPath ) ) { ReInit(); } } } }
        /// <summary>
        /// The setter always stores mLoop so a later rebuild reapplies it. The getter reads the
        /// live VFX and returns false while no VFX exists, even though mLoop starts as true.
        /// </summary>
        public bool                             Loop                { get { return mVFX?.Loop ?? false; } set { if( mVFX != null ) { mVFX.Loop = value; } mLoop = value; } }
        /// <summary>
        /// Defaults to 100 through mUniformScale. The value is pushed to a live VFX at once and
        /// also applied in Init.
        /// </summary>
        public float                            UniformScale        { get { return mUniformScale; } set { if( mUniformScale != value ) { mUniformScale = value; if( mVFX != null ) { mVFX.UniformScale = mUniformScale; } } } }
        /// <summary>
        /// Read only in Init, so changing it after the effect is built has no effect until the next
        /// rebuild.
        /// </summary>
        public bool                             ShowBounds          { get; set; } = false;
        
        public GameObject                       FXGameObject        { get { return mVFX?.GameObject; } }
        #endregion

        #region Initialisation
        /// <summary>
        /// Leaves Path null, so nothing is built until Path is assigned.
        /// </summary>
        public                                  CSBdaeDisplay       ()                                          { }
        public                                  CSBdaeDisplay       ( string path )                             { Path = path; }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the play flag even with no VFX yet, so Init later starts playback. With a VFX it
        /// enables the object and rewinds to time 0.
        /// </summary>
        public void                             Start               ()                                          { mPlaying = true; if( mVFX != null ) { mVFX.GameObject.Enabled = true; mVFX.Time = 0f; } }
        /// <summary>
        /// Like Start, records the flag for Init and, with a VFX, disables it and resets its time
        /// to 0.
        /// </summary>
        public void                             Stop                ()                                          { mPlaying = false; if( mVFX != null ) { mVFX.GameObject.Enabled = false; mVFX.Time = 0f; } }

        /// <summary>
        /// Expects Stage to be non-null, which ReInit and OnAddedToStage ensure. It builds
        /// container, then world display, then VFX, then reapplies the stored scale, loop and play
        /// state.
        /// </summary>
        void                                    Init                ()                                          
        {
            mVFXManager                                             = new VFXManager( Stage.World );
            mVFXContainer                                           = new MovieClip();
            AddChild( mVFXContainer );

            mWorldDisplay                                           = new WorldDisplay() { Ortho = false, NearPlane = 100, FarPlane = 10000 };
            mVFXContainer.AddChild( mWorldDisplay );

            mVFX                                                    = mVFXManager.GetInstance( Path, VFXManager.ReleaseMode.SYSTEM );
            mVFX.UniformScale                                       = mUniformScale;
            mVFX.Loop                                               = mLoop;
            mVFX.AnimatorComponent.EventHandlers                    += OnAnimatorEvent;
            mWorldDisplay.AddChild( mVFX );

            // Reapplies the play state chosen before the VFX existed, such as a Stop called right
            // after construction.
            if( mPlaying )                                          { Start(); } else { Stop(); }
            if( ShowBounds )                                        { GenerateBounds( mWorldDisplay ); }
        }

        void                                    OnAnimatorEvent     ( object sender, AnimatorEventArgs e )
        { 
            string name = e.Name;
            // Any other animator event is ignored.
            if( name != "clipEnd" ) { return; }

            OnComplete?.Invoke();
        }

        /// <summary>
        /// Clears first so an old effect never outlives a path change. The -= before += keeps
        /// exactly one subscription if ReInit runs more than once.
        /// </summary>
        void                                    ReInit              ()                                          { Clear(); if( Stage != null ) { Init(); RemovedFromStage -= OnRemovedFromStage; RemovedFromStage += OnRemovedFromStage; } else { AddedToStage -= OnAddedToStage; AddedToStage += OnAddedToStage; } }

        void                                    Clear               ()                                          { mVFXManager?.Destroy(); mWorldDisplay?.Dispose(); RemoveChild( mVFXContainer ); }
        /// <summary>
        /// Swaps to listening for removal, so adds and removals alternate between building and
        /// clearing.
        /// </summary>
        void                                    OnAddedToStage      ( object sender, EventArgs e )              { AddedToStage -= OnAddedToStage; RemovedFromStage += OnRemovedFromStage; Init(); }
        /// <summary>
        /// Tears the effect down while off stage and waits for the next add to rebuild it.
        /// </summary>
        void                                    OnRemovedFromStage  ( object sender, EventArgs e )              { RemovedFromStage -= OnRemovedFromStage; Clear(); AddedToStage += OnAddedToStage; }

        /// <summary>
        /// Draws a black fill at alpha 125 from the VFX's 2D bounds and inserts it at child index
        /// 0, behind the effect. It draws nothing when the bounds are empty.
        /// </summary>
        void                                    GenerateBounds      ( WorldDisplay display )
        {
            AxisBox2 targetBounds = CalculateTargetBounds( mVFX.GameObject );
            if( !targetBounds.IsEmpty )
            {
                mBounds = new Sprite() { MouseChildren = false, MouseEnabled = false };
                mBounds.Graphics.BeginFill( new Color32( 0, 0, 0, 125 ) );
                mBounds.Graphics.DrawRect( targetBounds.MinEdge.X, targetBounds.MinEdge.Y, targetBounds.MaxEdge.X, targetBounds.MaxEdge.Y );
                mBounds.Graphics.EndFill();
                display.AddChildAt( mBounds, 0 );
            }
        }

        /// <summary>
        /// Collects the world bounding boxes of non-editor mesh components, flattens their corner
        /// points, drops invalid ones and keeps the min and max of X and Y; Z is ignored. Example:
        /// valid points with X from -5 to 3 and Y from 0 to 8 give a box from (-5,0) to (3,8). With
        /// no valid points it returns AxisBox2.Empty.
        /// </summary>
        AxisBox2 CalculateTargetBounds(GameObject target)
        {
            IEnumerable<AxisBox3> enumerable = from mesh in target.AllComponents.Where((Component cmp) => !cmp.IsEditorOnly()).OfType<MeshComponent>() select mesh.WorldBoundingBox;
            List<Vector3> list = (from boundingBox in enumerable
                                  from point in boundingBox.Points
                                  where point.IsValid
                                  select point).ToList();
            if (list.Count > 0)
            {
                return AxisBox2.FromOrderedPoints(new Vector2(list.Min((Vector3 point) => point.X), list.Min((Vector3 point) => point.Y)), new Vector2(list.Max((Vector3 point) => point.X), list.Max((Vector3 point) => point.Y)));
            }
            return AxisBox2.Empty;
        }
        #endregion

        #region Private Properties
        string                                  mPath;
        /// <summary>
        /// These three fields hold settings across rebuilds and default to looping, scale 100 and
        /// playing.
        /// </summary>
        bool                                    mLoop               = true;
        float                                   mUniformScale       = 100f;

        bool                                    mPlaying            = true;

        MovieClip                               mVFXContainer;
        VFX                                     mVFX;
        VFXManager                              mVFXManager;
        WorldDisplay                            mWorldDisplay;
        Sprite                                  mBounds;
        #endregion
    }
}
