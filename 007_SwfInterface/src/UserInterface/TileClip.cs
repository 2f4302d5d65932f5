/*
 * Fills a rectangle of the requested size with a repeating bitmap of a SWF symbol. The symbol
 * instance comes from the game SWF manager when the clip is added to the stage. It is released
 * when the clip is removed or disposed. Redraw snapshots the instance into bitmap data and paints
 * mTile with a repeating fill sized mWidth by mHeight.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using SwfInterface;
using Common;

namespace UserInterface
{
    public class TileClip : SwfMovieClip
    {
        #region Member Variables
        /// <summary>
        /// The area covered by the fill, not the size of the source symbol.
        /// </summary>
        private float mWidth;
        private float mHeight;
        /// <summary>
        /// Child sprite whose graphics receive the bitmap fill.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.Sprite mTile = new Ixtarex.Engine.UI.Flash.Display.Sprite();
        /// <summary>
        /// Managed symbol instance used as the fill source; it is null until the clip first reaches
        /// the stage.
        /// </summary>
        private DisplayObject mTileRef;
        #endregion

        #region Properties
        public override float Width
        {
            get { return mWidth; }
            set
            {
                // Redraw runs only on a real change in size.
                if (mWidth == value)
                    return;
                mWidth = value;
                Redraw();
            }
        }

        public override float Height
        {
            get { return mHeight; }
            set
            {
                if (mHeight == value)
                    return;
                mHeight = value;
                Redraw();
            }
        }

        public Type TileType { get; private set; }

        private UIGameSwfManager SwfManager => (GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager)?.GameSwfManager;
        #endregion

        public TileClip(Type className)
        {
            // Without dimensions the fill area stays 1x1 until Width or Height is set.
            Setup(className, 1.0f, 1.0f);
        }

        public TileClip(Type className, Rectangle dimensions) : base()
        {
            Setup(className, dimensions.Width, dimensions.Height);
        }

        public override void Dispose()
        {
            SwfManager.ReleaseSwfObject(mTileRef);
            if (mTile != null)
            {
                mTile.Dispose();
            }
            base.Dispose();
        }

        private void Setup(Type className, float width, float height)
        {
            TileType = className;
            // Size is assigned through the fields so that no Redraw happens before the clip is on
            // stage.
            mWidth = width;
            mHeight = height;
            AddChild(mTile);

            AddedToStage += OnClipAdded;
            RemovedFromStage += OnClipRemoved;
        }

        private void OnClipAdded(object sender, EventArgs e)
        {
            mTileRef = SwfManager.CreateManagedSwfObject(TileType);
            Redraw();
        }

        private void OnClipRemoved(object sender, EventArgs e)
        {
            SwfManager.ReleaseSwfObject(mTileRef);
        }

        private void Redraw()
        {
            // Off stage this does nothing; OnClipAdded redraws when the clip is next added.
            if (Stage == null) return;

            if (mTileRef == null)
            {
                LogUtils.Warning($"Under normal flow, this shouldn't happen. Check why this isn't going through {nameof(OnClipAdded)}.");
                mTileRef = SwfManager.CreateManagedSwfObject(TileType);
            }

            // The bitmap takes the symbol's own size, truncated to integers. For example, a
            // 40.7x20.2 symbol gives a 40x20 tile repeated across the area.
            BitmapData bmd = new BitmapData((int)mTileRef.Width, (int)mTileRef.Height, true);
            bmd.Draw(mTileRef);

            // Clearing first keeps an earlier fill from remaining under the new one after a
            // resize.
            mTile.Graphics.Clear();
            mTile.Graphics.BeginBitmapFill(bmd, new Matrix(), true);
            mTile.Graphics.DrawRect(0, 0, mWidth, mHeight);
            mTile.Graphics.EndFill();
        }
    }
}
