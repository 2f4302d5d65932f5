/*
 * Groups the named SwfCheckBox children of a clip into a radio group addressed by child name. The
 * constructor collects the boxes, selects the first one and subscribes to each box's state change.
 * A box switched on by the user goes through SelectedButton, so SetSelectedButton unchecks the
 * previous box, checks the new one and raises OnSelectedButtonChanged with both names. The checked
 * box has mouse input switched off, so it is only left by picking another box.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using SwfInterface;

namespace UserInterface
{
    public class SwfRadio : SwfMovieClip
    {
        /// <summary>
        /// Selection is kept by name; ClearButtons leaves it unchanged.
        /// </summary>
        string mSelectedButton;

        /// <summary>
        /// Event is both called when the checkbox is clicked or when set property is called.
        /// Be careful
        /// </summary>
        public event SelectedButtonDelegate OnSelectedButtonChanged;

        public string SelectedButton
        {
            get { return mSelectedButton; }
            set { SetSelectedButton(value, true); }
        }

        public List<string> Buttons { get; private set; }

        public List<SwfCheckBox> RadioButtons { get; private set; }

        public SwfRadio()
        {
            MouseEnabled = false;
            MouseChildren = true;

            RadioButtons = GetAllButtons();

            Buttons = RadioButtons.Select(btn => btn.Name).ToList();

            if (RadioButtons.Count > 0)
            {
                if (!ButtonExists(mSelectedButton))
                {
                    // Buttons follows child order, so the first named checkbox becomes the
                    // default.
                    mSelectedButton = Buttons[0];
                }

                SetButtonState(mSelectedButton, true, false);
            }

            // RadioButtons already holds every checkbox here, so this adds nothing; SetupListeners
            // subscribes the initial buttons.
            UpdateButtons();

            SetupListeners();
        }

        public void SetSelectedButton(string buttonName, bool triggerCallback)
        {
            // Selecting the current name again does nothing. A name with no matching child skips
            // its state change, yet the new name is still stored and reported.
            if (mSelectedButton != buttonName)
            {
                var previousButton = mSelectedButton;
                var currentButton = buttonName;

                if (ButtonExists(previousButton))
                {
                    SetButtonState(previousButton, false, false);
                }

                if (ButtonExists(buttonName))
                {
                    SetButtonState(currentButton, true, false);
                }

                mSelectedButton = currentButton;

                if (triggerCallback)
                {
                    OnSelectedButtonChanged?.Invoke(this, previousButton, currentButton);
                }
            }
        }

        public bool ButtonExists(string name)
        {
            return GetChildByName<SwfCheckBox>(name) != null;
        }

        public DisplayObject GetSelectedButton()
        {
            return GetButtonByName(SelectedButton);
        }

        public DisplayObject GetButtonByName(string name)
        {
            return GetChildByName(name);
        }

        public T GetButtonByName<T>(string name) where T : DisplayObject
        {
            return GetChildByName<T>(name);
        }

        public void ClearButtons()
        {
            var buttons = Children.OfType<SwfCheckBox>().ToList();

            buttons?.ForEach(btn => RemoveChild(btn));

            RadioButtons.Clear();
            Buttons.Clear();
        }

        public void UpdateButtons()
        {
            // Buttons are matched by Name, so a tracked checkbox is neither added nor subscribed
            // twice when this runs again.
            var newButtons = GetAllButtons().Where(btn => !RadioButtons.Any(old => old.Name == btn.Name)).ToList();

            RadioButtons.AddRange(newButtons);
            Buttons.AddRange(newButtons.Select(btn => btn.Name).ToList());

            newButtons.ForEach(btn => btn.OnStateChanged += OnRadioClicked);
        }

        void SetupListeners()
        {
            RadioButtons.ForEach(btn => btn.OnStateChanged += OnRadioClicked);
        }

        void OnRadioClicked(SwfCheckBox sender, bool state)
        {
            // A box switching off is ignored, and a disabled box cannot take the selection;
            // assigning the property raises the group event.
            if (state && !sender.Disabled)
            {
                SelectedButton = sender.Name;
            }
        }

        void SetButtonState(string btnName, bool state, bool triggerCallback)
        {
            if (!ButtonExists(btnName))
            {
                LogUtils.Error("Unable to find checkbox with the name " + btnName);
                return;
            }

            var btn = GetChildByName<SwfCheckBox>(btnName);

            btn.SetCheckState(state, triggerCallback);

            // Unchecking re-enables input, so every box except the selected one stays clickable.
            btn.MouseEnabled = btn.MouseChildren = !state; //disable selected button
        }

        List<SwfCheckBox> GetAllButtons()
        {
            // Unnamed checkboxes are left out because every lookup in the group goes by child
            // name.
            return Children.ToList().OfType<SwfCheckBox>().Where(obj => !string.IsNullOrEmpty(obj.Name)).ToList();
        }

        public delegate void SelectedButtonDelegate(SwfRadio sender, string previous, string current);
    }
}
