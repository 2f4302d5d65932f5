/*
 * Shows a popup that lets the player assemble a minifig or build a set from collected shards. The
 * caller primes one id with PrimeMFState or PrimeLegoSetState before the view is set up, because
 * OnSetupView decides which branch to fill in from whichever id is non-empty, checking the minifig
 * first. Setup fills in the image, name and shard progress, hooks the button to the matching
 * assemble handler and adds a glow effect behind the item. An assemble tap moves to a details game
 * state and queues the pop, and popping removes the effects and raises OnDestroyed.
 */
namespace Game.Components.UI
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtarex.Engine.UI.Controls;
  using Ixtarex.Engine.UI.Layout;
  using Ixtarex.Engine.UI.Flash.Display;
  using Ixtarex.Engine.UI.Flash.Text;
  using UserInterface.Controls.CS;
  using UserInterface;
  using Game.Components.UI.Data;
  using SwfInterface;
  using SwfInterface.AssemblePopup;
  using static UserInterface.UIUtils;
  using Game;
  
  [AssociatedView(typeof(SwfAssemblePopupView))]
  public class AssemblePopupController : PopupController
  {
    /// <summary>
    /// Glow displays added to the view during setup; OnViewPopped removes each one from the view
    /// and then clears this list.
    /// </summary>
    private List<CSBdaeDisplay> VFXList;
    
    /// <summary>
    /// Raised on every button tap, alongside whichever assemble handler InitMF or InitSet
    /// subscribed to the same ButtonTap event.
    /// </summary>
    public event System.Action OnConfirm;
    
    public event System.Action OnDestroyed;
    
    /// <summary>
    /// Null until OnSetupView assigns mView.
    /// </summary>
    private ConfirmButton Button
    {
      get
      {
        return this.mView?.Btn;
      }
    }
    
    /// <summary>
    /// Returns the minifig id unless it is null or whitespace, and the set id otherwise; if both
    /// are primed, the minifig id wins.
    /// </summary>
    public string ItemId
    {
      get
      {
        return string.IsNullOrWhiteSpace(this.mMinifigId) ? this.mSetId : this.mMinifigId;
      }
    }
    
    /// <summary>
    /// Empty means nothing has been primed; only the Prime methods and the Init methods assign
    /// these fields.
    /// </summary>
    private string mMinifigId = string.Empty;
    
    private string mSetId = string.Empty;
    
    private SwfAssemblePopupView mView;
    
    protected override void OnSetupView(IUIView view)
    {
      this.mView = view as SwfAssemblePopupView;
      this.mView.Anchor(HorizontalAnchor.Center);
      this.mView.Anchor(VerticalAnchor.Center);
      this.mView.Pop += this.OnViewPopped;
      this.mView.OverlayCloseable = true;
      this.Button.ButtonTap += this.OnButtonTap;
      this.VFXList = new List<CSBdaeDisplay>();
      // This is an exact comparison with string.Empty, so a whitespace-only minifig id counts as
      // primed here but not in ItemId. If neither id is primed, no item content is filled in, but
      // the glow is still added.
      if (this.mMinifigId != string.Empty)
      {
        this.InitMF(this.mMinifigId);
      }
      else if (this.mSetId != string.Empty)
      {
        this.InitSet(this.mSetId);
      }

      TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.MinifigAssemblyPopup);
      const string PrefabPath = "Templates/VFX/ui/vfx_gatcha_gear_glow03_rare_bg.tx";
      var bde = new CSBdaeDisplay(PrefabPath);
      bde.X = mView.AssemblableItem.X + mView.AssemblableItem.Width / 2;
      bde.Y = mView.AssemblableItem.Y + mView.AssemblableItem.Height / 3 + 10; //there is a weird offset from the glow center and the actual model so i put a 10 pixel offset to compensate
      bde.UniformScale = 400;
      var csDisplay = bde;
      // Inserting at the item's own child index shifts the item up by one, so the glow is drawn
      // behind it.
      this.mView.AddChildAt(csDisplay, mView.GetChildIndex(mView.AssemblableItem));
      this.VFXList.Add(csDisplay);
            
    }
    
    /// <summary>
    /// Returns true only while the primed item is not owned yet: the minifig is missing from
    /// UnlockedMinifigs, or the set has no profile data. Returns false when nothing is primed.
    /// </summary>
    public override bool Validate()
    {
      PlayerProfile profile = PlayerProfile.Instance;
      if (this.mMinifigId != string.Empty)
      {
        return !profile.UnlockedMinifigs.ContainsKey(this.mMinifigId);
      }
      else if (this.mSetId != string.Empty)
      {
        return profile.LegoSetsProfileData.GetLegoSetData(this.mSetId) == null;
      }
      
      return false;
    }
    
    /// <summary>
    /// Takes effect only if called before OnSetupView runs.
    /// </summary>
    public void PrimeMFState(string storeId)
    {
      this.mMinifigId = storeId;
    }
    
    public void PrimeLegoSetState(string storeId)
    {
      this.mSetId = storeId;
    }
    
    private void InitMF(string storeId)
    {
      this.mView.Btn.TF.SetText("Assemble!");
      this.mMinifigId = storeId;
      MinifigItem mfItem = GameDatabase.Instance.TryGetMinifigItem(storeId);
      var minifigManager = MinifigManagerComponent.Instance;
      MinifigData unlockedData = minifigManager.GetUnlockedMinifigByStoreId(storeId);
      this.mView.AssemblableItem.Placeholder.SwapImage(mfItem.GetFullBustImagePath(), MovieClipScaleMode.ConstrainAll);
      this.mView.AssemblableItem.NameTF.SetText(mfItem.MinifigNameLoc);
      this.mView.AssemblableItem.NameTF.Align = TextFormatAlign.Center;
      int currentShards = (int)PlayerProfile.Instance.InventoryData.ItemCount(mMinifigId);
      int requiredShards = (int)minifigManager.GetShardRequirement(mMinifigId);
      SetShardProgress(currentShards, requiredShards);
      // Subscribed in addition to OnButtonTap, so a single tap triggers both handlers.
      this.mView.Btn.ButtonTap += this.OnAssembleMFClicked;
    }
    
    private void InitSet(string storeId)
    {
      this.mView.Btn.TF.SetText(Localization.ENTRY.BTN_BUILD);
      this.mSetId = storeId;
      SetItem setItem = GameDatabase.Instance.TryGetSetItem(storeId);
      LegoSetData unlockedData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);
      this.mView.AssemblableItem.Placeholder.SwapImage(setItem.GetFullIconImagePath(), MovieClipScaleMode.ConstrainAll);
      this.mView.AssemblableItem.NameTF.SetText(setItem.SetNameLoc);
      mView.AssemblableItem.NameTF.Align = TextFormatAlign.Center;
      int currentShards = (int)PlayerProfile.Instance.InventoryData.ItemCount(mSetId);
      // Every set reads its requirement from key 1 of the table. If that lookup fails,
      // requiredShards is left at 0, which hides the progress bar.
      GameDatabase.Instance.SetShardTable.TryGetValue(1, out long requiredShards);
      SetShardProgress(currentShards, (int)requiredShards);
      this.mView.Btn.ButtonTap += this.OnAssembleSetClicked;
    }
    
    private void OnAssembleMFClicked(object sender, EventArgs e)
    {
      // Unsubscribes before doing any work, so a repeated tap cannot start the navigation a second
      // time.
      this.mView.Btn.ButtonTap -= this.OnAssembleMFClicked;
      GameSoundManager.Instance.PlaySound("play_menu_select");
      
      //add collection
      if (!GameStateManager.Instance.HasState<GSMinifigCollection>()){
        GameStateManager.Instance.PushSuspendedState(new List<GameState>{new GSMinifigCollection()});
      }
      GameStateManager.Instance.GoToState(new GSMinifigDetails(mMinifigId, GetMinifigListData(), true));
      TrackingEventHelper.CreateAssemblePopupInteractionEvent(mMinifigId, TRACKING_POPUP_INTERACTION.TRACKING_POPUP_INTERACTION_CONFIRM);
      this.QueuePop();
    }
    
    private void OnAssembleSetClicked(object sender, EventArgs e)
    {
      this.mView.Btn.ButtonTap -= this.OnAssembleSetClicked;
      // Building a set is allowed only after the ArchwayBuilt event is complete. Otherwise the
      // popup closes and a locked-feature popup is shown; since the handler is already detached,
      // later taps do nothing.
      if (PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.ArchwayBuilt))
      {
        GameSoundManager.Instance.PlaySound("play_menu_select");

        // Both the state change and the pop wait for the fade callback, while tracking is sent
        // right away.
        FadeToBlackControllerComponent.Instance.FadeToBlack(() =>
        {
          GameStateManager.Instance.GoToState(new GSSetDetailsMode(this.mSetId, true));
          this.QueuePop();
        }, 500, 0f);
        TrackingEventHelper.CreateAssemblePopupInteractionEvent(mSetId, TRACKING_POPUP_INTERACTION.TRACKING_POPUP_INTERACTION_CONFIRM);
      }
      else
      {
        PopIfTopmost(true);
        LockedPopupController.SpawnGeneric(Localization.ENTRY.FEATURE_LOCKED, Localization.ENTRY.BUILD_EVENT);
      }
    }
    
    /// <summary>
    /// Collects every minifig whose HiddenTags list exists and lacks the non-playable tag. Null
    /// items and items with null tags are left out.
    /// </summary>
    private List<CollectionMinifigUIData> GetMinifigListData()
    {
      List<CollectionMinifigUIData> returnList = new List<CollectionMinifigUIData>();
      var gameDatabase = GameDatabase.Instance;
      var profile = PlayerProfile.Instance;
      gameDatabase.TryGetAllMinifigItems().ForEach((mf) => {
        if(mf?.HiddenTags != null && !mf.HiddenTags.Contains(MinifigTags.kNonPlayableTag)){
          var minifigUIData = new CollectionMinifigUIData(mf.StoreId);
          returnList.Add(minifigUIData);
        }
      });
      return returnList;
    }
    
    private void OnButtonTap(object sender, EventArgs e)
    {
      OnConfirm?.Invoke();
    }
    
    private void OnViewPopped(object sender, EventArgs e)
    {
      // The null check skips any empty entries in the list.
      foreach (var vfx in VFXList)
      {
        if (vfx != null) {
          mView.RemoveChild(vfx);
        }
      }
      VFXList.Clear();
      // Detaches itself so that a second Pop event cannot raise OnDestroyed again.
      this.mView.Pop -= this.OnViewPopped;
      OnDestroyed?.Invoke();
    }
    
    private void SetShardProgress(int currentShards, int requiredShards)
    {
      MinifigUIUtils.SetShardProgress(currentShards, requiredShards, 
        this.mView.AssemblableItem.XpBar, this.mView.AssemblableItem.ShardsTF,
        this.mView.AssemblableItem.XpBar.Ready, this.mView.AssemblableItem.XpBar.fillbar);
      // Shows the bar and shard text only when the requirement is positive; for example, required
      // 0 hides both.
      mView.AssemblableItem.XpBar.Visible = mView.AssemblableItem.ShardsTF.Visible = requiredShards > 0;
    }
  }
}
