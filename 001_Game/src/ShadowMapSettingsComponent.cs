/*
 * Holds shadow settings for the world's global ShadowMapComponent: two offsets, cascade count, two
 * cascade splits, cascade interstice size, depth pixel format and the shadowing light. Each setter
 * stores its value, marks it in a bit mask and forwards it at once if the global effect exists.
 * OnCreate fills every value not yet assigned from the effect's current settings, so unassigned
 * properties adopt the effect's values instead of zeros. OnActivate pushes the full set plus the
 * light and the device's shadow map size, and OnDestroy detaches the light only if the effect
 * still uses this component's light.
 */
using System;
using Ixtarex.Engine;
using Component = Ixtarex.Engine.Component;
using System.ComponentModel;

namespace Game
{
    [Component("Graphics/MaterialClampSettings", false)]
    public class ShadowMapSettingsComponent : Component
    {
        /// <summary>
        /// One bit per property, recording which properties have been assigned.
        /// </summary>
        [Flags]
        private enum EnumPropertySet
        {
            None                = 0,

            ConstantOffset      = 1 << 0,
            NormalOffset        = 1 << 1,
            CascadeCount        = 1 << 2,
            CascadeSplit0       = 1 << 3,
            CascadeSplit1       = 1 << 4,
            CascadeIntersticeSize = 1 << 5,
            PixelFormat = 1 << 6
        }

        /// <summary>
        /// A clear bit means the field still holds its default and OnCreate may overwrite it from
        /// the effect; a set bit keeps the assigned value.
        /// </summary>
        private EnumPropertySet mPropertySetMask = EnumPropertySet.None;

        /// <summary>
        /// The light handed to the effect on activation, and compared by reference on destroy.
        /// </summary>
        public DirectionalLightComponent Light { get; set; }

        private int mCascadeCount;
        private float mConstantOffset;
        private float mNormalOffset;
        private float mCascadeSplit0;
        private float mCascadeSplit1;
        private float mCascadeIntersticeSize;
		private ShadowMapComponent.DepthPixelFormat mPixelFormat;

        [Category("Offset")]
        public float ConstantOffset
        {
            get
            {
                return mConstantOffset;
            }

            set
            {
                mConstantOffset = value;
                mPropertySetMask |= EnumPropertySet.ConstantOffset;

                // The effect is looked up on every assignment. Without one the value is only
                // stored, and it reaches the effect in OnActivate.
                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    effect.SetConstantOffset(mConstantOffset);
                }
            }
        }

        [Category("Offset")]
        public float NormalOffset
        {
            get
            {
                return mNormalOffset;
            }

            set
            {
                mNormalOffset = value;
                mPropertySetMask |= EnumPropertySet.NormalOffset;

                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    effect.SetNormalOffset(mNormalOffset);
                }
            }
        }

        [Category("Cascade")]
        public int CascadeCount
        {
            get
            {
                return mCascadeCount;
            }

            set
            {
                mCascadeCount = value;
                mPropertySetMask |= EnumPropertySet.CascadeCount;

                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    effect.SetCascadeCount(mCascadeCount);
                }
            }
        }

        [Category("Cascade")]
        public float CascadeSplit0
        {
            get
            {
                return mCascadeSplit0;
            }

            set
            {
                mCascadeSplit0 = value;
                mPropertySetMask |= EnumPropertySet.CascadeSplit0;

                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    // Uses split index 0 here and index 1 for CascadeSplit1.
                    effect.SetCascadeSplit(0, mCascadeSplit0);
                }
            }
        }

        [Category("Cascade")]
        public float CascadeSplit1
        {
            get
            {
                return mCascadeSplit1;
            }

            set
            {
                mCascadeSplit1 = value;
                mPropertySetMask |= EnumPropertySet.CascadeSplit1;

                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    effect.SetCascadeSplit(1, mCascadeSplit1);
                }
            }
        }

        [Category("Cascade")]
        public float CascadeIntersticeSize
        {
            get
            {
                return mCascadeIntersticeSize;
            }

            set
            {
                mCascadeIntersticeSize = value;
                mPropertySetMask |= EnumPropertySet.CascadeIntersticeSize;

                ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
                if (effect != null)
                {
                    effect.SetCascadeIntersticeSize(mCascadeIntersticeSize);
                }
            }
        }

		public ShadowMapComponent.DepthPixelFormat PixelFormat
		{
			get
			{
				return mPixelFormat;
			}
			set
			{
				mPixelFormat = value;
				mPropertySetMask |= EnumPropertySet.PixelFormat;

				ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
				if (effect != null)
				{
					effect.PixelFormat = mPixelFormat;
				}
			}
		}

        /// <summary>
        /// Example: if only CascadeCount was assigned before creation, the mask starts at 4, the
        /// other six values are read from the effect, and the mask ends with all seven bits set.
        /// With no effect present, unassigned fields keep their defaults.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
            if (effect != null)
            {
                // The bit is set as the value is adopted, so every field counts as assigned
                // afterwards.
                if ((mPropertySetMask & EnumPropertySet.ConstantOffset) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.ConstantOffset;
                    mConstantOffset = effect.GetConstantOffset();
                }

                if ((mPropertySetMask & EnumPropertySet.NormalOffset) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.NormalOffset;
                    mNormalOffset = effect.GetNormalOffset();
                }

                if ((mPropertySetMask & EnumPropertySet.CascadeCount) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.CascadeCount;
                    mCascadeCount = effect.GetCascadeCount();
                }

                if ((mPropertySetMask & EnumPropertySet.CascadeSplit0) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.CascadeSplit0;
                    mCascadeSplit0 = effect.GetCascadeSplit(0);
                }

                if ((mPropertySetMask & EnumPropertySet.CascadeSplit1) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.CascadeSplit1;
                    mCascadeSplit1 = effect.GetCascadeSplit(1);
                }

                if ((mPropertySetMask & EnumPropertySet.CascadeIntersticeSize) == 0)
                {
                    mPropertySetMask |= EnumPropertySet.CascadeIntersticeSize;
                    mCascadeIntersticeSize = effect.GetCascadeIntersticeSize();
                }

				if ((mPropertySetMask & EnumPropertySet.PixelFormat) == 0)
				{
					mPropertySetMask |= EnumPropertySet.PixelFormat;
					mPixelFormat = effect.PixelFormat;
				}
			}
        }

        public override void OnActivate()
        {
            base.OnActivate();

            ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
            if (effect != null)
            {
                // Reapplies every stored value, including those assigned while no effect existed.
                effect.Light = Light;
                effect.SetConstantOffset(mConstantOffset);
                effect.SetNormalOffset(mNormalOffset);
                effect.SetCascadeCount(mCascadeCount);
                effect.SetCascadeSplit(0, mCascadeSplit0);
                effect.SetCascadeSplit(1, mCascadeSplit1);
                effect.SetCascadeIntersticeSize(mCascadeIntersticeSize);
                effect.PixelFormat = mPixelFormat;

                // A device size of 0 or less leaves the effect's current shadow map size
                // unchanged.
                int newSize = DeviceOptionsManager.GetInstance().ShadowMapSize;
                if (newSize > 0) effect.ShadowMapSize = newSize;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ShadowMapComponent effect = World.GetGlobalComponent<ShadowMapComponent>();
            // Clears the light only when the effect still points at this component's light, so a
            // light assigned elsewhere since then is kept.
            if (effect != null && effect.Light == Light)
            {
                effect.Light = null;
            }
        }
    }
}
