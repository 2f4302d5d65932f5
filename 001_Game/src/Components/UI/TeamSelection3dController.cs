using System;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using SwfInterface;
using TeamSelection = SwfInterface.TeamSelection;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Components.UI.Data;
using UserInterface;

namespace Game.Components.UI
{
  internal abstract class TeamSelection3dControllerBase
  {
    private const string kEmptyNode = "emptyNode";

    /// <summary>
    /// Gets if this component is enabled or not.
    /// </summary>
    public bool Enabled
    {
      get => mEnabled;
      set { mEnabled = value; UpdateState(); }
    }
    private bool mEnabled = true;

    /// <summary>
    /// Gets if this component hidden or not.
    /// </summary>
    public bool Hidden
    {
      get => mHidden;
      set { mHidden = value; UpdateState(); }
    }
    private bool mHidden = false;

    /// <summary>
    /// Gets if the slot is selected or not.
    /// </summary>
    public bool Selected
    {
      get => mSelected;
      // Selected and Locked only refresh on an actual change, while Enabled and Hidden refresh on
      // every assignment.
      set { if (value != mSelected) { mSelected = value; UpdateState(); } }
    }
    private bool mSelected;

    /// <summary>
    /// Gets if the slot is locked or not.
    /// </summary>
    public bool Locked
    {
      get => mLocked;
      set { if (value != mLocked) { mLocked = value; UpdateState(); } }
    }
    private bool mLocked;

    /// <summary>
    /// Gets or sets the target game object for this component
    /// </summary>
    public GameObject Target { get; internal set; }

    /// <summary>
    /// Returns the unavailable text
    /// </summary>
    public abstract string GetUnavailableText();

    /// <summary>
    /// Returns the title text
    /// </summary>
    public abstract string GetTitle();

    /// <summary>
    /// Sets data for the node.
    /// </summary>
    public abstract void SetData(CollectionUIData item, bool isFromSaved);

    /// <summary>
    /// Clears the data from the node.
    /// </summary>
    public abstract void Clear();

    /// <summary>
    /// Prepares the node for deletion.
    /// </summary>
    public abstract void Destroy();

    /// <summary>
    /// Updates the 2D facing UI.
    /// </summary>
    public abstract void UpdateUIPosition();

    internal void SetLockedPanel(TeamSelection.LockedPanel target, int level)
    {
      if (target == null)
      {
        return;
      }

      target.UnlocksInTF.SetText(Localization.ENTRY.TITLE_UNLOCKS_IN);
      // Singular wording only for exactly one level; zero and negative counts use the plural.
      target.LevelTextTF.SetText(level == 1 ? Localization.ENTRY.LEVEL : Localization.ENTRY.LEVELS);
      target.LevelTF.SetText(level);

      // Centers the number and its unit label as one group under the heading, with a 6-unit gap on
      // each side of the number. For heading X 100 and width 200, center is 200; widths 20 and 60
      // give w 80, so the number sits at 154 and the label at 180.
      float w = target.LevelTF.TextWidth + target.LevelTextTF.TextWidth;
      float xx = target.UnlocksInTF.X + target.UnlocksInTF.Width / 2;

      target.LevelTF.X = xx - w / 2 - 6;
      target.LevelTextTF.X = target.LevelTF.X + target.LevelTF.TextWidth + 6;
    }

    /// <summary>
    /// Gets the position of the target
    /// </summary>
    public Vector2 GetPosition()
    {
      // A missing or destroyed target yields the screen origin, so panels for removed slots are
      // placed at the top-left.
      if (Target == null || Target.Destroyed) { return Vector2.Zero; }
      Vector2 screenSize = Target.World.GetScreenSize();
      return GameApplication.Instance.World.MainCamera.WorldToScreen(Target.WorldPosition, screenSize);
    }

    /// <summary>
    /// Updates the gameplay 3D display
    /// </summary>
    internal abstract void UpdateState();

    /// <summary>
    /// Triggers the select VFX
    /// </summary>
    internal abstract void TriggerSelectVfx();

    /// <summary>
    /// Spawns an empty VFX and returns it
    /// </summary>
    /// <param name="position">Position</param>
    /// <param name="template">Template</param>
    /// <returns>VFX</returns>
    internal GameObject SpawnEmptyVFX(GameObject position, string template)
    {
      // Reuses one "emptyNode" child per position, so every effect spawned on a target shares a
      // single container node.
      GameObject emptyNode = position.GetChildByName(kEmptyNode, false);
      if (emptyNode == null)
      {
        emptyNode = position.AddGameObject((TObject)null, kEmptyNode);
      }

      return Common.TemplateUtils.CreateObject(emptyNode, template, 0);
    }

    /// <summary>
    /// Spawns a single play VFX
    /// </summary>
    /// <param name="vfxObj">VFX</param>
    /// <param name="position">Position</param>
    /// <param name="template">Template</param>
    /// <returns>VFX</returns>
    internal GameObject SpawnSinglePlayVFX(GameObject vfxObj, GameObject position, string template)
    {
      // Destroys the previous instance first so repeated selections never stack overlapping select
      // effects on the same node.
      DestroyVFX(vfxObj);
      vfxObj = SpawnEmptyVFX(position, template);

      var animComp = vfxObj.GetComponent<EmbeddedAnimatorComponent>();
      if (animComp != null)
      {
        animComp.Loop = false;
        // The handler destroys the captured instance once the non-looping animation raises an
        // event, so a single-play effect removes itself without the caller tracking it.
        animComp.EventHandlers += (x, y) => DestroyVFX(vfxObj);
      }

      return vfxObj;
    }

    internal void DestroyVFX(GameObject vfxObj)
    {
      vfxObj?.Destroy();
      // This assigns only the local parameter; callers' fields keep their reference, so callers
      // must overwrite their own field with the returned or new value.
      vfxObj = null;
    }
  }

  internal class TeamSelection3dMinifigController : TeamSelection3dControllerBase
  {
    private const string kPlaceholderName = "placeholder";
    private const string kMFPanelFilled = "filled";
    private const string kMFPanelEmpty = "empty";
    private const string kMFPanelSynergy = "synergy";

    internal TeamSelection.SelectedMinifigView mMinifigPanel = new TeamSelection.SelectedMinifigView();

    /// <summary>
    /// Gets the inactive glow template
    /// </summary>
    public virtual string InactiveGlowTemplate => "Templates/VFX/ui/vfx_loadout_mf_aura_inactive.tx";

    /// <summary>
    /// Gets the active glow template
    /// </summary>
    public virtual string ActiveGlowTemplate => "Templates/VFX/ui/vfx_loadout_mf_aura_active.tx";

    /// <summary>
    /// Gets the disabled glow template
    /// </summary>
    public virtual string DisabledGlowTemplate => "Templates/VFX/ui/vfx_loadout_mf_aura_locked.tx";

    /// <summary>
    /// Gets the select poof template
    /// </summary>
    public virtual string SelectPoofTemplate => "Templates/VFX/ui/vfx_loadout_mf_select.tx";

    /// <summary>
    /// Gets the item data for this slot
    /// </summary>
    public SelectionMinifigUIData ItemData { get; private set; }

    /// <summary>
    /// Gets the Power of the minifig in this slot
    /// </summary>
    public double Power => ItemData?.Power ?? 0;

    /// <summary>
    /// Gets the Store ID of the minifig in this slot
    /// </summary>
    public string StoreId => ItemData?.StoreId ?? string.Empty;

    /// <summary>
    /// Gets if this slot contains a minifig or not
    /// </summary>
    public bool Ready => ItemData != null;

    private AsyncGameObjectLoader mLoader;
    private GameObject mSelectVFX;
    private GameObject mInactiveVFX;
    private GameObject mDisabledVFX;
    private GameObject mActiveVFX;
    private GameObject mPlaceholder;

    public event Action<TeamSelection3dMinifigController> OnClearRequest;

    public TeamSelection3dMinifigController(GameObject target)
    {
      LogUtils.Assert(target != null, "Null game object passed in.");
      Target = target;

      // All three glow effects are created once here and only toggled afterwards by UpdateState.
      mInactiveVFX = SpawnEmptyVFX(Target, InactiveGlowTemplate);
      mActiveVFX = SpawnEmptyVFX(Target, ActiveGlowTemplate);
      mDisabledVFX = SpawnEmptyVFX(Target, DisabledGlowTemplate);

      UIRootNode.Instance.AddToLayer(UILayer.Hud, mMinifigPanel);

      // Runs after the panel is added to the layer so the first state update can position and show
      // it.
      UpdateState();
    }

    /// <summary>
    /// Returns the title text
    /// </summary>
    public override string GetTitle() => Localization.ENTRY.MINIFIG;

    /// <summary>
    /// Returns the unavailable text
    /// </summary>
    public override string GetUnavailableText() => Localization.ENTRY.TEAM_SELECTION_NO_MINIFIG;

    /// <summary>
    /// A non-minifig item becomes null through the cast and is treated the same as clearing the
    /// slot.
    /// </summary>
    public override void SetData(CollectionUIData item, bool isFromSaved) => SetData(item as SelectionMinifigUIData, isFromSaved);

    /// <summary>
    /// Sets the minifig data for this slot
    /// </summary>
    /// <param name="item">Minifig data</param>
    public void SetData(SelectionMinifigUIData item, bool isFromSaved)
    {
      ItemData = item;
      UpdateState();

      // Data restored from a saved team is applied silently; only a fresh pick plays the select
      // effect.
      if (!isFromSaved)
      {
        TriggerSelectVfx();
      }
    }

    /// <summary>
    /// Clears the data from the slot
    /// </summary>
    public override void Clear()
    {
      // Selected is set before the refresh so the panel falls back to the empty or synergy frame.
      ItemData = null;
      Selected = false;
      RemoveMinifig();
      UpdateMinifigPanel();
      UpdateState();
    }

    /// <summary>
    /// Prepares this component for deletion
    /// </summary>
    public override void Destroy()
    {
      // Clearing runs while Target is still set, since the refresh paths read it.
      Clear();
      Target = null;
      UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, mMinifigPanel);
    }

    /// <summary>
    /// Updates the 2D facing UI.
    /// </summary>
    public override void UpdateUIPosition()
    {
      if (Enabled && mMinifigPanel.Visible)
      {
        // Screen pixels are divided by the UI root scale to get UI-space coordinates; the panel is
        // then centered horizontally and set above the model.
        Vector2 screenPos = GetPosition() / new Vector2(UIRootNode.Instance.ScaleX, UIRootNode.Instance.ScaleY);
        mMinifigPanel.X = screenPos.X - mMinifigPanel.Width / 2;
        mMinifigPanel.Y = screenPos.Y - mMinifigPanel.Height;
      }
    }

    /// <summary>
    /// Updates the minifig UI
    /// </summary>
    internal virtual void UpdateMinifigPanel()
    {
      if (Enabled && !mMinifigPanel.IsDisposed)
      {
        // Frame priority: a selected filled slot shows "filled", otherwise a positive synergy
        // shows "synergy", else "empty".
        mMinifigPanel.GotoAndStop(
          (Ready && Selected) ? kMFPanelFilled
          : ItemData?.Synergy > 0 ? kMFPanelSynergy
          : kMFPanelEmpty);

        mMinifigPanel.MouseEnabled = false;

        if (mMinifigPanel.Synergy != null)
        {
          mMinifigPanel.Synergy.Visible = ItemData?.Synergy > 0;
          mMinifigPanel.Synergy.TF.SetText(ItemData?.Synergy);
        }

        if (Ready)
        {
          // A filled but unselected slot stays visible only to show its synergy.
          mMinifigPanel.Visible = Selected || ItemData.Synergy > 0;
          if (Selected)
          {
            mMinifigPanel.MouseChildren = true;
            mMinifigPanel.Alpha = 1;
            if (mMinifigPanel.Synergy != null)
            {
              mMinifigPanel.Synergy.Visible = ItemData.Synergy > 0;
            }
            mMinifigPanel.LevelTF.SetText(ItemData.Level);
            mMinifigPanel.PowerTF.SetText(ItemData.Power);
            // GearLevel is one-based while the frames start at zero; the Max keeps a level of 0
            // from giving frame -1.
            mMinifigPanel.GearRank.GotoAndStop(GameMath.Max(0, ItemData.GearLevel - 1));
            MinifigUIUtils.SetRankOnStarStrip(mMinifigPanel.Stars, ItemData.Rank);

            // Unsubscribing before subscribing keeps exactly one handler no matter how often the
            // panel refreshes.
            mMinifigPanel.Btn.ButtonTap -= OnClearRequested;
            mMinifigPanel.Btn.ButtonTap += OnClearRequested;
          }
        }
        else
        {
          mMinifigPanel.Alpha = Selected ? 1 : 0.5f;
          mMinifigPanel.Visible = true;
          mMinifigPanel.MouseChildren = false;
        }

        // Every child except the clear button stops taking mouse input, so taps reach only that
        // button.
        mMinifigPanel.Children.ForEach((DisplayObject c) =>
        {
          if (c != mMinifigPanel.Btn)
          {
            SetMouseInteractivity(c, false);
          }
        });

        UpdateUIPosition();
      }
      else
      {
        mMinifigPanel.Visible = false;
      }
    }

    private void SetGameObjectState(GameObject target, bool enabled)
    {
      LogUtils.Assert(target != null, "Unable to set Game Object state for null object.");
      if (target == null || target.Destroyed)
      {
        return;
      }

      target.Enabled = enabled;
    }
    /// <summary>
    /// Updates the gameplay 3D display
    /// </summary>
    internal override void UpdateState()
    {
      if (Enabled)
      {
        // The inactive glow marks an empty, unselected slot; the active glow follows selection;
        // both hide while Hidden.
        SetGameObjectState(mInactiveVFX, ItemData == null && !Selected && !Hidden);
        SetGameObjectState(mActiveVFX, Selected && !Hidden);
        SetGameObjectState(mDisabledVFX, false);
        if (ItemData != null)
        {
          AddMinifig(Target, ItemData);
        }
        else
        {
          RemoveMinifig();
        }
      }
      else
      {
        RemoveMinifig();
        SetGameObjectState(mInactiveVFX, false);
        SetGameObjectState(mActiveVFX, false);
        // A disabled slot shows only the locked glow, and nothing when hidden.
        SetGameObjectState(mDisabledVFX, !Hidden);
      }
      UpdateMinifigPanel();
    }

    /// <summary>
    /// Triggers the select VFX
    /// </summary>
    internal override void TriggerSelectVfx()
    {
      mSelectVFX = SpawnSinglePlayVFX(mSelectVFX, Target, SelectPoofTemplate);
    }

    /// <summary>
    /// Adds the minifig model to the target node
    /// </summary>
    /// <param name="parent">Parent node</param>
    /// <param name="item">Item data</param>
    private void AddMinifig(GameObject parent, SelectionMinifigUIData item)
    {
      // The placeholder's NodeId holds the loaded StoreId, so repeated UpdateState calls with the
      // same minifig skip reloading the model.
      if (mPlaceholder?.NodeId == item.StoreId)
      {
        return;
      }

      // Removing first cancels any unfinished load, so a slower earlier request cannot populate
      // the new placeholder.
      RemoveMinifig();

      //Adds the temporary placeholder
      mPlaceholder = Target.AddGameObject((TObject)null, kPlaceholderName);
      mPlaceholder.NodeId = item.StoreId;

      //Requests a real minifig from the DLC Manager.
      mLoader = DLCManager.Instance.LoadGameObject(mPlaceholder, item.Template, 0, Spinner.MakeSpinnerForAsyncMinifigLoad(parent), (mf) =>
      {
        if (mf != null)
        {
          var bindAnim = mf.GetComponent<Ixtarex.Engine.RuntimeAnimationBinderComponent>();
          bindAnim.CurrentClipName = "dialog";
          bindAnim.Loop = true;
        }
      });
    }

    /// <summary>
    /// Removes the minifig from the target node
    /// </summary>
    private void RemoveMinifig()
    {
      // Only unfinished loads are cancelled; a finished model lives under the placeholder and goes
      // away when the placeholder is destroyed.
      if (mLoader != null && !mLoader.IsFinished)
      {
        mLoader.Cancel();
      }

      mPlaceholder?.Destroy();
      mPlaceholder = null;
    }

    private void SetMouseInteractivity(DisplayObject target, bool state)
    {
      if (target is InteractiveObject)
      {
        (target as InteractiveObject).MouseEnabled = state;
      }

      if (target is DisplayObjectContainer)
      {
        (target as DisplayObjectContainer).MouseChildren = state;
      }
    }

    internal void OnClearRequested(object sender, EventArgs e)
    {
      OnClearRequest?.Invoke(this);
    }
  }

  internal class TeamSelection3dGuestMinifigController : TeamSelection3dMinifigController
  {
    const string kMFPanelAllyEmpty = "ally_empty";
    const string kMFPanelAllyFilled = "ally_filled";
    const string kMFPanelAllyLocked = "ally_locked";

    /// <summary>
    /// Returns the title text
    /// </summary>
    public override string GetTitle() => "GUEST";

    /// <summary>
    /// Gets the inactive glow template
    /// </summary>
    public override string InactiveGlowTemplate => "Templates/VFX/ui/vfx_loadout_ally_mf_aura_inactive.tx";

    /// <summary>
    /// Gets the active glow template
    /// </summary>
    public override string ActiveGlowTemplate => "Templates/VFX/ui/vfx_loadout_ally_mf_aura_active.tx";

    /// <summary>
    /// Gets the disabled glow template
    /// </summary>
    public override string DisabledGlowTemplate => "Templates/VFX/ui/vfx_loadout_ally_mf_aura_locked.tx";

    /// <summary>
    /// Gets the select poof template
    /// </summary>
    public override string SelectPoofTemplate => "Templates/VFX/ui/vfx_loadout_ally_mf_select.tx";

    /// <summary>
    /// Returns the unavailable text
    /// </summary>
    public override string GetUnavailableText()
    {
      GuildData data = TorNetServerManager.Instance.MyGuildData;

      if (data != null)
      {
        //Player is in a guild but has no allies to select from.
        return Localization.ENTRY.NO_VALID_GUILD_ALLIES_AVAILABLE;
      }

      //Player has not joined a guild yet
      return Localization.ENTRY.YOU_MUST_JOIN_GUILD;
    }

    public TeamSelection3dGuestMinifigController(GameObject target) : base(target)
    {
    }

    /// <summary>
    /// Updates the 2D facing UI.
    /// </summary>
    public override void UpdateUIPosition()
    {
      if (mMinifigPanel.Visible)
      {
        Vector2 screenPos = GetPosition() / new Vector2(UIRootNode.Instance.ScaleX, UIRootNode.Instance.ScaleY);
        mMinifigPanel.X = screenPos.X - mMinifigPanel.Width / 2;
        mMinifigPanel.Y = screenPos.Y - mMinifigPanel.Height;
      }
    }

    /// <summary>
    /// Updates the guest minifig UI
    /// </summary>
    internal override void UpdateMinifigPanel()
    {
      // The base constructor calls UpdateState before anything else, and Destroy clears Target, so
      // this guard stops refreshes without a target.
      if (Target == null)
        return;

      if (mMinifigPanel.IsDisposed)
        return;

      if (Enabled)
      {
        mMinifigPanel.GotoAndStop(Ready ? kMFPanelAllyFilled : kMFPanelAllyEmpty);
        mMinifigPanel.MouseEnabled = false;

        if (Ready)
        {
          mMinifigPanel.Visible = Selected;
          if (Selected)
          {
            mMinifigPanel.MouseChildren = true;
            if (Ready)
            {
              mMinifigPanel.LevelTF?.SetText(ItemData.Level);
              mMinifigPanel.PowerTF?.SetText(ItemData.Power);
              MinifigUIUtils.SetRankOnStarStrip(mMinifigPanel.Stars, ItemData.Rank);

              if (mMinifigPanel.Btn != null)
              {
                mMinifigPanel.Btn.ButtonTap -= OnClearRequested;
                mMinifigPanel.Btn.ButtonTap += OnClearRequested;
              }
            }
          }
        }
        else
        {
          mMinifigPanel.AllyIcon.Alpha = Selected ? 1 : 0.5f;
          mMinifigPanel.Visible = true;
          mMinifigPanel.MouseChildren = false;
        }

        mMinifigPanel.GuildAllyTF.SetText("GUILD ALLY");
        // Remaining guest uses are counted down from 3, matching the exhausted check of 3 below.
        mMinifigPanel.AlliesLeftTF.SetText("{0} LEFT", (3 - PlayerProfile.Instance.CampaignProfileData.SharedMinifigsUsed).ToString());
      }
      else
      {
        // The locked guest panel appears only in campaign maps and never in PvP team selection.
        mMinifigPanel.Visible = ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.None && !(GameStateManager.Instance.CurrentGameState is GSPvpTeamSelection);
        mMinifigPanel.GotoAndStop(kMFPanelAllyLocked);

        mMinifigPanel.MouseEnabled = mMinifigPanel.MouseChildren = false;
        int playerLevel = PlayerProfile.Instance.PlayerLevel;
        // A missing "Guilds" entry leaves maxLevel at 0, which gives a non-positive level count.
        GameDatabase.Instance.LevelGatedContent.TryGetValue("Guilds", out int maxLevel);

        // Once all uses are spent the panel shows the none-left message instead of the unlock
        // level.
        if (PlayerProfile.Instance.CampaignProfileData.SharedMinifigsUsed == 3)
        {
          SetDisabledGuest(mMinifigPanel.Locked);
        }
        else
        {
          SetLockedPanel(mMinifigPanel.Locked, maxLevel - playerLevel);
        }
      }

      UpdateUIPosition();
    }

    public void SetDisabledGuest(TeamSelection.LockedPanel target)
    {
      if (target == null)
      {
        return;
      }

      target.UnlocksInTF.SetText(Localization.ENTRY.TEAM_SELECTION_GUILD_ALLY);
      // The same centering as SetLockedPanel keeps both locked layouts aligned alike.
      target.LevelTextTF.SetText(Localization.ENTRY.TEAM_SELECTION_N_LEFT, 0);

      float w = target.LevelTF.TextWidth + target.LevelTextTF.TextWidth;
      float xx = target.UnlocksInTF.X + target.UnlocksInTF.Width / 2;

      target.LevelTF.X = xx - w / 2 - 6;
      target.LevelTextTF.X = target.LevelTF.X + target.LevelTF.TextWidth + 6;
    }
  }
}
