/*
 * Keeps UI controls anchored to screen edges, using padding plus safe-area insets. LegoAnchor
 * records per-control anchor data in a static dictionary and applies one axis immediately; Refresh
 * reapplies both axes for every recorded control. GetInsets reads the platform insets and, when
 * any horizontal inset exists, replaces the left and right sides by orientation. Each entry point
 * that touches the dictionary must run on the application's executing thread; when called off it,
 * the call logs an error and reposts itself to the world context. Disposed controls are purged
 * before each use.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;

namespace Game.Utils
{
    public static class LayoutUtils
    {
        /// <summary>
        /// Offset used for a side whose inset is ignored or replaced; for example, an anchor with
        /// padding 10 and respectInset false ends at 11.
        /// </summary>
        public static float MinimumInset { get; set; } = 1f;

        /// <summary>
        /// Replaces the left inset in the UpsideDown orientation when a horizontal inset is
        /// reported; the right side gets MinimumInset.
        /// </summary>
        public static float CustomLeftInset { get; set; } = 70f;
        /// <summary>
        /// Replaces the right inset in the LandscapeRight orientation; the left side gets
        /// MinimumInset.
        /// </summary>
        public static float CustomRightInset { get; set; } = 70f;

        public static void SetPCOrientation(Ixtarex.Engine.MainLoop.Orientation orientation)
        {
            // Stores the orientation, then Refresh reanchors every recorded control.
            mPCOrientation = orientation;
            Refresh();
        }

        public static Ixtarex.Engine.MainLoop.Orientation GetOrientation()
        {
            // Starts at the enum's zero value, which is what gets returned for any code other than
            // -1, 0, 8, 1 or 9.
            Ixtarex.Engine.MainLoop.Orientation result = 0;
            // A code of -1 falls back to the main loop's orientation; codes 0, 8, 1 and 9 are
            // mapped explicitly below.
            int orientation = Ixtarex.Engine.PlatformInfo.GetOrientation();

            if (orientation == -1)
            {
                result = Ixtarex.Engine.MainLoop.GetOrientation();
            }
            else
            {
                switch (orientation)
                {
                    case 0: result = Ixtarex.Engine.MainLoop.Orientation.UpsideDown; break;
                    case 8: result = Ixtarex.Engine.MainLoop.Orientation.LandscapeRight; break;
                    case 1: result = Ixtarex.Engine.MainLoop.Orientation.Portrait; break;
                    case 9: result = Ixtarex.Engine.MainLoop.Orientation.Landscape; break;
                }
            }

            return result;
        }

        public static LegoSafeAreaInsets GetInsets()
        {
            // Copies into the mutable struct so that single sides can be overwritten.
            LegoSafeAreaInsets result = new LegoSafeAreaInsets(Ixtarex.Engine.PlatformInfo.GetSafeAreaInsets());

            // Reworks the sides only when a horizontal inset is present. For example, platform
            // Left 44 and Right 0 in LandscapeRight become Left 1 and Right 70. Top and Bottom
            // always pass through unchanged.
            if(result.Left + result.Right > 0.0f)
            {
                Ixtarex.Engine.MainLoop.Orientation orientation = GetOrientation();

                if (orientation == Ixtarex.Engine.MainLoop.Orientation.UpsideDown)
                {
                    result.Left = CustomLeftInset;
                    result.Right = MinimumInset;
                }
                else if(orientation == Ixtarex.Engine.MainLoop.Orientation.LandscapeRight)
                {
                    result.Right = CustomRightInset;
                    result.Left = MinimumInset;
                }
                else
                {
                    // Any other orientation keeps the platform's horizontal insets and only logs
                    // an error.
                    Common.LogUtils.Error($"Orientation set to an impossible value -> {orientation}.");
                }
            }

            return result;
        }

        /// <summary>
        /// Stores a control's anchoring for both axes. RespectInset is a single flag shared by
        /// both, so the last LegoAnchor call on either axis sets it for both.
        /// </summary>
        struct AnchorData
        {
            public HorizontalAnchor HAnchor;
            public VerticalAnchor VAnchor;

            public bool RespectInset;
            public float HPadding;
            public float VPadding;
        }

        /// <summary>
        /// Holds the insets last read by GetInsets; the two RefreshAnchor methods read this field,
        /// so callers must update it first.
        /// </summary>
        private static LegoSafeAreaInsets mCurrentInsets;
        /// <summary>
        /// Registry of anchored controls: LegoAnchor adds or updates entries, Refresh walks them,
        /// Cleanup drops disposed keys and Clear empties it.
        /// </summary>
        private static Dictionary<Control, AnchorData> mAnchoredElements = new Dictionary<Control, AnchorData>();
        /// <summary>
        /// Set by SetPCOrientation; its initial value is LandscapeRight.
        /// </summary>
        private static Ixtarex.Engine.MainLoop.Orientation mPCOrientation = Ixtarex.Engine.MainLoop.Orientation.LandscapeRight;

        public static void Refresh()
        {
            if (!GameApplication.Instance.Context.IsOnExecutingThread)
            {
                Common.LogUtils.Error("Refresh is being called on a non-executing thread.");
                // Reposts itself to the world context and returns, so the refresh runs later on
                // that context rather than now.
                GameApplication.Instance.World.Context.Post((object x) => Refresh(), null);
                return;
            }
            // Purges disposed controls first, so no disposed control is anchored.
            Cleanup();

            // Insets are read once and shared by every control in this pass.
            mCurrentInsets = GetInsets();
            mAnchoredElements.ForEach(kvp =>
            {
                RefreshHorizontalAnchor(kvp.Key, kvp.Value);
                RefreshVerticalAnchor(kvp.Key, kvp.Value);
            });
        }

        public static void LegoAnchor(this Control target, VerticalAnchor vAnchor, float padding = 0f, bool respectInset = true)
        {
            if (!GameApplication.Instance.Context.IsOnExecutingThread)
            {
                Common.LogUtils.Error("LegoAnchor is being called on a non-executing thread.");
                GameApplication.Instance.World.Context.Post((object x) => LegoAnchor(target, vAnchor, padding, respectInset), null);
                return;
            }
            Cleanup();

            AnchorData data;
            // For an existing entry, keeps its horizontal anchor and padding and replaces only the
            // vertical side and the shared RespectInset flag.
            if (mAnchoredElements.ContainsKey(target))
            {
                AnchorData oldData;
                mAnchoredElements.TryGetValue(target, out oldData);

                data = new AnchorData
                {
                    RespectInset = respectInset,
                    VAnchor = vAnchor,
                    HAnchor = oldData.HAnchor,
                    VPadding = padding,
                    HPadding = oldData.HPadding
                };
                mAnchoredElements[target] = data;
            }
            else
            {
                // For a new entry, the horizontal fields take default values, so a later Refresh
                // also anchors it horizontally, using the default HAnchor with padding 0.
                data = new AnchorData
                {
                    RespectInset = respectInset,
                    VAnchor = vAnchor,
                    VPadding = padding
                };
                mAnchoredElements.Add(target, data);
            }

            // Re-reads the insets because they may have changed since the last pass; only the
            // vertical axis is applied here.
            mCurrentInsets = GetInsets();
            RefreshVerticalAnchor(target, data);
        }

        public static void LegoAnchor(this Control target, HorizontalAnchor hAnchor, float padding = 0f, bool respectInset = true)
        {
            if (!GameApplication.Instance.Context.IsOnExecutingThread)
            {
                Common.LogUtils.Error("LegoAnchor is being called on a non-executing thread.");
                GameApplication.Instance.World.Context.Post((object x) => LegoAnchor(target, hAnchor, padding, respectInset), null);
                return;
            }
            Cleanup();

            AnchorData data;
            // Mirrors the vertical overload: keeps the stored vertical anchor and padding and
            // replaces the horizontal side and RespectInset.
            if (mAnchoredElements.ContainsKey(target))
            {
                AnchorData oldData;
                mAnchoredElements.TryGetValue(target, out oldData);

                data = new AnchorData
                {
                    RespectInset = respectInset,
                    VAnchor = oldData.VAnchor,
                    HAnchor = hAnchor,
                    VPadding = oldData.VPadding,
                    HPadding = padding
                };
                mAnchoredElements[target] = data;
            }
            else
            {
                // A new entry gets default vertical fields, which Refresh will also apply.
                data = new AnchorData
                {
                    RespectInset = respectInset,
                    HAnchor = hAnchor,
                    HPadding = padding
                };
                mAnchoredElements.Add(target, data);
            }

            mCurrentInsets = GetInsets();
            // Applies only the horizontal axis; the vertical one waits for a vertical LegoAnchor
            // call or for Refresh.
            RefreshHorizontalAnchor(target, data);
        }

        static void Clear()
        {
            if (!GameApplication.Instance.Context.IsOnExecutingThread)
            {
                Common.LogUtils.Error("Clear is being called on a non-executing thread.");
                GameApplication.Instance.World.Context.Post((object x) => Clear(), null);
                return;
            }
            // Drops every record without reanchoring any control.
            mAnchoredElements.Clear();
        }

        static void Cleanup()
        {
            // Collects the keys first and removes them afterwards, so the dictionary is not
            // changed while it is being walked.
            List<Ixtarex.Engine.UI.Controls.Control> toDispose = new List<Ixtarex.Engine.UI.Controls.Control>();
            mAnchoredElements.ForEach(kvp =>
            {
                if(kvp.Key == null || kvp.Key.IsDisposed)
                {
                    toDispose.Add(kvp.Key);
                }
            });

            foreach (Ixtarex.Engine.UI.Controls.Control control in toDispose)
            {
                if (mAnchoredElements.ContainsKey(control))
                {
                    mAnchoredElements.Remove(control);
                }
            }
        }

        static void RefreshHorizontalAnchor(Control target, AnchorData data)
        {
            // Used for any anchor other than Left or Right, and for every anchor when RespectInset
            // is false.
            float inset = MinimumInset;

            if (data.RespectInset)
            {
                switch (data.HAnchor)
                {
                    case HorizontalAnchor.Left: inset = mCurrentInsets.Left; break;
                    case HorizontalAnchor.Right: inset = mCurrentInsets.Right; break;
                }
            }

            // The offset is padding plus inset; for example, a Right anchor with padding 10 and a
            // right inset of 70 gives 80.
            target.Anchor(data.HAnchor, data.HPadding + inset);
        }

        static void RefreshVerticalAnchor(Control target, AnchorData data)
        {
            // Top and Bottom use their inset only when RespectInset is set; any other vertical
            // anchor keeps MinimumInset.
            float inset = MinimumInset;

            if (data.RespectInset)
            {
                switch (data.VAnchor)
                {
                    case VerticalAnchor.Top: inset = mCurrentInsets.Top; break;
                    case VerticalAnchor.Bottom: inset = mCurrentInsets.Bottom; break;
                }
            }

            // For example, a Bottom anchor with padding 5 and a bottom inset of 34 gives 39; with
            // RespectInset false it gives 6.
            target.Anchor(data.VAnchor, data.VPadding + inset);
        }
    }
}
