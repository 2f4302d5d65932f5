/*
 * Game state that plays a dialogue sequence over a 3D card set built from the Dialogue.tx
 * template, with a HUD text box and a skip button on the dialogue UI layer. OnStateStarted pushes
 * the dialogue camera, turns off distance fog, places the card set relative to the camera and
 * shows the first state. Each touch begin moves the shared state enumerator on by one, and Skip
 * drains it. Every state updates the background, the text, and the left or right minifig with its
 * backer card. When the enumerator runs out, the state pops itself and calls the completion
 * listener with the sequence id, and OnStateStopped undoes the setup steps.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.Dialogue;
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaRa;
using UserInterface;
using Game.Utils;

namespace Game.Components.UI
{
    public class GSCharacterDialogueMode : GameState
    {
        /// <summary>
        /// Aspect ratio range over which SetBackground interpolates the background size, from
        /// kMinBackgroundSize at 1.33 to kMaxBackgroundSize at 2.17.
        /// </summary>
        private const float kMinAspectRatio = 1.33f;
        private const float kMaxAspectRatio = 2.17f;
        private static UILayer kTargetLayer = UILayer.Dialogue;

        private static readonly Color32 kYellow = new Color32((byte)255, (byte)246, (byte)000, (byte)255);
        private static readonly Color32 kTeal = new Color32((byte)000, (byte)246, (byte)255, (byte)255);
        private static readonly Color32 kRed = new Color32((byte)254, (byte)032, (byte)032, (byte)255);
        private static readonly Color32 kGreen = new Color32((byte)005, (byte)218, (byte)000, (byte)255);

        private MinifigObj mLeftCharacter = new MinifigObj();
        private MinifigObj mRightCharacter = new MinifigObj();

        private CharacterDialogueParams mDialogueParams;
        /// <summary>
        /// Cursor into the sequence's states, shared by touch advance, skip and the automatic
        /// advance over states without a message. It is created once in the constructor and never
        /// reset.
        /// </summary>
        private System.Collections.Generic.IEnumerator<DialogueState> mDialogueStates;
        private GameObject mPlane;
        private SkipButton mSkipBtn;
        private SwfCharacterDialogueHudView mDialogueViewObj;
        /// <summary>
        /// Holds the fog components turned off when the state starts, so that exactly these are
        /// turned back on when it stops.
        /// </summary>
        private List<DistanceFogComponent> FogComponents = new List<DistanceFogComponent>();

        public GSCharacterDialogueMode(CharacterDialogueParams param)
        {
            Common.LogUtils.Assert(param != null && param.Valid(), "Character Dialogue Params is invalid.");

            this.mDialogueParams = param;
            this.mDialogueStates = param.Sequence.States.GetEnumerator();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            // The camera is found by path under the world root and pushed; the matching PopCamera
            // is in OnStateStopped.
            CameraComponent dialogue = GameApplication.Instance.World.Root.FindObject("Cameras/Dialogue Mode Camera").GetComponent<CameraComponent>();
            dialogue.ClearColor = new Color(1, 0.917f, 0.517f, 1);
            this.CameraDirector.PushCamera(dialogue);
            this.InputManager.TouchEventCallback += this.OnTouchEvent;

            FogComponents = GameApplication.Instance.World.EnumerateActiveComponents<DistanceFogComponent>(ComponentGroupOptions.None).ToList();
            FogComponents.ForEach((f) => f.Enabled = false);

            this.mPlane = this.CreatePlane();
            var dialogueTagged = this.mPlane.EnumerateTaggedGameObjects<TagDialogueComponent>().FirstOrDefault();

            // Takes the children of the tagged set's Nodes object, except those whose name
            // contains Back, and halves the sum of their local positions. With one Left and one
            // Right node that is their midpoint, so -avg.X centres the pair on the camera.
            // Aggregate without a seed needs at least one such node.
            var body = dialogueTagged?.GetChildByName("Nodes").Children.Where(c => !c.Name.Contains("Back"));
            var avg = body.Select(mc => mc)
                          .SelectMany(bb => new[] { bb.LocalPosition })
                          .Aggregate((total, next) => total + next) / 2.0f;
            // The offset is rotated by the camera's world rotation, so it is measured along the
            // camera's own axes and the set shares the camera's orientation.
            this.mPlane.WorldPosition = dialogue.GameObject.WorldPosition + dialogue.GameObject.WorldRotation * new Vector3(-avg.X, -1.0f, -6.45f);
            this.mPlane.WorldRotation = dialogue.GameObject.WorldRotation;

            // Both backer cards start hidden, and SetMinifigBackerState relies on zero opacity to
            // keep an unused side hidden.
            LeftBacker.Opacity = 0.0f;
            RightBacker.Opacity = 0.0f;

            this.ProcessNextDialogueAction();
        }

        protected override void OnStateStopped()
        {
            this.mPlane.Destroy();
            this.LayerManager?.RemoveFromLayer(GSCharacterDialogueMode.kTargetLayer, this.mDialogueViewObj);
            this.LayerManager?.RemoveFromLayer(GSCharacterDialogueMode.kTargetLayer, this.mSkipBtn);
            this.GameSwfManager?.ReleaseSwfObject(this.mDialogueViewObj);
            this.GameSwfManager?.ReleaseSwfObject(this.mSkipBtn);
            FogComponents.ForEach((f) => f.Enabled = true);

            this.CameraDirector?.PopCamera();
            this.InputManager.TouchEventCallback -= this.OnTouchEvent;

            base.OnStateStopped();
        }

        private void OnTouchEvent(TouchEventArgs args)
        {
            // Taps are ignored unless the server link is running.
            if (TorNetServerManager.Instance.CurrentState != LorsaRa.ClientServerInterface.State.Running)
            {
                return;
            }

            // Only the start of a touch advances, so a tap is counted once rather than on every
            // touch phase.
            if (args.Type != TouchEventArgs.TouchType.BEGIN)
            {
                return;
            }

            this.ProcessNextDialogueAction();
            GameSoundManager.Instance.PlaySound("play_menu_skip");
        }

        private UIGameSwfManager GameSwfManager
        {
            get { return UIRootNode.Instance.GameSwfManager; }
        }

        private CameraDirectorComponent CameraDirector
        {
            get { return CameraDirectorComponent.Instance; }
        }

        private InputManagerComponent InputManager
        {
            get { return InputManagerComponent.Instance; }
        }

        private LayerManager LayerManager
        {
            get { return UIRootNode.Instance; }
        }

        private void ProcessNextDialogueAction()
        {
            // An exhausted enumerator closes the dialogue: the state removes itself if it is
            // topmost, then reports completion with the sequence id. Skip also ends through this
            // branch.
            if (this.mDialogueStates.MoveNext())
            {
                ProcessDialogueAction(this.mDialogueStates.Current);
            }
            else
            {
                this.PopIfTopmost();
                this.mDialogueParams?.CompleteListener?.Invoke(mDialogueParams.Sequence.Id);
            }
        }

        private SpriteComponent Background { get => this.mPlane?.GetChildByName("Background", false)?.GetComponent<SpriteComponent>(); }
        private SpriteComponent LeftBacker { get => this.mPlane?.GetChildByName("LeftBacker", false)?.GetComponent<SpriteComponent>(); }
        private SpriteComponent RightBacker { get => this.mPlane?.GetChildByName("RightBacker", false)?.GetComponent<SpriteComponent>(); }

        private GameObject CreatePlane()
        {
            GameObject goDialoguePlane = TemplateUtils.CreateObject(GameApplication.Instance.World.Root, "Templates/Dialogue.tx");
            LogUtils.Assert(goDialoguePlane != null, "Unable to create pane from Dialogue.tx");
            return goDialoguePlane;
        }

        private void ProcessDialogueAction(DialogueState state)
        {
            SetBackground(state.Location);
            SetDialogue(state);

            SetMinifig(state, this.mPlane);
            // After a state without a message is applied, the next one is processed at once,
            // recursively. Consecutive message-less states are therefore all applied before
            // control returns to the touch handler.
            if (string.IsNullOrEmpty(state.DialogueMessage))
            {
                this.ProcessNextDialogueAction();
            }
        }

        /// <summary>
        /// Background size at aspect ratio kMinAspectRatio; kMaxBackgroundSize applies at
        /// kMaxAspectRatio, so wider screens get a smaller background.
        /// </summary>
        private static readonly Vector2 kMinBackgroundSize = new Vector2(3.23f, 1.5f);
        private static readonly Vector2 kMaxBackgroundSize = new Vector2(2.02f, 0.93f);

        private void SetBackground(string location)
        {
            // An empty location keeps the previous background texture and size.
            if (string.IsNullOrEmpty(location))
            {
                return;
            }

            Background.TextureName = location;

            // ================================================
            // Resize background to fit.
            Rectangle uiRootBounds = UIRootNode.Instance.ScaledBounds;
            // Example: a 16:9 root gives currAR ≈ 1.778 and currARRatio ≈ (1.778 − 1.33) / 0.84 ≈
            // 0.533. The size then becomes about 3.23 − 1.21 × 0.533 ≈ 2.58 wide and 1.5 − 0.57 ×
            // 0.533 ≈ 1.20 high.
            var currAR = uiRootBounds.Width / uiRootBounds.Height;
            var currARRatio = (currAR - GSCharacterDialogueMode.kMinAspectRatio) / (GSCharacterDialogueMode.kMaxAspectRatio - GSCharacterDialogueMode.kMinAspectRatio);
            var newWidth = GameMath.LerpClamped(GSCharacterDialogueMode.kMinBackgroundSize.X, GSCharacterDialogueMode.kMaxBackgroundSize.X, currARRatio);
            var newHeight = GameMath.LerpClamped(GSCharacterDialogueMode.kMinBackgroundSize.Y, GSCharacterDialogueMode.kMaxBackgroundSize.Y, currARRatio);
            Background.Size = new Vector2(newWidth, newHeight);
        }

        private void SetNameplate(DialogueState state)
        {
            // With no minifig name the nameplate is hidden and its old text is left in place.
            this.mDialogueViewObj.NameplateTF.Visible = !string.IsNullOrEmpty(state.MinifigName);
            if (this.mDialogueViewObj.NameplateTF.Visible)
            {
                this.mDialogueViewObj.NameplateTF.SetText(state.MinifigName);
                this.mDialogueViewObj.NameplateTF.VAlign = TextFormatVAlign.Center;
            }
        }

        private void SetDialogueMessage(LocId message)
        {
            this.mDialogueViewObj.DialogueTF.SetText(message);
            this.mDialogueViewObj.DialogueTF.VAlign = TextFormatVAlign.Center;
        }

        private void PositionDialogue(string position)
        {
            // Any position other than "Left" anchors the box to the right, 30 in from that edge
            // and 100 up from the bottom.
            mDialogueViewObj.LegoAnchor(position == "Left" ? HorizontalAnchor.Left : HorizontalAnchor.Right, 30.0f, true);
            mDialogueViewObj.LegoAnchor(VerticalAnchor.Bottom, 100, true);
        }

        private SkipButton CreateSkipButton()
        {
            // Created once per dialogue from SetDialogue, and removed and released in
            // OnStateStopped; its tap runs OnSkip.
            SkipButton btn = this.GameSwfManager.CreateManagedSwfObject<SkipButton>();
            UIRootNode.Instance.AddToLayer(kTargetLayer, btn);
            btn.LegoAnchor(HorizontalAnchor.Right, 20.0f, true);
            btn.LegoAnchor(VerticalAnchor.Top, 20.0f, true);
            btn.ButtonTap += this.OnSkip;
            return btn;
        }

        private void SetDialogue(DialogueState state)
        {
            // The HUD view and skip button are created on the first state and reused for the rest
            // of the sequence.
            if (this.mDialogueViewObj == null)
            {
                this.mDialogueViewObj = GameSwfManager.CreateManagedSwfObject<SwfCharacterDialogueHudView>();
                this.LayerManager.AddToLayer(GSCharacterDialogueMode.kTargetLayer, this.mDialogueViewObj);
                this.mDialogueViewObj.DialogueTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            }

            if (this.mSkipBtn == null)
            {
                mSkipBtn = CreateSkipButton();
            }

            // Order is important here (we need nameplate before reposition dialogue)
            this.SetNameplate(state);
            this.SetDialogueMessage(state.DialogueMessage);
            this.PositionDialogue(state.Position);
        }

        private void SetMinifigBacker(DialogueState state, SpriteComponent backer)
        {
            // Example: Colour "Red" and Position "Left" select
            // "Menus/backgrounds/dialgoue_red_left_card.png", because both values are lower-cased
            // before being inserted.
            var textureName = $"Menus/backgrounds/dialgoue_{state.Colour.ToLower()}_{state.Position.ToLower()}_card.png";
            backer.TextureName = textureName;
        }

        private enum BackerState
        {
            Active,
            Inactive,
            Invisible
        }
        private void SetMinifigBackerState(SpriteComponent backer, BackerState state, bool ignoreEmpty = false)
        {
            // With ignoreEmpty, a hidden backer stays hidden unless it is being made active, so a
            // side that has not shown a speaker is not dimmed to half opacity.
            if (ignoreEmpty && backer.Opacity == 0.0f && state != BackerState.Active) return;

            // Active maps to 1, Inactive to 0.5 and Invisible to 0.
            backer.Opacity = state == BackerState.Active ? 1.0f : state == BackerState.Inactive ? 0.5f : 0.0f;
        }

        private void SetMinifig(DialogueState state, GameObject set)
        {
            // Any position other than "Left" is treated as the right side, as in PositionDialogue.
            if (state.Position == "Left")
            {
                this.SetMinifigState(ref mLeftCharacter, state, set);
            }
            else
            {
                this.SetMinifigState(ref mRightCharacter, state, set);
            }

            // Example: a named left state with IsSpeaking true sets the left card's texture, makes
            // it fully opaque, clears the right speaking flag, and dims the right card to 0.5 only
            // if it is already visible.
            if (!string.IsNullOrEmpty(state.MinifigName))
            {
                mLeftCharacter.IsSpeaking = state.Position == "Left" && state.IsSpeaking;
                mRightCharacter.IsSpeaking = state.Position != "Left" && state.IsSpeaking;

                if (state.Position == "Left") SetMinifigBacker(state, LeftBacker);
                else SetMinifigBacker(state, RightBacker);

                SetMinifigBackerState(LeftBacker, mLeftCharacter.IsSpeaking ? BackerState.Active : BackerState.Inactive, true);
                SetMinifigBackerState(RightBacker, mRightCharacter.IsSpeaking ? BackerState.Active : BackerState.Inactive, true);
            }
            else
            {
                // A state without a name hides only its own side's backer; the other backer and
                // both speaking flags are left unchanged.
                SetMinifigBackerState((state.Position == "Left") ? LeftBacker : RightBacker, BackerState.Invisible);
            }
        }

        private class MinifigObj
        {
            public CharacterDialogueMinifigData Data { get; set; }
            public GameObject GameObj { get; set; }
            public string StoreId { get; set; }
            public string Position { get; set; }
            public bool Back { get; set; }
            private string mExpression = "dialog";
            public string Expression
            {
                get { return mExpression; }
                // Setting Expression switches the animation at once, so GameObj must already be
                // assigned. CreateMinifigInfo's initializer lists GameObj before Expression, and
                // initializers assign in written order.
                set
                {
                    mExpression = value;
                    SetMinifigAnimation(mExpression);
                }
            }
            public bool IsSpeaking { get; set; }

            public void Destroy()
            {
                GameObj?.Destroy();
                // Clearing StoreId makes the next state with any minifig id, even the same one,
                // build a new minifig in SetMinifigState.
                StoreId = string.Empty;
            }

            private void SetMinifigAnimation(string animationName)
            {
                var animationBinder = GameObj?.GetComponent<RuntimeAnimationBinderComponent>();
                // Setting the clip that is already playing is skipped, so a repeated expression
                // leaves the running animation alone.
                if (animationBinder == null || animationBinder.CurrentClipName == animationName) return;

                animationBinder.Loop = true;
                animationBinder.CurrentClipName = animationName;
            }
        }

        private void OnSkip(object sender, EventArgs e)
        {
            while (this.mDialogueStates.MoveNext()) ;
            this.ProcessNextDialogueAction();
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
        }

        public override bool ShouldTransitionOnDisconnect()
        {
            return false;
        }

        public override bool ShouldShowDisconnectionPopup()
        {
            return false;
        }

        /// <summary>
        /// Takes the slot by ref so that a newly built MinifigObj replaces mLeftCharacter or
        /// mRightCharacter. A minifig is rebuilt only when the store id or side changes; otherwise
        /// only its expression is updated. Both slots start with a null StoreId, so the first named
        /// id on each side always builds one.
        /// </summary>
        private void SetMinifigState(ref MinifigObj minifig, DialogueState state, GameObject set)
        {
            if (string.IsNullOrEmpty(state.MinifigId))
            {
                minifig?.Destroy();
                return;
            }

            if (minifig.StoreId != state.MinifigId || minifig.Position != state.Position)
            {
                minifig?.Destroy();
                MinifigItem item = GameDatabase.Instance.TryGetMinifigItem(state.MinifigId);
                if (item == null)
                {
                    // An unknown id is logged and replaced by a fixed fallback id, and the
                    // replacement is written back into the state.
                    LogUtils.Error("Minifig " + state.MinifigId + " not found. Using Bryan as a backup");
                    state.MinifigId = "Minifig_gl001_Bryan";
                    item = GameDatabase.Instance.TryGetMinifigItem(state.MinifigId);
                }
                // Items with the Floater hidden tag are placed on the Back variant of the side's
                // node, for example LeftBack instead of Left.
                state.Back = item.HiddenTags.Contains("Floater");
                minifig = CreateMinifigInfo(state, set);
            }
            else
            {
                minifig.Expression = state.Expression;
            }
        }

        private MinifigObj CreateMinifigInfo(DialogueState state, GameObject set)
        {
            CharacterDialogueMinifigData Data = GetDialogueMinifigDataByStoreId(state.MinifigId);
            var setName = state.Position + (state.Back ? "Back" : "");
            // The parent node is found by side plus the optional Back suffix under the tagged
            // set's Nodes object. A missing node, missing dialogue data or failed instantiation
            // throws GSCharacterDialogueException.
            GameObject pNode = set.EnumerateTaggedGameObjects<TagDialogueComponent>().FirstOrDefault()?.GetChildByName("Nodes")?.GetChildByName(setName);
            if (pNode == null)
            {
                throw new GSCharacterDialogueException("Unable to find node with name of " + state.Position + ".");
            }

            if (Data == null)
            {
                throw new GSCharacterDialogueException("No dialogue minifig data for store id '" + state.MinifigId + "'");
            }
            GameObject minifigObj = TemplateUtils.CreateObject(pNode, Data.MinifigTemplate);
            if (minifigObj == null)
            {
                throw new GSCharacterDialogueException("Cannot instantiate minifig with store id '" + Data.MinifigStoreId + "'");
            }

            return new MinifigObj() { GameObj = minifigObj, StoreId = state.MinifigId, Position = state.Position, Back = state.Back, Data = Data, Expression = state.Expression };
        }

        /// <summary>
        /// Both lookups return the first MinifigData entry whose MinifigStoreId matches, or null
        /// when none does.
        /// </summary>
        private CharacterDialogueMinifigData GetDialogueMinifigDataByMinifigInfo(MinifigObj minifigInfo) => mDialogueParams.MinifigData.Find(md => minifigInfo.StoreId == md.MinifigStoreId);
        private CharacterDialogueMinifigData GetDialogueMinifigDataByStoreId(string storeId) => mDialogueParams.MinifigData.Find(mf => mf.MinifigStoreId == storeId);
    }

    /// <summary>
    /// Thrown by CreateMinifigInfo when a minifig cannot be placed;
    /// CharacterDialogueController.PlaySequence catches it around GoToState.
    /// </summary>
    public class GSCharacterDialogueException : Exception
    {
        public GSCharacterDialogueException()
        {
        }

        public GSCharacterDialogueException(string message) : base(message)
        {
        }

        public GSCharacterDialogueException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
