using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using SwfInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UserInterface
{
    /// <summary>
    /// The Utils class is a place to hold any util methods that are to be used by any logical object.
    /// These methods should have no side effects and should rely only on the parameters passed in.
    /// ONLY methods that generically apply to all swf ui elements should be added here.
    /// These methods are meant for the swf, not unity Objects.
    /// </summary>
    public static class UIUtils
    {
        #region Constants

        /// <summary>
        /// How LoadImageFromURI fits a loaded bitmap into its placeholder; None leaves the bitmap
        /// unscaled at the placeholder's origin.
        /// </summary>
        public enum MovieClipScaleMode
        {
            None,
            ConstrainWidth,
            ConstrainHeight,
            ConstrainAll
        }

        /// <summary>
        /// Name given to the bitmap added by LoadImageFromURI, so a later call can find and replace
        /// it.
        /// </summary>
        public const string kLoadedImageName = "LoadImageFromURI.Name";

        /// <summary>
        /// Define a standard set of text animation data that can be used when generating floating text.
        /// </summary>
        public class TextAnimationData
        {
            /// <summary>
            /// Stage position of the text's centre before Offset is added.
            /// </summary>
            public Vector2 Position
            {
                get; set;
            }

            public Vector2 Offset
            {
                get; set;
            }

            /// <summary>
            /// Applied to the holding clip, not the text field, so FontSize stays the layout size.
            /// </summary>
            public Vector2 Scale
            {
                get; set;
            } = new Vector2(1.0f, 1.0f);

            public string Font
            {
                get; set;
            }

            public int FontSize
            {
                get; set;
            } = 12;

            public Color32 TextColor
            {
                get; set;
            }

            /// <summary>
            /// An alpha of zero disables the outline; any alpha above zero adds a drop shadow in
            /// this colour.
            /// </summary>
            public Color32 StrokeColor
            {
                get; set;
            }

            public int DurationMS
            {
                get; set;
            }

            /// <summary>
            /// When null, a default rise-and-fade tween is created and stored back here, so reusing
            /// the same instance repeats that tween.
            /// </summary>
            public TweenLiteArgs AnimationArgs
            {
                get; set;
            }
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Floating text clips still on the OverHud layer; each is removed when its tween completes
        /// or by ClearFloatingText.
        /// </summary>
        static List<MovieClip> mFloatingTextStore = new List<MovieClip>();
        /// <summary>
        /// Live floating digit objects; each removes itself through OnRemoveDigits.
        /// </summary>
        static List<FloatingDigits> mFloatingNumbersStore = new List<FloatingDigits>();

        #endregion
        #region Public Static Methods
        /// <summary>
        /// Get the path to the icon of a Guild.
        /// </summary>
        /// <param name="GuildIconId"></param>
        /// <returns></returns>
        public static string GuildIconPath(string GuildIconId)
        {
            return "Menus/images/guilds/icons/" + GuildIconId + ".png";
        }

        public static SwfButtonSimple GetButtonByUniqueId(string uniqueId)
        {
            // The id is a slash-separated path of child names below the persistent root, walked
            // one level per segment.
            string[] route = uniqueId.Split('/');
            Stage stage = GameApplication.Instance.World.GetGlobalComponent<LegoSWFComponentBase>().Stage;
            DisplayObject root = stage.GetChildByName("root_SWF - Persistent");
            foreach (var name in route)
            {
                // A segment that resolves to a non-container makes the cast null and throws on the
                // next segment.
                root = (root as DisplayObjectContainer).GetChildByName(name);
                if (root == null)
                {
                    LogUtils.Error("Failed finding UI element with name " + name);
                    return null;
                }

                // Only the final segment must be a button; a last match of another type falls
                // through to null.
                if (name == route.Last() && root is SwfButtonSimple)
                    return root as SwfButtonSimple;
            }

            return null;
        }

        public static bool GenerateFloatingDigits(int number, Vector2 position)
        {
            return GenerateFloatingDigits(number, position, Vector2.Zero, FloatingDigits.AnimationType.FloatUp, 0xee8e00);
        }

        public static bool GenerateFloatingDigits(int number, Vector2 position, Vector2 offset)
        {
            return GenerateFloatingDigits(number, position, offset, FloatingDigits.AnimationType.FloatUp, 0xee8e00);
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position)
        {
            return GenerateFloatingText(locKey, position, Vector2.Zero);
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position, Vector2 offset)
        {
            return GenerateFloatingText(locKey, position, offset, 30, new Color32 { R = 0xff, G = 0xff, B = 0xff, A = 0xff }, "Montserrat-SemiBold");
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position, Vector2 offset, int fontSize)
        {
            return GenerateFloatingText(locKey, position, offset, fontSize, new Color32 { R = 0xff, G = 0xff, B = 0xff, A = 0xff }, "Montserrat-SemiBold");
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position, Vector2 offset, int fontSize, Color32 textColor)
        {
            return GenerateFloatingText(locKey, position, offset, fontSize, textColor, "Montserrat-SemiBold");
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position, Vector2 offset, int fontSize, Color32 textColor, string fontType)
        {
            return GenerateFloatingText(locKey, position, offset, fontSize, textColor, fontType, new Color32(), 750);
        }

        public static bool GenerateFloatingDigits(int number, Vector2 position, Vector2 offset, FloatingDigits.AnimationType animType, uint color)
        {
            // The manager is only a presence check; FloatingDigits attaches itself, so no UI root
            // means nothing is created.
            LayerManager manager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
            if (manager == null)
                return false;

            // The digits are kept until their callback fires so ClearFloatingNumbers can still
            // reach them.
            mFloatingNumbersStore.Add(new FloatingDigits(number, position, offset, animType, color)
            {
                OnRemoveDigits = RemoveFloatingNumber
            });
            return true;
        }

        private static void RemoveFloatingNumber(FloatingDigits number)
        {
            mFloatingNumbersStore.Remove(number);
        }

        public static void ClearFloatingNumbers()
        {
            LayerManager manager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
            if (manager == null)
            {
                LogUtils.Error("Unable to find UI Layer Manager.");
                return;
            }

            // Digits are cleared before the list is emptied, so their own removal callbacks do not
            // alter the list while it is walked.
            mFloatingNumbersStore.ForEach(digit => digit.ClearFloatingDigits());
            mFloatingNumbersStore.Clear();
        }

        public static bool GenerateFloatingText(string locKey, Vector2 position, Vector2 offset, int fontSize, Color32 textColor, string fontType, Color32 stroke, int duration = 750)
        {
            return GenerateFloatingText(locKey, new TextAnimationData {
                Position = position, Offset = offset, FontSize = fontSize,
                Font = fontType, StrokeColor = stroke, DurationMS = duration,
                TextColor = textColor
            });
        }

        /// <summary>
        /// Generates a floating text that animates upwards on instantiation.
        /// </summary>
        /// <returns>Whether floating text was successfully created.</returns>
        public static bool GenerateFloatingText(string locKey, TextAnimationData data)
        {
            // The assert only reports; the null check that follows still guards release builds.
            LogUtils.Assert(data != null, "Unable to parse Animation Data.");
            if (data == null)
                return false;

            LayerManager manager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
            LogUtils.Assert(manager != null, "Unable to find LayerManager.");
            if (manager == null)
                return false;

            // Text component that will be animated.
            CSTextfield cstf = new CSTextfield(data.FontSize, data.Font, data.TextColor.ToARGB())
            {
                AntiSpillType = AntiSpillType.All,
                Align = TextFormatAlign.Center,
                VAlign = TextFormatVAlign.Middle,
                Text = locKey
            };
            cstf.Multiline = false;
            // Widens the field by 20% so glyphs near the measured edge are not cut off.
            cstf.Width *= 1.2f;
            // Centres the field on the clip's origin, so Position marks the middle of the text
            // rather than its corner.
            cstf.X = -(cstf.Width / 2.0f);
            cstf.Y = -(cstf.Height / 2.0f);

            // Attach text component to a movie clip, and set it up to animate.
            MovieClip mc = new MovieClip();
            mc.AddChild(cstf);
            mc.ScaleX = data.Scale.X;
            mc.ScaleY = data.Scale.Y;
            mc.X = data.Position.X + data.Offset.X;
            mc.Y = data.Position.Y + data.Offset.Y;

            // A default Color32 has zero alpha, so the overloads that pass new Color32() get no
            // outline.
            if (data.StrokeColor.A > 0)
            {
                // The angle is about pi/2 radians, so the shadow falls straight below the text.
                cstf.UpdateFilter(new DropShadowFilter(1.0f, 1.5708f, 20.0f, false)
                {
                    Color = data.StrokeColor
                });
            }

            // Add to layer and animate.
            mFloatingTextStore.Add(mc);
            manager.AddToLayer(UILayer.OverHud, mc);
            if (data.AnimationArgs != null)
            {
                // Injecting our completion callback.
                TweenDelegate tempCallback = data.AnimationArgs.OnComplete;
                data.AnimationArgs.OnComplete = OnGenerateFloatingTextComplete;
                data.AnimationArgs.OnCompleteParam = tempCallback;
            }
            else
            {
                // Default animation is to move up and fade out.
                data.AnimationArgs = new TweenLiteArgs()
                {
                    Y = mc.Y - 100.0f,
                    Alpha = 0.0f,

                    OnComplete = OnGenerateFloatingTextComplete,
                    Ease = Easing.Quadratic.EaseIn,
                };
            }
            TweenLite.To(mc, data.DurationMS, data.AnimationArgs);
            return true;
        }

        /// <summary>
        /// Clears any floating text off from the stage forcibly.
        /// </summary>
        public static void ClearFloatingText()
        {
            LayerManager manager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
            if (manager == null)
            {
                LogUtils.Error("Unable to find UI Layer Manager.");
                return;
            }

            mFloatingTextStore.ForEach(tf => manager.RemoveFromLayer(UILayer.OverHud, tf));
            mFloatingTextStore.Clear();
        }

        /// <summary>
        /// callback is the caller's original OnComplete, or null for the default tween; it runs
        /// after the clip is removed.
        /// </summary>
        private static void OnGenerateFloatingTextComplete(ITween tween, object callback)
        {
            LayerManager manager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
            MovieClip mc = tween.Target as MovieClip;
            mFloatingTextStore.Remove(mc);
            // Throws if the UI root is gone when the tween completes, since manager is not
            // null-checked here.
            manager.RemoveFromLayer(UILayer.OverHud, mc);
            (callback as TweenDelegate)?.Invoke(tween, null);
        }

        /// <summary>
        /// <para>Tints the target <see cref="DisplayObject"/> by a certain strength by the given color property value.<br/>
        /// Strength is a value ranged from 0 to 100, where 100 will completely tint and hide details from the target. Setting the value
        /// to 0 and its inverse to 100 will have the opposite effect.<br/>
        /// The color is expected to be a normalized value, where values larger than 1 will most likely overflow towards 0.<br/>
        /// <b>Passing a target that is currently tinted can have unpredictable and undesired results.</b></para>
        /// </summary>
        /// <param name="target"> The target DisplayObject to be tinted.</param>
        /// <param name="color"> The color to tint the DisplayObject with.</param>
        /// <param name="strength"> The amount of tint ranged between 0 and 100. </param>
        public static void Tint(DisplayObject target, Color32 color, int strength = 50)
        {
            Tint(target, color.ToColor(), strength);
        }

        /// <inheritdoc cref="Tint(DisplayObject, Ixtarex.Engine.Color32, int)"/>
        public static void Tint(DisplayObject target, Color color, int strength = 50)
        {
            if (target == null)
                return;

            // The asserts are joined with OR, so they pass as long as any one channel is at most
            // 1.
            LogUtils.Assert(color.R <= 1.0f || color.G <= 1.0f || color.B <= 1.0f || color.A <= 1.0f, "Warning, not valid Color values. Please fix.");
            // Strength is clamped to 0..100, then scaled to 0..1. Example: 50 gives each channel a
            // multiplier of 0.5 and an offset of half the tint colour.
            float normalizedStrength = GameMath.Clamp(strength, 0, 100);
            normalizedStrength *= 0.01f;

            // The colour is scaled before strength is inverted: the offset uses strength and the
            // multiplier uses 1 - strength.
            color *= normalizedStrength;
            normalizedStrength = 1.0f - normalizedStrength;
            // Alpha is left as is, with multiplier 1 and offset 0; any earlier transform is
            // replaced, not combined.
            Advanced(target, normalizedStrength, (int)(color.R * 255), normalizedStrength, (int)(color.G * 255), normalizedStrength, (int)(color.B * 255), 1, 0);
        }

        /// <inheritdoc cref="Tint(DisplayObject, Ixtarex.Engine.Color32, int)"/>
        public static void Tint(DisplayObject target, uint color, int strength = 50)
        {
            if (target == null)
                return;

            float normalizedStrength = GameMath.Clamp(strength, 0, 100);
            normalizedStrength *= 0.01f;

            // Reads 0xRRGGBB; bits above 24 are ignored. Example: 0xff0000 at strength 50 gives a
            // red offset of 127 with green and blue at 0.
            float r = (((color >> 16) & 0xff) * normalizedStrength);
            float g = (((color >> 8) & 0xff) * normalizedStrength);
            float b = ((color & 0xff) * normalizedStrength);

            normalizedStrength = 1.0f - normalizedStrength;
            Advanced(target, normalizedStrength, (int)r, normalizedStrength, (int)g, normalizedStrength, (int)b, 1, 0);
        }

        /// <summary>
        /// Does advanced transformation where each channel (RGBA) gets multiplied by a float- and int- value. (e.g. target.Red * redMultiplier + redOffset),
        /// as described in the <see cref="ColorTransform"/> constructor.
        /// </summary>
        /// <param name="target"> Accepts any DisplayObject, either a graphic asset directly or an entire MovieClip. </param>
        public static void Advanced(this DisplayObject target, float redMultiplier, int redOffset, float greenMultiplier, int greenOffset, float blueMultiplier, int blueOffset, float alphaMultiplier, int alphaOffset)
        {
            if (target == null)
                return;

            ColorTransform transform = new ColorTransform(
                new Vector2(redMultiplier, redOffset),
                new Vector2(greenMultiplier, greenOffset),
                new Vector2(blueMultiplier, blueOffset),
                new Vector2(alphaMultiplier, alphaOffset));

            // Replaces the whole transform, so tints never stack.
            target.ColorTransform = transform;
        }

        public static SWFFile LoadSwfFile(string filename)
        {
            // A null name is turned into an empty string so the existence check does not receive
            // null.
            filename = filename ?? String.Empty;
            if (GlfStream.Exists(filename))
            {
                return FlashEngine.Instance.GetFile(filename);
            }

            return null;
        }

        public static SWFFile LoadSwfFileForType(Type type)
        {
            return LoadSwfFile(GetSwfFileNameForType(type));
        }

        public static void UnloadSwfFileForType(Type type)
        {
            // Unloads no matter how many users the file has; anything still showing its symbols
            // loses them.
            FlashEngine.Instance?.GetFile(GetSwfFileNameForType(type))?.Dispose();
        }

        public static void UnloadSwfFile(string path)
        {
            FlashEngine.Instance?.GetFile(path)?.Dispose();
        }

        public static string GetSwfFileNameForType(Type type)
        {
            // Null when the type has no SwfAsset attribute.
            return (Attribute.GetCustomAttribute(type, typeof(SwfAssetAttribute)) as SwfAssetAttribute)?.Filename;
        }

        /// <summary>
        /// Loads the image at the specified URI and sets it to the given movie clip's image (sprite).
        /// </summary>
        /// <param name="uri">The source URI of the image to load.</param>
        /// <param name="placeholder">The container the loaded image is added to.</param>
        /// <param name="scaleMode">Desired scale mode for the image.</param>
        /// <returns>Whether the image was sucessfully loaded or not.</returns>
        public static bool LoadImageFromURI(string uri, DisplayObjectContainer placeholder, MovieClipScaleMode scaleMode = MovieClipScaleMode.ConstrainAll)
        {
            if (placeholder == null)
            {
                LogUtils.Error("Placeholder clip is null. Please provide a valid placeholder for loading.");
                return false;
            }

            // Check if there's a previously loaded image present, and remove it.
            CSBitmap oldImage = placeholder.GetChildByName<CSBitmap>(kLoadedImageName);
            // The old bitmap is disposed and removed even when the new load later fails, so a
            // failed call leaves the placeholder empty.
            if (oldImage != null)
            {
                placeholder.RemoveChild(oldImage);
                oldImage.Dispose();
                oldImage = null;
            }
            // Hide any other child in the placeholder.
            placeholder.Children.ForEach(x => x.Alpha = 0);

            if (string.IsNullOrEmpty(uri))
                return false;

            CSBitmap cs = new CSBitmap(uri);
            // A zero width is treated as a failed load.
            if (cs.Width <= 0.0f)
            {
                LogUtils.Error($"Unable to load image data from {uri}.");
                return false;
            }

            // Add the child object to the placeholder.
            cs.Name = kLoadedImageName;
            switch (scaleMode)
            {
                case MovieClipScaleMode.ConstrainAll:
                    // Dividing by the placeholder's scale gives its own unscaled space, since cs
                    // becomes a child and inherits that scale.
                    Rectangle constraints = new Rectangle(0, 0, placeholder.Width / placeholder.ScaleX, placeholder.Height / placeholder.ScaleY);
                    Vector2 constraintsScales = new Vector2(constraints.Width / cs.Width, constraints.Height / cs.Height);
                    // Uses the smaller ratio to keep aspect. Example: a 200x100 box and a 50x50
                    // image gives min(4, 2) = 2, a 100x100 image centred at X 50.
                    cs.ScaleY = cs.ScaleX = Math.Min(constraintsScales.X, constraintsScales.Y);
                    cs.X = constraints.X + (constraints.Width / 2.0f) - (cs.Width / 2.0f);
                    cs.Y = constraints.Y + (constraints.Height / 2.0f) - (cs.Height / 2.0f);
                    break;
                case MovieClipScaleMode.ConstrainWidth:
                    Rectangle constraintsWidth = new Rectangle(0, 0, placeholder.Width / placeholder.ScaleX, cs.Height / placeholder.ScaleY);
                    // This uses the scaled width, unlike ConstrainAll; Y is not centred.
                    cs.ScaleY = cs.ScaleX = placeholder.Width / cs.Width;
                    cs.X = constraintsWidth.X + (constraintsWidth.Width / 2.0f) - (cs.Width / 2.0f);
                    break;
                case MovieClipScaleMode.ConstrainHeight:
                    Rectangle constraintsHeight = new Rectangle(0, 0, cs.Width / placeholder.ScaleX, placeholder.Height / placeholder.ScaleY);
                    cs.ScaleY = cs.ScaleX = placeholder.Height / cs.Height;
                    cs.Y = constraintsHeight.Y + (constraintsHeight.Height / 2.0f) - (cs.Height / 2.0f);
                    break;
            }

            placeholder.AddChild(cs);
            return true;
        }
        #endregion
    }
}
