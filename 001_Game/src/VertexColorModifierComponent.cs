/*
 * Paints every vertex of the sibling MeshComponent with one color. A color change sets a dirty
 * flag, which is checked on activation and before each render. Off the application context's
 * executing thread, the work is sent to that thread. Unless ShareBuffers is set, the color
 * attribute is unshared first, so other meshes using the same buffer keep their colors.
 */
using System.ComponentModel;
using global::System.Threading;
using Ixtarex.Engine;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [global::Ixtarex.Engine.Component ("Graphics/VertexColorModifierComponent")]
    public class VertexColorModifierComponent : Component
    {

        [Description("If set to true, this will share the vertex buffer with all other like-models, changing those colors as well.")]
        public bool ShareBuffers {get; set;} = false;


        private Color32 mColor;
        public Color32 Color {
            get {
                return mColor;
            }
            set {
                // Any assignment marks the colors dirty, even the same value.
                mColor = value;
                mDirty = true;
            }
        }

        /// <summary>
        /// Starts true, so the first activation or render applies the color.
        /// </summary>
        bool mDirty = true;

        public VertexColorModifierComponent ()
        {
        }

        void UpdateMeshComponentColours ()
        {
            var context = GameApplication.Instance.Context;
            if (!context.IsOnExecutingThread)
            {
                // Re-enters this method on the executing thread through the context.
                context.Send (delegate { UpdateMeshComponentColours (); }, null);
            }
            else
            {
                var meshComp = GetComponent<MeshComponent> ();
                if (meshComp != null) {
                    if(!ShareBuffers) {
                        meshComp.UnsharedVertexAttribute(VertexAttributes.COLOR);
                    }
                    var colors = meshComp.GetAllVertexColors();
                    if(colors != null) {
                        for(int i = 0; i < colors.Length;++i) {
                            colors[i] = Color;
                        }
                        meshComp.SetAllVertexColors(colors, MeshVertexOptions.None);
                    }
                }
            }
            // Cleared even when there is no mesh or no color array, so nothing is retried until
            // Color is set again.
            mDirty = false;
        }


        public override void OnActivate ()
        {
            base.OnActivate ();

            UpdateColorsIfDirty();
        }

        public override void OnBeforeRender (RenderInfo renderInfo)
        {
            base.OnBeforeRender (renderInfo);

            UpdateColorsIfDirty();
        }

        public void UpdateColorsIfDirty()
        {
            if (mDirty) {
                UpdateMeshComponentColours ();
            }
        }
        public override void OnStart()
        {
        }
    }
}
