/*
 * Creates and removes the reticle images that mark characters. One kind is a screen-space bitmap
 * placed over a game object's projected position on the Dialogue UI layer. The other is a flat
 * sprite attached under the object at ground height. Each APReticleType value names its image
 * through a ReticleImagePath attribute on its enum field, which Path reads back by reflection, and
 * ground reticles get a fixed object name chosen from the type.
 */
using System;
using Common;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Flash.Geom;
using Vector2 = Ixtarex.Engine.Vector2;

namespace Game.Components.UI {
    /// <summary>
    /// Attribute placed on APReticleType fields to carry the image path for that value.
    /// </summary>
    internal class ReticleImagePath : System.Attribute {
        private readonly string mValue;
        public ReticleImagePath(string value) {
            mValue = value;
        }
        public string Value { get => mValue; }
    }

    internal static class ReticleTypeExtension {
        /// <summary>
        /// Finds the enum field named by the value and returns the Value of its first
        /// ReticleImagePath, or null if the field has none.
        /// </summary>
        public static string Path(this APReticleType type) {
            string result = null;
            Type t = type.GetType();
            System.Reflection.FieldInfo info = t.GetField(type.ToString());
            ReticleImagePath[] attrs = info.GetCustomAttributes(typeof(ReticleImagePath), false) as ReticleImagePath[];
            if (attrs.Length > 0) {
                result = attrs[0].Value;
            }
            return result;
        }
    }

    public class APReticle {
        //Do not change unless you know what you are doing
        public const string kSelectedReticleObjectName = "SelectedReticle";
        public const string kTargetReticleObjectName = "TargetReticle";
        public const string kTauntReticleObjectName = "TauntReticle";

        #region UI Reticle
        /// <summary>
        /// Centres the bitmap over the parent's projected screen position, 50 units higher, and
        /// adds it to the Dialogue layer. The caller keeps the returned bitmap to pass to
        /// RemoveReticle.
        /// </summary>
        public static CSBitmap GenerateTargetReticle(GameObject parent, APReticleType type) {
            LayerManager layers = UIRootNode.Instance;

            // Screen size is divided by the UI root's scale so that the projection is in the same
            // units as the UI layer. Example: a screen 1920 wide at scale 2 gives 960.
            Vector2 csbScreenSize = WorldExtensions.GetScreenSize(GameApplication.Instance.World) / new Vector2(UIRootNode.Instance.Scale.X, UIRootNode.Instance.Scale.Y);
            Vector2 screenPos = GameApplication.Instance.World.MainCamera.WorldToScreen(parent.WorldPosition, csbScreenSize);

            LogUtils.Assert(layers != null, "Unable to find Layer Manager.");
            CSBitmap bitmap = new CSBitmap(type.Path());
            // The reticle takes no mouse input.
            bitmap.MouseEnabled = false;

            // Centring uses the bitmap's own size, which is read after the constructor has loaded
            // the path.
            bitmap.X = screenPos.X - bitmap.Width/2f;
            bitmap.Y = screenPos.Y - bitmap.Height/2f - 50;

            bitmap.MouseChildren = bitmap.MouseChildren = false;

            layers.AddToLayer(UILayer.Dialogue, bitmap);
            return bitmap;
        }

        public static void RemoveReticle(CSBitmap clip) {
            LayerManager layers = UIRootNode.Instance;

            LogUtils.Assert(layers != null, "Unable to find Layer Manager.");

            // The null-conditional call skips removal when no layer manager is found.
            layers?.RemoveFromLayer(UILayer.Dialogue, clip);
        }
        #endregion

        #region GameObject based reticles
        /// <summary>
        /// Uses a 1 by 1 sprite size.
        /// </summary>
        public static SpriteComponent GenerateGroundReticle(GameObject parent, APReticleType type) => GenerateGroundReticle(parent, type, new Vector2(1.0f, 1.0f));

        public static SpriteComponent GenerateGroundReticle(GameObject parent, APReticleType type, Vector2 size) {
            // The reticle becomes a new child of the parent's child named root.
            GameObject reticle = parent.GetChildByName("root").AddGameObject(null);

            // RedBase and TauntBase get their own names, and every other type is named as the
            // selected reticle.
            switch (type) {
                case APReticleType.RedBase:
                    reticle.Name = kTargetReticleObjectName;
                    break;
                case APReticleType.TauntBase:
                    reticle.Name = kTauntReticleObjectName;
                    break;
                default:
                    reticle.Name = kSelectedReticleObjectName;
                    break;
            }

            SpriteComponent sprite = reticle.AddComponent<SpriteComponent>();
            sprite.UseSRGB = false;
            sprite.TextureName = type.Path();
            sprite.Size = size;
            sprite.FaceCamera = false;
            // The rotation maps Vector3.Up onto Vector3.Front, and with FaceCamera off the sprite
            // keeps that orientation instead of turning toward the camera.
            reticle.WorldRotation = Quaternion.FromToRotation(Vector3.Up, Vector3.Front);

            var worldPos = reticle.Parent.WorldPosition;
            // Keeps the X and Z of root's position but fixes the height at 0.01.
            worldPos.Y = 0.01f;
            reticle.WorldPosition = worldPos;
            return sprite;
        }

        public static void RemoveReticle(SpriteComponent clip) {
            // Destroying the owning game object removes the sprite, and a null clip or a clip with
            // no game object does nothing.
            clip?.GameObject?.Destroy();
            clip = null;
        }
        #endregion
    }
}
