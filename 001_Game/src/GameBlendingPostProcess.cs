/*
 * Blend post-process whose texture can be set by name, resolving the texture through
 * Texture.FromName.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game
{
    [Component("Graphics/Post Process/Blending", false)]
    class GameBlendingPostProcess : BlendPostProcess
    {
        private string mTextureName = string.Empty;
        [TextureAttribute]
        public string TextureName
        {
            get
            {
                // Reports the loaded texture's own name when one is set, and otherwise the last
                // name assigned.
                if (Texture != null)
                {
                    return Texture.Name;
                }
                return mTextureName;
            }

            set
            {
                this.mTextureName = value;
                try
                {
                    // A failed lookup is ignored, so the previous Texture stays while mTextureName
                    // already holds the new value.
                    this.Texture = Texture.FromName(value);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
