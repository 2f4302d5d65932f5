/*
 * Editor component that feeds tonemapping curve settings (slope, toe, shoulder, black and white
 * clip) plus an ambient color multiplier into shader-wide global material parameters. Each
 * parameter name is a fixed prefix plus ParameterPostfix. With the postfix "_Minifig" the names
 * become e.g. "ACES_slope_Minifig", and an extra "Grad_Minifig" vertical gradient color is bound
 * and shown. Values live in fields and are pushed only while the component is Active. Setters
 * update their bound parameter at once, and OnActivate rebinds and pushes everything through
 * PrepareGlobalParameters.
 */
using System;
using Ixtarex.Util;

namespace Game {
    using Ixtarex.Engine;

    [Component("Game/Lighting/TonemapControl", false)]
    public class TonemapControl : Component {
        /// <summary>
        /// Defaults that hold until the editor or code sets new values; they are pushed on
        /// activation.
        /// </summary>
        private float m_slope = 2.51f;
        private float m_toe = 0.03f;
        private float m_shoulder = 2.43f;
        private float m_blackClip = 0.59f;
        private float m_whiteClip = 0.14f;

        /// <summary>
        /// Colors are stored as Color and sent as Vector3, matching the type the parameters are
        /// registered with.
        /// </summary>
        private Color m_AmbMultiplier = Color.White;
        private Color m_VerticalGradMultiplier = Color.White;

        private string m_ParameterPostfix = "";
        private IMaterialParameter m_slopeParam;
        private IMaterialParameter m_toeParam;
        private IMaterialParameter m_shoulderParam;
        private IMaterialParameter m_blackClipParam;
        private IMaterialParameter m_whiteClipParam;
        private IMaterialParameter m_ambMultParam;
        private IMaterialParameter m_verticalGradMultParam;
        /// <summary>
        /// True only for the exact postfix "_Minifig". It gates both the gradient parameter and its
        /// editor visibility.
        /// </summary>
        private bool IsMinifig {
            get {
                return m_ParameterPostfix == "_Minifig";
            }
        }

        private void UpdateMaterialParameterBindings()
        {
            // Registers each parameter under its postfixed name and keeps the handle. The gradient
            // handle is bound only in the minifig case and is not rebound otherwise.
            m_slopeParam = Material.AddGlobalParameter("ACES_slope"+m_ParameterPostfix, typeof(float), 1);
            m_toeParam = Material.AddGlobalParameter("ACES_toe"+m_ParameterPostfix, typeof(float), 1);
            m_shoulderParam = Material.AddGlobalParameter("ACES_shoulder"+m_ParameterPostfix, typeof(float), 1);
            m_blackClipParam = Material.AddGlobalParameter("ACES_blackClip"+m_ParameterPostfix, typeof(float), 1);
            m_whiteClipParam = Material.AddGlobalParameter("ACES_whiteClip"+m_ParameterPostfix, typeof(float), 1);
            m_ambMultParam = Material.AddGlobalParameter("ACES_ambMult"+m_ParameterPostfix, typeof(Vector3), 1);
            if (IsMinifig)
            {
                m_verticalGradMultParam = Material.AddGlobalParameter("Grad"+m_ParameterPostfix, typeof(Vector3), 1);
            }
        }

        /// <summary>
        /// Min and Max are referenced by name from the Range attributes, giving the curve values an
        /// editor range of 0 to 6.
        /// </summary>
        private float Min {  
            get {
                return 0;
            } 
        }

        private float Max {  
            get {
                return 6;
            } 
        }

        public string ParameterPostfix {
            get { return m_ParameterPostfix; }
            set { 
                m_ParameterPostfix = value; 
                // Changing the postfix while active rebinds to the new names and pushes all
                // current values. While inactive, the next OnActivate does this instead.
                if(Active)
                {
                    PrepareGlobalParameters();
                }
            }
        }

        [Range("Min", "Max")]
        public float Slope {
            get { return m_slope; }
            set { 
                m_slope = value; 
                // Setters write the parameter only while Active, relying on the handles
                // PrepareGlobalParameters bound at activation. Values set while inactive are sent
                // on the next activation.
                if(Active)
                {
                    m_slopeParam.SetValue(m_slope);
                }
            }
        }

        [Range("Min", "Max")]
        public float Toe {
            get { return m_toe; }
            set { 
                m_toe = value; 
                if(Active)
                {
                    m_toeParam.SetValue(m_toe);
                }
            }
        }

        [Range("Min", "Max")]
        public float Shoulder {
            get { return m_shoulder; }
            set { 
                m_shoulder = value; 
                if(Active)
                {
                    m_shoulderParam.SetValue(m_shoulder);
                }
            }
        }

        [Range("Min", "Max")]
        public float BlackClip {
            get { return m_blackClip; }
            set { 
                m_blackClip = value; 
                if(Active)
                {
                    m_blackClipParam.SetValue(m_blackClip);
                }
            }
        }

        [Range("Min", "Max")]
        public float WhiteClip {
            get { return m_whiteClip; }
            set { 
                m_whiteClip = value; 
                if(Active)
                {
                    m_whiteClipParam.SetValue(m_whiteClip);
                }
            }
        }

        [Ixtarex.Util.Color]
        public Color AmbientMultiplier {
            get { return m_AmbMultiplier; }
            set { 
                m_AmbMultiplier = value; 
                if(Active)
                {
                    m_ambMultParam.SetValue(m_AmbMultiplier.ToVector3());
                }
            }
        }

        [Ixtarex.Util.VisibleIf("IsMinifig")]
        [Ixtarex.Util.Color]
        public Color VerticalGradMultiplier {
            get { return m_VerticalGradMultiplier; }
            set { 
                m_VerticalGradMultiplier = value; 
                // Also requires IsMinifig, since the gradient handle is bound only under that
                // postfix.
                if(Active && IsMinifig)
                {
                    m_verticalGradMultParam.SetValue(m_VerticalGradMultiplier.ToVector3());
                }
            }
        }

        public void PrepareGlobalParameters()
        {
            // Binding comes first so the SetValue calls below reach parameters named with the
            // current postfix.
            UpdateMaterialParameterBindings();
            m_whiteClipParam.SetValue(m_whiteClip);
            m_blackClipParam.SetValue(m_blackClip);
            m_shoulderParam.SetValue(m_shoulder);
            m_toeParam.SetValue(m_toe);
            m_slopeParam.SetValue(m_slope);
            m_ambMultParam.SetValue(m_AmbMultiplier.ToVector3());
            if (IsMinifig)
            {
                m_verticalGradMultParam.SetValue(m_VerticalGradMultiplier.ToVector3());
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Base activation runs first, then every stored value is pushed to the shared
            // parameters.
            PrepareGlobalParameters();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }
    }
}
