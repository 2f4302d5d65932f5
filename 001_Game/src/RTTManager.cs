using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Owns a separate World built from a template and updates it each frame so its contents can be
    /// drawn to textures.
    /// </summary>
    [Component("RTTManager", false)]
    public class RTTManager : Component, IDisposable
	{
		private string mRTTWorldTemplate = "";
		[FileName("All", "*.tx")]
		public string RTTWorldTemplate
		{
			get
			{
				return mRTTWorldTemplate;
			}
			set
			{
				// Changing the template destroys the current world; it is only rebuilt by
				// MakeWorldIfNull, which here runs from OnCreate.
				if (mRTTWorldTemplate != value)
				{
					mRTTWorldTemplate = value;
					mRTTWorld?.Root.Destroy();
					mRTTWorld = null;
                }
			}
		}

        private World mRTTWorld;
        public GameObject LeftRTTContainer
		{
			get 
			{
				// the object containing the RTTWorld is always the first child of the RTTWorld
				if (mRTTWorld != null)
				{
					GameObject RTTRoot = mRTTWorld.Root.Children.FirstOrDefault();
					return(RTTRoot?.FindObject(LeftRTTContainerPath));
				}

				return(null);
			}
		}
        public GameObject RightRTTContainer
        {
            get
            {
                // the object containing the RTTWorld is always the first child of the RTTWorld
                if (mRTTWorld != null)
                {
                    GameObject RTTRoot = mRTTWorld.Root.Children.FirstOrDefault();
                    return (RTTRoot?.FindObject(RightRTTContainerPath));
                }

                return (null);
            }
        }

        public string LeftRTTContainerPath { get; set; } = "LeftMinifigRTTContainer";
        public string RightRTTContainerPath { get; set; } = "RightMinifigRTTContainer";

        void MakeWorldIfNull()
		{
			// An empty template means no world is created and both container getters return null.
			if (mRTTWorldTemplate != "" && mRTTWorld == null)
			{
				mRTTWorld = new World(false, true, false, mRTTWorldTemplate, false);
				// Switching to Playing and straight back to Stopped puts the new world through a
				// play-mode change once before it is left stopped.
				mRTTWorld.PlayMode = Ixtarex.Engine.PlayMode.Playing;
				mRTTWorld.PlayMode = Ixtarex.Engine.PlayMode.Stopped;
			}
        }

		protected override void OnCreate()
		{
			base.OnCreate();

			MakeWorldIfNull();
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }

        public override void OnUpdate()
		{
			base.OnUpdate();

			// Advances the separate world with the main world's frame time, since nothing else
			// updates it.
			mRTTWorld?.Update(World.DeltaTime.Seconds);
		}

        public void Dispose()
        {
            mRTTWorld?.Dispose();
            mRTTWorld = null;
        }
	}
}
