/*
 * Models a debug cheat menu as named tabs holding display, button, list and toggle items, and
 * draws one item at a time into a CheatItem row sprite. CheatItem.Setup detaches the widgets and
 * background tap handlers of the previously bound item, stores the new one, and builds controls
 * according to its Type. Taps on the row, the list arrows or the checkbox end up in the item's
 * DispatchEvent, which passes a CheatMenuClickEvent to the callback given at construction. List
 * and toggle items keep their current Index or State on the data object, so a row rebound by Setup
 * starts from the last selection. CheatListItem is the row type the horizontal option list
 * creates.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface
{
    /// <summary>
    /// Groups items under a display name and numeric ID. Items is filled by callers, and
    /// StyleToggle_Dispatch searches it through each item's Parent.
    /// </summary>
    public sealed class CheatMenuTab
    {
        public int ID { get; private set; } = 0;
        public List<CheatMenuItem> Items { get; } = new List<CheatMenuItem>();
        public string Name { get; private set; } = string.Empty;

        public CheatMenuTab(string name, int id)
        {
            Name = name;
            ID = id;

            Validate();
        }

        /// <summary>
        /// Reports through LogUtils.Assert when Name is null or empty; it changes no state.
        /// </summary>
        public void Validate()
        {
            LogUtils.Assert(!string.IsNullOrEmpty(Name), "Invalid Name");
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}): {2}", nameof(CheatMenuTab), ID, Name);
        }
    }

    /// <summary>
    /// Base for every menu entry: Type selects the styling in CheatItem.Setup, and Parent is what
    /// toggle dispatch uses to find the item in its tab's Items.
    /// </summary>
    public abstract class CheatMenuItem
    {
        public CheatMenuTab Parent { get; private set; } = null;
        private Action<CheatMenuClickEvent> Callback { get; set; } = null;
        public UICheatItemType Type { get; } = UICheatItemType.None;
        public string Name { get; private set; } = string.Empty;

        public CheatMenuItem(UICheatItemType type, CheatMenuTab parent, string name, Action<CheatMenuClickEvent> callback)
        {
            Parent = parent;
            Type = type;
            Name = name;
            Callback = callback;
        }

        /// <summary>
        /// A null callback makes this a no-op, which is the case for every CheatMenuDisplay.
        /// </summary>
        public void DispatchEvent(CheatMenuClickEvent evt)
        {
            Callback?.Invoke(evt);
        }
    }

    public sealed class CheatMenuDisplay : CheatMenuItem
    {
        /// <summary>
        /// StyleDisplay shows this text instead of Name; while it is null the row's label receives
        /// null.
        /// </summary>
        public string Value { get; set; } = null;

        /// <summary>
        /// The id argument becomes the item's Name, and no callback is stored.
        /// </summary>
        public CheatMenuDisplay(CheatMenuTab parent, string id) : base(UICheatItemType.Display, parent, id, null)
        {

        }
    }

    public sealed class CheatMenuButton : CheatMenuItem
    {
        public CheatMenuButton(CheatMenuTab parent, string name, Action<CheatMenuClickEvent> callback) : base(UICheatItemType.Button, parent, name, callback)
        {

        }
    }

    /// <summary>
    /// Options supplies the labels shown (through ToString), and Data the payload sent at the same
    /// position. Dispatch reads Data[Index] while Index moves over the range of Options, so Data
    /// needs an entry for each option.
    /// </summary>
    public sealed class CheatMenuList : CheatMenuItem
    {
        public List<object> Options { get; private set; } = null;
        public List<object> Data { get; private set; } = null;
        public int Index { get; set; } = 0;

        /// <summary>
        /// Only the Value of the given index is kept, as the starting selection.
        /// </summary>
        public CheatMenuList(CheatMenuTab parent, string name, Action<CheatMenuClickEvent> callback, Common.Index index, List<object> options, List<object> data) : base(UICheatItemType.List, parent, name, callback)
        {
            Options = options;
            Data = data;
            Index = index.Value;
        }
    }

    public sealed class CheatMenuToggle : CheatMenuItem
    {
        public bool State { get; set; } = false;

        public CheatMenuToggle(CheatMenuTab parent, string name, Action<CheatMenuClickEvent> callback, bool state) : base(UICheatItemType.Toggle, parent, name, callback)
        {
            State = state;
        }
    }

    /// <summary>
    /// SubType tells an arrow press apart from a tap on the row itself. Data carries the list
    /// payload or the new toggle state; the parameterless constructor, used for buttons, leaves
    /// both at None and null.
    /// </summary>
    public sealed class CheatMenuClickEvent
    {
        public enum SubTypeID
        {
            None,
            LeftArrow,
            RightArrow
        }

        public SubTypeID SubType { get; private set; } = SubTypeID.None;
        public object Data { get; private set; } = null;

        public CheatMenuClickEvent()
        {

        }

        public CheatMenuClickEvent(SubTypeID subType, object data)
        {
            SubType = subType;
            Data = data;
        }
    }

    /// <summary>
    /// One cell of the option list. Its box is max(screen width − 500, 600) wide and 50 high, so a
    /// 1920-wide screen gives 1420 and a 1000-wide one gives 600, matching the list viewport built
    /// in StyleList.
    /// </summary>
    internal class CheatListItem : Sprite
    {
        public string Text { get { return mTextField.Text; } set { mTextField.Text = value; } }

        protected CSTextfield mTextField = new CSTextfield();

        public CheatListItem() : base()
        {
            var boxBackground = new Color32(50, 50, 50, 50);
            var textColor = new Color32(255, 255, 255, 200);

            var box = new Sprite();
            box.Graphics.BeginFill(boxBackground);
            box.Graphics.DrawRect(0, 0, Math.Max(LayerManager.MasterBounds.Width - 500, 600), 50);
            box.Graphics.EndFill();
            AddChild(box);

            mTextField.FontSize = 50;
            mTextField.TextColor32 = textColor;
            mTextField.Width = box.Width;
            mTextField.Height = box.Height;
            mTextField.IsLocalized = false;
            AddChild(mTextField);
        }
    }

    /// <summary>
    /// A 160-high menu row. The full-width back layer is only drawn, while mBackGround, 250
    /// narrower, takes taps and the touch tint; arrows, list and label are placed relative to
    /// mBackGround's width.
    /// </summary>
    internal class CheatItem : Sprite
    {
        public string Text { get { return mTextfield.Text; } set { mTextfield.Text = value; } }

        private CheatMenuItem Data { get; set; }
        private Sprite mBackGround = new Sprite();
        private Sprite mTrueBackground = new Sprite();
        private CSTextfield mTextfield = new CSTextfield();
        private CSCheckBox mToggle = null;
        private CSButton mArrowLeft = null;
        private CSButton mArrowRight = null;
        private CSScrollableList mList = null;

        public CheatItem() : base()
        {
            var backGroundColor = new Color32(50, 50, 50, 200);
            var trueBackgroundColor = new Color32(255, 255, 255, 200);

            mTrueBackground.Graphics.BeginFill(backGroundColor);
            mTrueBackground.Graphics.LineStyle(trueBackgroundColor, 1);
            mTrueBackground.Graphics.DrawRect(0, 0, LayerManager.MasterBounds.Width, 160);
            mTrueBackground.Graphics.EndFill();
            AddChild(mTrueBackground);

            mBackGround.Graphics.BeginFill(backGroundColor);
            mBackGround.Graphics.LineStyle(trueBackgroundColor, 1);
            mBackGround.Graphics.DrawRect(0, 0, LayerManager.MasterBounds.Width - 250, 160);
            mBackGround.Graphics.EndFill();
            AddChild(mBackGround);

            mTextfield.TextColor32 = trueBackgroundColor;
            mTextfield.FontSize = 50;
            // The label is inset 80 on the left and kept 160 narrower than mBackGround, so on a
            // 1920 screen it spans 80 to 1590.
            mTextfield.Width = mBackGround.Width - 160;
            mTextfield.X = 80;
            mTextfield.Height = 90;
            mTextfield.IsLocalized = false;
            AddChild(mTextfield);
            // The label ignores input, which leaves touches over it to the background beneath.
            mTextfield.MouseEnabled = false;

            // Tints the background while a touch is held; moving, leaving or releasing clears the
            // tint again.
            mBackGround.TouchBegin += new TouchEventHandler((object x, TouchEventArgs y) =>
            {
                UIUtils.Tint(mBackGround, 0xFFFF, 50);
            });

            mBackGround.TouchMove += new TouchEventHandler((object x, TouchEventArgs y) =>
            {
                UIUtils.Tint(mBackGround, 0xFFFF, 0);
            });

            mBackGround.TouchOut += new TouchEventHandler((object x, TouchEventArgs y) =>
            {
                UIUtils.Tint(mBackGround, 0xFFFF, 0);
            });

            mBackGround.TouchEnd += new TouchEventHandler((object x, TouchEventArgs y) =>
            {
                UIUtils.Tint(mBackGround, 0xFFFF, 0);
            });
        }

        /// <summary>
        /// Forces the left edge of the reported bounds to 0 wherever the children extend.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            var bounds = base.UpdateLocalBounds();
            bounds.X = 0;

            return bounds;
        }

        /// <summary>
        /// Stepping left from entry 0 wraps to the last entry, so with 3 options 0 becomes 2. The
        /// new position is written to Index before dispatching, so the payload is the entry now
        /// shown. It is only hooked up by StyleList, where Data is a CheatMenuList.
        /// </summary>
        private void ArrowLeft_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopImmediatePropaggation();

            mList.DisplayList(mList.Value > 0 ? mList.Value - 1 : mList.ItemCount - 1);
            var cheatMenuList = Data as CheatMenuList;
            cheatMenuList.Index = mList.Value;

            cheatMenuList.DispatchEvent(new CheatMenuClickEvent(CheatMenuClickEvent.SubTypeID.LeftArrow, cheatMenuList.Data[cheatMenuList.Index]));
        }

        private void ArrowRight_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopImmediatePropaggation();

            // Stepping right from the last entry wraps to 0; with 3 options, 2 becomes 0. The
            // index is copied back before dispatching, so the payload matches the entry now
            // shown.
            mList.DisplayList(mList.Value < (mList.ItemCount - 1) ? mList.Value + 1 : 0);
            var cheatMenuList = Data as CheatMenuList;
            cheatMenuList.Index = mList.Value;
            cheatMenuList.DispatchEvent(new CheatMenuClickEvent(CheatMenuClickEvent.SubTypeID.RightArrow, cheatMenuList.Data[cheatMenuList.Index]));
        }

        /// <summary>
        /// Fills each cell the list asks for with the ToString of the option at that index; it does
        /// nothing when the bound item is not a list.
        /// </summary>
        private void List_ItemData(object sender, ListViewItemEventArgs e)
        {
            var list = Data as CheatMenuList;
            if (list != null)
            {
                var item = e.DisplayItem as CheatListItem;
                item.Text = list.Options[e.ItemIndex].ToString();
            }
        }

        /// <summary>
        /// Can be called again on the same row to rebind it. Optional widgets from the previous
        /// styling are detached and the background tap handlers are removed first, so handlers do
        /// not pile up across rebinds.
        /// </summary>
        public void Setup(CheatMenuItem data)
        {
            RemoveChild(mToggle);
            RemoveChild(mArrowLeft);
            RemoveChild(mArrowRight);
            RemoveChild(mList);
            ClearCallbacks();

            Data = data;

            // None falls back to button styling with a warning, and an unknown type does the same
            // with an error.
            switch (Data.Type)
            {
                case UICheatItemType.None:
                    LogUtils.Warning(string.Format("Invalid type {0}.  Default styling will be used.  This may not be intentional.", Data.Type));
                    StyleDefault();
                    break;

                case UICheatItemType.Display:
                    StyleDisplay();
                    break;

                case UICheatItemType.Button:
                    StyleDefault();
                    break;

                case UICheatItemType.Toggle:
                    StyleToggle();
                    break;

                case UICheatItemType.List:
                    StyleList();
                    break;

                default:
                    LogUtils.Error(string.Format("Unhandled type {0}.  Default styling will be used.", Data.Type));
                    StyleDefault();
                    break;
            }
        }

        /// <summary>
        /// Builds two 150-wide tap areas at the ends of mBackGround, each with an arrow bitmap,
        /// plus a centred option list beneath the label.
        /// </summary>
        private void StyleList()
        {
            var cheatMenuList = Data as CheatMenuList;
            LogUtils.Assert(cheatMenuList != null, "List styling was selected but data is the wrong type: " + Data.GetType().Name + ".");

            var arrowLeftTouchArea = new Sprite();
            arrowLeftTouchArea.Graphics.BeginFill(new Color32(0, 0, 0, 50));
            arrowLeftTouchArea.Graphics.DrawRect(0, 0, 150, mBackGround.Height);
            arrowLeftTouchArea.Graphics.EndFill();

            mArrowLeft = new CSButton(arrowLeftTouchArea);
            var arrowLeft = new CSBitmap("Menus/images/cheat/arrow.png", 31, 80);
            arrowLeft.X = 60;
            arrowLeft.Y = 40;
            arrowLeftTouchArea.AddChild(arrowLeft);
            // Rotating 180° around Y mirrors the left arrow around its origin, and X = 150 moves
            // it back so it covers 0 to 150.
            mArrowLeft.Rotation = new Ixtarex.Engine.Vector3(0, 180, 0);
            mArrowLeft.X = 150;

            var arrowRightTouchArea = new Sprite();
            arrowRightTouchArea.Graphics.BeginFill(new Color32(0, 0, 0, 50));
            arrowRightTouchArea.Graphics.DrawRect(0, 0, 150, mBackGround.Height);
            arrowRightTouchArea.Graphics.EndFill();

            mArrowRight = new CSButton(arrowRightTouchArea);
            var arrowRight = new CSBitmap("Menus/images/cheat/arrow.png", 31, 80);
            arrowRight.X = 60;
            arrowRight.Y = 40;
            arrowRightTouchArea.AddChild(arrowRight);
            mArrowRight.X = mBackGround.Width - 150;

            mArrowLeft.TouchTap += new TouchEventHandler(ArrowLeft_TouchTap);
            mArrowRight.TouchTap += new TouchEventHandler(ArrowRight_TouchTap);
            AddChild(mArrowLeft);
            AddChild(mArrowRight);

            const int kListWidth = 600;
            const int kListHeight = 50;
            // The list sits at y 90, below the 90-high label, and uses the same width formula as
            // CheatListItem, so one option fills the visible area.
            var rect = new Rectangle(0, 90, Math.Max(LayerManager.MasterBounds.Width - 500, kListWidth), kListHeight);
            mList = new CSScrollableList(typeof(CheatListItem), new HorizontalLayout(), rect);
            mList.X = (mBackGround.Width / 2.0f) - (mList.Width / 2.0f);
            mList.ItemData += new Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(List_ItemData);
            // Drag, input and scroll animation are turned off, which leaves the arrows as the only
            // way to change the selection, and changes show immediately.
            mList.AutoScrollDuration = 0;
            mList.AllowDrag = false;
            mList.MouseEnabled = false;
            mList.MouseChildren = false;
            mList.ItemCount = cheatMenuList.Options.Count;
            mList.Value = cheatMenuList.Index;
            // Keeps the data's Index in step with the list whenever its value changes.
            mList.ValueChange += new ValueChangeDelegate(StyleList_Changed);
            AddChild(mList);
            mList.AddMask();

            mTextfield.Text = Data.Name;
            // Tapping the row body dispatches the payload of the current selection with SubType
            // None.
            mBackGround.TouchTap += new TouchEventHandler(StyleList_Dispatch);
        }

        /// <summary>
        /// Places a 66×66 checkbox 90 in from the right edge. Checked is assigned before
        /// CheckedChanged is hooked, so the initial state is not reported as a change.
        /// </summary>
        private void StyleToggle()
        {
            var toggle = Data as CheatMenuToggle;
            LogUtils.Assert(toggle != null, "Toggle styling was selected but data is the wrong type: " + Data.GetType().Name + ".");

            mToggle = new CSCheckBox();
            AddChild(mToggle);

            mToggle.AssetOff.AddChild(new CSBitmap("Menus/images/cheat/checkbox_off.png", 66, 66));
            mToggle.AssetOn.AddChild(new CSBitmap("Menus/images/cheat/checkbox_on.png", 66, 66));
            mToggle.Y = 50;
            mToggle.X = LayerManager.MasterBounds.Width - 90;
            mToggle.Checked = toggle.State;
            mToggle.CheckedChanged += new EventHandler(StyleToggle_Dispatch);
            mToggle.Visible = true;

            mTextfield.Text = Data.Name;
        }

        /// <summary>
        /// Display rows show Value rather than Name and get no tap handler.
        /// </summary>
        private void StyleDisplay()
        {
            var cheatMenuDisplay = Data as CheatMenuDisplay;
            mTextfield.Text = cheatMenuDisplay.Value;
        }

        /// <summary>
        /// Used for buttons and as the fallback. A tap on the background sends an empty event to
        /// the item's callback.
        /// </summary>
        private void StyleDefault()
        {
            mBackGround.TouchTap += new TouchEventHandler(StyleDefault_Dispatch);
            mTextfield.Text = Data.Name;
        }

        /// <summary>
        /// NewValue is cast to int and stored as the list's Index.
        /// </summary>
        private void StyleList_Changed(object sender, ValueChangeEventArgs e)
        {
            var cheatMenuList = Data as CheatMenuList;
            cheatMenuList.Index = (int)e.NewValue;
        }

        private void StyleList_Dispatch(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopImmediatePropaggation();
            var cheatMenuList = Data as CheatMenuList;
            cheatMenuList.DispatchEvent(new CheatMenuClickEvent(CheatMenuClickEvent.SubTypeID.None, cheatMenuList.Data[cheatMenuList.Index]));
        }

        private void StyleToggle_Dispatch(object sender, EventArgs e)
        {
            //  Dispatch a toggle event in data being referenced BECAUSE the Data item gets swapped out when scrolling.
            var items = Data.Parent.Items;
            // If the item is no longer in its tab's Items, nothing is dispatched. State is written
            // before dispatching, so the callback sees the new value both in State and as the
            // payload.
            if (items.Contains(Data))
            {
                var toggle = items[items.IndexOf(Data)] as CheatMenuToggle;
                toggle.State = mToggle.Checked;
                toggle.DispatchEvent(new CheatMenuClickEvent(CheatMenuClickEvent.SubTypeID.None, toggle.State));
            }
        }

        private void StyleDefault_Dispatch(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopImmediatePropaggation();
            Data.DispatchEvent(new CheatMenuClickEvent());
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares target and
        /// method, and removing one that is not attached has no effect. Only background handlers
        /// need this; the other handlers belong to widgets that Setup detaches.
        /// </summary>
        private void ClearCallbacks()
        {
            mBackGround.TouchTap -= new TouchEventHandler(StyleDefault_Dispatch);
            mBackGround.TouchTap -= new TouchEventHandler(StyleList_Dispatch);
        }
    }
}
