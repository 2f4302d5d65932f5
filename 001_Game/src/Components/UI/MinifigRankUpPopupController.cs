/*
 * Drives a popup that plays either a rank-up or a first-assembly sequence for one minifig,
 * comparing its old and new growth data. SetRoom must run before the view is set up; OnSetupView
 * then covers the screen with a near-invisible touch layer and calls SetData, which fills the stat
 * rows and starts the minifig's 3D clip. When that clip ends, OnMinifigAnimDone moves on to star
 * pop-in and star drop-in, chained through the shared m_animTimer, then to a star shine on rank-up
 * or an ability cycle on assembly. Tags appear one by one from a queue, and any touch or the back
 * key ends the popup through OnComplete.
 */
using SwfInterface; using SwfInterface.MinifigRankUp; using System;
using Timer=UserInterface.TimerWrapper;using TimerEventArgs=UserInterface.TimerEventArgs;using TagTypes=UserInterface.TagUtils.TagData.TagTypes;using TagData=UserInterface.TagUtils.TagData;using TagUtils=UserInterface.TagUtils;using Sprite=Ixtarex.Engine.UI.Flash.Display.Sprite;using GameObject=Ixtarex.Engine.GameObject;using Timer2=Ixtarex.Engine.UI.Flash.Display.Timer;using MovieClip=Ixtarex.Engine.UI.Flash.Display.MovieClip;using TouchEventArgs=Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;
using GameApplication=Ixtarex.Engine.GameApplication;
using Localization=Game.Localization;using TweenDelegate=UserInterface.TweenDelegate;using ITween=UserInterface.ITween;using TweenLite=UserInterface.TweenLite;using TweenLiteArgs=UserInterface.TweenLiteArgs;using TweenMax=UserInterface.TweenMax;using TemplateUtils=Common.TemplateUtils;using GameMath=Ixtarex.Engine.GameMath;using Common;using System.Collections.Generic;using Ixtarex.Engine;using UserInterface;using System.Linq;
namespace Game.Components.UI {
[AssociatedView(typeof(SwfMinifigRankUpPopupView))]public class MinifigRankUpPopupController:PopupController {SwfMinifigRankUpPopupView m_PopupView;
  /// <summary>
  /// FIFO of deferred display steps: one per tag from PopulateTags, then the flavour-text fade from
  /// AnimateNewStarDropIn; SpawnNextTag runs them one at a time.
  /// </summary>
  readonly Queue<Action>m_TagAnimationActions=new Queue<Action>();
  /// <summary>
  /// Running stat tick-up timers; each removes itself in OnTickUpStat once its value reaches the
  /// new stat.
  /// </summary>
  readonly List<TimerWrapper>m_TickUpStatsTimers=new List<TimerWrapper>();
  /// <summary>
  /// Filled only on the assembly path, with the abilities whose RequiredGearLevel is 0.
  /// </summary>
  List<MinifigAbilityItem>m_Abilities=new List<MinifigAbilityItem>();
  int m_AbilityIndex=0;
  /// <summary>
  /// Order matches rows Stat1 to Stat3; a stat index equal to this length (3) stands for the power
  /// level shown in row Stat4.
  /// </summary>
  readonly MinifigAttributeId[]m_AffectedAttributeIds=new[]{MinifigAttributeId.MaxHP,MinifigAttributeId.Attack,MinifigAttributeId.Defence};
  /// <summary>
  /// Records the current phase; the interrupt methods set it to Complete.
  /// </summary>
  AnimationPhase m_CurrentAnimationState=AnimationPhase.Minifig;
  readonly string m_StoreId;
  MinifigGrowth m_minifigStatsNew;
  MinifigGrowth m_minifigStatsOld;
  /// <summary>
  /// Single timer shared by the phases; each phase stops or replaces the previous one before
  /// starting its own.
  /// </summary>
  Timer2 m_animTimer;
  /// <summary>
  /// Tween durations, delays and timer intervals below share one time unit, since the same
  /// constants feed both tweens and timers.
  /// </summary>
  bool m_isRankingUp;const int kStarsPopInAnimLength=200;const int kStarsNewAnimLength=400;const int kTextCombineAnimTime=200;const int kTextPopAnimTime=300;const int kStatTickInterval=10;const int kAbilityCycleTime=600;const int kStarDropDelay=500;const int kStatTickTime=300;public const string kAbilityFrameSlide="Slide";public const string kAbilityFrameSlideEnd="Slide_End";public const string kAbilityFrameSwap="Swap";public const string kAbilityFrameSwapEnd="Swap_End";
  /// <summary>
  /// The first child of the room's MinifigNode is the visible minifig; the second child is the
  /// details object that carries the embedded animator.
  /// </summary>
  GameObject Minifig{get{GameObject obj=m_DetailsRoomContents?.GetChildByName("MinifigNode");return obj!=null?obj.Children.ElementAt(0):null;}}
  /// <summary>
  /// Null when the node is missing or has no children.
  /// </summary>
  GameObject MinifigDetails{get{GameObject obj=m_DetailsRoomContents?.GetChildByName("MinifigNode");return obj?.ChildrenCount>0?obj.Children.ElementAt(1):null;}}
  GameObject m_Vfx;
  CameraDirectorComponent CameraDirector=>CameraDirectorComponent.Instance;
  Ixtarex.Engine.World World=>GameApplication.Instance.World;
  string m_DetailsRoomTemplate;
public event Action OnRankUpComplete;
  GameObject m_DetailsRoomContents;
  Sprite m_TouchLayer;
  /// <summary>
  /// Only stores the inputs; SetRoom must still be called before the view is set up.
  /// </summary>
  public MinifigRankUpPopupController(string storeId,MinifigGrowth minifigNew,MinifigGrowth minifigOld){m_StoreId=storeId;m_minifigStatsNew=minifigNew;m_minifigStatsOld=minifigOld;m_Vfx=null;}
  /// <summary>
  /// Fetches the room by template name and locks it; OnComplete unlocks and destroys the same room.
  /// </summary>
  public void SetRoom(string room){m_DetailsRoomTemplate=room;m_DetailsRoomContents=MultiPurposeRoomController.Instance.GetRoom(m_DetailsRoomTemplate);LogUtils.Assert(m_DetailsRoomContents!=null,room+" not found.");MultiPurposeRoomController.Instance.Lock(m_DetailsRoomTemplate);}
  protected override void OnSetupView(IUIView view) {
    FreemiumBarController.Instance.Hide();
    m_PopupView=view as SwfMinifigRankUpPopupView;
              // Uses the yellow background's size as the anchor bounds and turns off edge
              // anchoring, so the popup is laid out by its own bounds.
              m_PopupView.AnchorBounds=new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0,0,m_PopupView.YellowBG.Width,m_PopupView.YellowBG.Height);
              m_PopupView.HAnchor=Ixtarex.Engine.UI.Layout.HorizontalAnchor.NONE;
              m_PopupView.VAnchor=Ixtarex.Engine.UI.Layout.VerticalAnchor.NONE;
              m_PopupView.UpdateLayout();
    m_PopupView.Stats.Stat4.StatNameTF.Text=World.GetLocalization().FormatString(Localization.ENTRY.STAT_POWER);
    m_PopupView.Stats.GreyBack.Inner.SwapImage("Menus/images/common/ui_backer_semitrans_rounded.png",UIUtils.MovieClipScaleMode.ConstrainAll);
              // When the view pops, OnViewDestroyed removes the touch layer.
              m_PopupView.Pop+=OnViewDestroyed;
    LogUtils.Assert(m_DetailsRoomContents!=null,"Please call SetRoom first.");
    // Without a room the popup still shows, but SetData is skipped, so no animation or touch
    // handling starts.
    if(m_DetailsRoomContents!=null){
    m_TouchLayer=new Sprite();
    m_TouchLayer.Graphics.BeginFill(Ixtarex.Engine.Color32.Black);
    m_TouchLayer.Graphics.DrawRect(UIRootNode.Instance.ScaledBounds);
    m_TouchLayer.Graphics.EndFill();
    // A near-zero rather than zero alpha keeps the black rectangle effectively invisible while it
    // remains a filled shape over the whole scaled UI bounds.
    m_TouchLayer.Alpha=0.0001f;
    // A touch anywhere on screen skips straight to completion.
    m_TouchLayer.TouchBegin+=OnTouchBegin;
    UIRootNode.Instance.AddToLayer(UILayer.Popup,m_TouchLayer);
    SetData();
              }
    GameSoundManager.Instance.PlaySound("play_menu_minifigs_rank_up");
  }
  public void OnBackKeyPressed() {
    // The back key behaves exactly like a touch; the event arguments are never read.
    OnTouchBegin(null,null);
  }
  void OnTouchBegin(object sender, TouchEventArgs touchEvent) {
    // Kills tweens before tearing down, so their completion callbacks, such as SpawnNextTag, do
    // not run afterwards.
    TweenMax.KillAll();
    UIRootNode.Instance.RemoveFromLayer(UILayer.Popup,m_TouchLayer);
    OnContinuePress();
  }
  void SetData() {
      // Without new growth data nothing is filled in or animated.
      if (m_minifigStatsNew == null) {
          return;
      }
      var MinifigItem = GameDatabase.Instance?.TryGetMinifigItem(m_StoreId);
      m_PopupView.Stats.MinifigNameTF.Text = MinifigItem.MinifigNameLoc;
    // An old rank of 0 means the minifig is being assembled for the first time rather than ranked
    // up.
    m_isRankingUp = m_minifigStatsOld.Rank > 0;
    IMinifigAttributesCalculator MinifigAttributesCalculator=GameDatabase.Instance.GetMinifigAttributesCalculator(m_StoreId);
    MinifigAttributes attNew = MinifigAttributesCalculator.GetAttributes(m_minifigStatsNew);
    // On assembly the old values equal the new ones, so every row below shows no increase.
    MinifigAttributes attOld = m_isRankingUp ? MinifigAttributesCalculator.GetAttributes(m_minifigStatsOld) : attNew;
      var affectedAttributeIds = new[]
      {
          MinifigAttributeId.MaxHP,
          MinifigAttributeId.Attack,
          MinifigAttributeId.Defence
      };
      var iter = 0;
      foreach (var attributeId in affectedAttributeIds)
      {
          // Rows are looked up by name as Stat1, Stat2 and Stat3, following the attribute order.
          var statItem = m_PopupView.Stats.GetChildByName<StatItemMovieClip>(string.Format("Stat{0}", iter + 1));
          if (statItem != null)
          {
              string oldString, newString;
              // Changed values keep the arrow; unchanged ones hide it and show the increase text
              // in white.
              if (!attOld[attributeId].Equals(attNew[attributeId]))
              {
                  oldString = (attOld[attributeId]).ToString();
                  newString = (attNew[attributeId]).ToString();
              }
              else
              {
                  oldString = newString = (attOld[attributeId]).ToString();
                  statItem.Arrow.Visible = false;
                  statItem.StatIncreaseTF.TextColor = 0xFFFFFF;
              }
              statItem.StatNameTF.SetText(attributeId.LocName());
              statItem.StatValueTF.IsLocalized = false;
              statItem.StatValueTF.SetText(oldString);
              statItem.StatIncreaseTF.IsLocalized = false;
              statItem.StatIncreaseTF.SetText(newString);
              iter++;
          }
      }
      // Row Stat4 shows the power level, using the same old-versus-new rule as the attribute rows.
      var iPowerNew = MinifigAttributesCalculator.GetPowerLevel(m_minifigStatsNew);
      var iPowerOld = m_isRankingUp ? MinifigAttributesCalculator.GetPowerLevel(m_minifigStatsOld) : iPowerNew;
      m_PopupView.Stats.Stat4.StatValueTF.IsLocalized = false;
      m_PopupView.Stats.Stat4.StatValueTF.SetText(iPowerOld);
      m_PopupView.Stats.Stat4.StatIncreaseTF.IsLocalized = false;
      m_PopupView.Stats.Stat4.StatIncreaseTF.SetText(string.Format("{0}", iPowerNew));
      if(iPowerNew==iPowerOld) { m_PopupView.Stats.Stat4.StatIncreaseTF.TextColor=0xFFFFFF; m_PopupView.Stats.Stat4.Arrow.Visible=false;}
    var minifigDetails = MinifigDetails?.GetComponent<EmbeddedAnimatorComponent>();
    var visualMinifig = Minifig?.GetComponent<RuntimeAnimationBinderComponent>();
      // Aligns the details object with the visible minifig so both animations play at the same
      // spot.
      if (Minifig != null && MinifigDetails != null)
      {
          MinifigDetails.LocalPosition = Minifig.LocalPosition;
      }
    // On rank-up the stars animate in at once while the rank_up clip plays; the star drop waits
    // for the clip's end.
    if(m_isRankingUp){
      m_PopupView.GearUpTF.SetText("RANK UP!");
      if(minifigDetails!=null) {
              // The VFX is spawned under the minifig and destroyed in OnComplete.
              m_Vfx = TemplateUtils.CreateObject(Minifig, "Templates/VFX/minifigs/vfx_minifig_rank_up_scene.tx");
        minifigDetails.CurrentClipName = "rank_up";
        minifigDetails.Loop=false;
      }
      if(visualMinifig!=null){
        visualMinifig.CurrentClipName="rank_up";
        visualMinifig.Loop=false;
      }
      AnimateRankStarsIn();
    }
    else{
      var MinifigInfo = GameDatabase.Instance?.TryGetMinifigItem(m_StoreId);
      m_Abilities = GameDatabase.Instance?.TryGetMinifigItem(m_StoreId)?.Abilities.Values.Where(a => a.RequiredGearLevel == 0).ToList();
      // Assembly keeps the stats and stars hidden until the assembly clip ends and
      // AnimateRankStarsIn reveals them.
      m_PopupView.Stats.Visible = false;
      m_PopupView.StarStrip.Visible = false;
      m_PopupView.Stats.Stat1.Visible = false;
      m_PopupView.Stats.Stat2.Visible = false;
      m_PopupView.Stats.Stat3.Visible = false;
      m_PopupView.Stats.Stat4.Visible = false;
      m_PopupView.Stats.GreyBack.Visible = false;
      // Tags are only laid out and queued here; they appear once the last new star finishes its
      // drop.
      PopulateTags(MinifigInfo.Tags);
      m_PopupView.Stats.FlavourTF.SetText(MinifigInfo.LocDescription);
      // The flavour text starts transparent and is faded in by the last queued action.
      m_PopupView.Stats.FlavourTF.Alpha = 0;
      Minifig.RenderLayers = "";
      if (minifigDetails != null)
      {
          m_Vfx = TemplateUtils.CreateObject(Minifig, "Templates/VFX/minifigs/vfx_minifig_assembly_scene.tx");
          minifigDetails.CurrentClipName = "assembly";
          minifigDetails.Loop = false;
      }
      if (visualMinifig != null)
      {
          visualMinifig.CurrentClipName = "assembly";
          visualMinifig.Loop = false;
      }
    }
    // The rest of the sequence is driven by this animator's clip-end event.
    if(minifigDetails!=null) minifigDetails.EventHandlers+=OnMinifigAnimDone;
  }
  void AnimateRankStarsIn() {
    int delay = 100;
    m_CurrentAnimationState=AnimationPhase.Minifig;
    if( !m_isRankingUp ){
      m_PopupView.Stats.Visible = true;
      m_PopupView.StarStrip.Visible = true;
    }
    for(int i = 0; i<m_PopupView.StarStrip.NumChildren ;++i) {
      string starName = string.Format("Star{0}", i+1);
      StarContainerMovieClip starBase = m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(starName);
      if (starBase != null){
        // The delay grows cumulatively: with five stars it is 100, 110, 130, 160 and 200.
        delay += i*kStatTickInterval;
              // Only stars within the old rank start filled; the new ones are filled later by
              // AnimateNewStarDropIn.
              starBase.Fill.Visible=m_minifigStatsOld.Rank>i;
              starBase.Fill.StarType.GotoAndStop(starName);
              if(m_minifigStatsNew.Rank>m_minifigStatsOld.Rank){
                starBase.Alpha=0;
                TweenLite.To(starBase, kStarsPopInAnimLength,new TweenLiteArgs{Alpha=1,Delay=delay});
                // Scales to 1.1 over half the pop length, then AnimateStarScaleBack returns it to
                // 1 over the other half, with the star index passed through OnCompleteParam.
                TweenLite.To(starBase, kStarsPopInAnimLength/2,new TweenLiteArgs{ScaleX=1.1f,ScaleY=1.1f,Delay=delay, OnComplete=AnimateStarScaleBack,OnCompleteParam=i});
                GameSoundManager.Instance.PlaySound("play_menu_minifigs_assemble_star_appear");
              }
      }
    }
      if(!m_isRankingUp){
        // Runs on assembly only, since rank-up starts the drop from the clip end instead. With
        // five stars the wait is 500 + 200 + 200 = 900 before the drop.
        m_animTimer=new Timer2(kStarDropDelay+kStarsPopInAnimLength+delay);
        m_animTimer.Tick += AnimateNewStarDropIn;
        m_animTimer.Start();
      }
  }
    void AnimateStarScaleBack(ITween tweenData, object index)
    {
        StarContainerMovieClip starBase =
            m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(string.Format("Star{0}", (int)index + 1));
        TweenLite.To(starBase, kStarsPopInAnimLength / 2, new TweenLiteArgs
        {
            ScaleX = 1,
            ScaleY = 1
        });
    }
  void AnimateNewStarDropIn(object sender=null,EventArgs e=null) {
    int animationLength=kStarsNewAnimLength;
    int delay = 100;
    m_CurrentAnimationState=AnimationPhase.StarDrop;
        // Only stars between the old and new rank drop in. For example, old rank 2 and new rank 3
        // handle Star3 alone, with delay 100 + 20 = 120 and animationLength 400 + 120 = 520.
        for (int i = m_minifigStatsOld.Rank; i < m_minifigStatsNew.Rank; ++i)
        {
            string starName = string.Format("Star{0}", i + 1);
            StarContainerMovieClip starBase =
                m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(starName);
            if (starBase != null)
            {
                delay += i*kStatTickInterval;
                animationLength = kStarsNewAnimLength + delay;
                starBase.Fill.Visible=true;
                starBase.Fill.StarType.GotoAndStop(starName);
                if(m_minifigStatsNew.Rank>m_minifigStatsOld.Rank){
                  // Each new fill starts five times larger, rotated 90 and transparent, then spins
                  // down to normal size and rotation.
                  starBase.Fill.ScaleX=starBase.Fill.ScaleY=5;
                  starBase.Fill.RotationZ=90;
                  starBase.Fill.Alpha=0;
                  // The fade uses the accumulated delay as its duration, so it finishes just as
                  // the spin begins.
                  TweenLite.To(starBase.Fill, delay, new TweenLiteArgs
                  {
                      Alpha = 1
                  });
                  TweenLite spinIn = TweenLite.To(starBase.Fill, kStarsNewAnimLength, new TweenLiteArgs
                  {
                      ScaleX = 1,
                      ScaleY = 1,
                      RotationZ = 0,
                      Delay = delay
                  });
          // The last new star's spin starts the tag queue; the flavour fade is enqueued after any
          // tags, so it plays last.
          if(i==m_minifigStatsNew.Rank-1) {
            m_TagAnimationActions.Enqueue(()=>TweenLite.To(m_PopupView.Stats.FlavourTF,kStarDropDelay,new TweenLiteArgs{Alpha=1}));
            spinIn.OnComplete+=(t,obj)=>SpawnNextTag();
          }
                }
            }
        }
      // Stops the previous timer before replacing it; on assembly, that is the timer whose tick
      // called this method.
      m_animTimer?.Stop();
      // Fires half a drop length after the last drop ends: 520 + 200 = 720 in the example above.
      m_animTimer=new Timer2(animationLength+kStarsNewAnimLength/2);
      m_animTimer.Tick+=AnimateFilledStarsShine;
      m_animTimer.Start();
  }
  void AnimateFilledStarsShine(object sender, EventArgs e) {
    m_animTimer.Stop();
          // Rank-up ends with every filled star replaying its fill timeline once; assembly moves
          // on to the ability cycle instead.
          if (m_isRankingUp) {
        for (int i = 0; i < m_minifigStatsNew.Rank; ++i)
        {
            string starName = string.Format("Star{0}", i + 1);
            StarContainerMovieClip starBase =
                m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(starName);
            if (starBase != null)
            {
                starBase.Fill.LoopTimeline = false;
                starBase.Fill.GotoAndPlay(0);
                starBase.Fill.StarType.GotoAndStop(starName);
            }
        }
    }
    else{
      AnimateAbilities();
    }
  }
    /// <summary>
    /// Hides the tween's target field, starts the tick-up for the given row, and pulses that row's
    /// name and value fields.
    /// </summary>
    void AnimateTextPop(ITween tweenData, object index)
    {
        int iter = (int)index;
        var tf = (SwfTextfield)tweenData.Target;
     	var statNameTF = tf.Parent.GetChildByName<SwfTextfield>("StatNameTF");
		var statValueTF =  tf.Parent.GetChildByName<SwfTextfield>("StatValueTF");
    tf.Visible=false;
    StartTickUpStat(iter);
    Vector2 tfOldPos=new Vector2(statNameTF.X, statNameTF.Y);
    Vector2 tfOldIncPos=new Vector2(statValueTF.X, statValueTF.Y);
    // Scaling to 1.5 grows each field by half its size, so shifting it up-left by a quarter keeps
    // the enlarged text centred when it scales from its top-left corner.
    Vector2 movedTFStatNamePos=new Vector2(statNameTF.X-statNameTF.Width/4f, statNameTF.Y-statNameTF.Height/4f);
    Vector2 movedTFStatValuePos=new Vector2(statValueTF.X-statValueTF.Width/4f, statValueTF.Y-statValueTF.Height/4f);
    	// Shared completion handler that returns a field to the position passed as
    	// OnCompleteParam, at normal scale, over 150.
    	TweenDelegate resizeTextBackToNormal = (TweenData, pos)=>
		{
			Vector2 pos2D = (Vector2)pos;
			TweenLite.To(TweenData.Target, 150, new TweenLiteArgs
			{
				X = pos2D.X,
				Y = pos2D.Y,
				ScaleX = 1,
				ScaleY = 1
			});
		};

		TweenLite.To(statNameTF, 150, new TweenLiteArgs
		{
			X = movedTFStatNamePos.X,
			Y = movedTFStatNamePos.Y,
			ScaleX = 1.5f,
			ScaleY = 1.5f,
			OnComplete = resizeTextBackToNormal,
			OnCompleteParam = tfOldPos
		});
		TweenLite.To(statValueTF, 150, new TweenLiteArgs
		{
			X = movedTFStatValuePos.X,
			Y = movedTFStatValuePos.Y,
			ScaleX = 1.5f,
			ScaleY = 1.5f,
			OnComplete = resizeTextBackToNormal,
			OnCompleteParam = tfOldIncPos
		});
    }

  /// <summary>
  /// Reads the old and new values for one row, either an attribute (index 0 to 2) or the power
  /// level (index 3 and up), and starts a timer that carries them in StatTickData.
  /// </summary>
  void StartTickUpStat(int attributeIndex) {
    IMinifigAttributesCalculator MinifigAttributesCalculator=GameDatabase.Instance.GetMinifigAttributesCalculator(m_StoreId);
    int iAttributeOld=0;
    int iAttributeNew=0;
    if (attributeIndex < m_AffectedAttributeIds.Length)
    {
      MinifigAttributes attributesOld = MinifigAttributesCalculator.GetAttributes(m_minifigStatsOld);
      MinifigAttributes attributesNew = MinifigAttributesCalculator.GetAttributes(m_minifigStatsNew);
      var attributeId = m_AffectedAttributeIds[attributeIndex];
      iAttributeOld = (int)attributesOld[attributeId];
      iAttributeNew = (int)attributesNew[attributeId];
    }
    else
    {
            iAttributeOld = MinifigAttributesCalculator.GetPowerLevel(m_minifigStatsOld);
            iAttributeNew = MinifigAttributesCalculator.GetPowerLevel(m_minifigStatsNew);
    }
      var percentInc = 0.05f;
      var statTickData = new StatTickData
      {
          StatIndex = attributeIndex,
          OldStatValue = iAttributeOld,
          CurrentStatValue = iAttributeOld,
          NewStatValue = iAttributeNew,
          Percent = 0,
          PercentIncrement = percentInc
      };
      // Each tick adds 5% progress at an interval of CeilInt(300 * 0.05) = 15, so about 20 ticks
      // span kStatTickTime.
      var statTickTimer = new Timer(GameMath.CeilInt(kStatTickTime*percentInc),statTickData);
    statTickTimer.Tick+=OnTickUpStat;
    statTickTimer.Start();
    m_TickUpStatsTimers.Add(statTickTimer);
  }
    void OnTickUpStat(Timer timer, TimerEventArgs timerData)
    {
        var statTickData = (StatTickData)timerData.TimerData;
        // Rounds the interpolated value up: old 100 and new 120 at 50% give 110.
        statTickData.CurrentStatValue = GameMath.CeilInt(GameMath.Lerp(statTickData.OldStatValue, statTickData.NewStatValue, statTickData.Percent));
        if (statTickData.StatIndex < m_AffectedAttributeIds.Length)
        {
            SwfMovieClip statTF =m_PopupView.Stats.GetChildByName<StatItemMovieClip>(string.Format("Stat{0}", statTickData.StatIndex + 1));
        }

        // Once progress reaches 1, the value snaps to the new stat and the timer stops and leaves
        // the list; otherwise progress advances and the updated data is handed back to the timer.
        if (statTickData.Percent >= 1)
        {
            statTickData.CurrentStatValue = statTickData.NewStatValue;
            timer.Stop();
            m_TickUpStatsTimers.Remove(timer);
        }
        else
        {
            statTickData.Percent += statTickData.PercentIncrement;
            timer.SetEventArgs(statTickData);
        }
    }
  //---| Tags |-----------------------------------------------------------------
  void ClearGraphicalTags() {
  }

  /// <summary>
  /// Lays out tags row by row, grouped in TagTypes enum order, but only queues their display.
  /// </summary>
  public void PopulateTags(string[] tags)
  {
		ClearGraphicalTags();

		// Rows start at y 80, with x measured from the left of TagsTF.
		float currentY = 80f;

		float xPosLimit = m_PopupView.Stats.TagsTF.Width;
    float currentXPos=0.0f;
    var enumValues=System.Enum.GetValues(typeof(TagTypes)).Cast<TagTypes>();
		foreach (var tagType in enumValues)
		{
			IEnumerable<TagData> tagIter = TagUtils.GetTagWithType(tags, tagType);
			foreach (var tagData in tagIter)
			{
				if (tagData != null)
				{
					TagClip tag = TagUtils.CreateTag(tagData);
					// Wraps when the next tag would cross TagsTF's width. With a width of 200 and
					// tags 90 wide, the tags land at x 0 and 95, and the third wraps to a new row.
					if (currentXPos + tag.Width > xPosLimit)
					{
            currentXPos = 0.0f;
            currentY += tag.Height;
					}
          TagAnimationContainer cont=new TagAnimationContainer();
          cont.X=m_PopupView.Stats.TagsTF.X+currentXPos;
          cont.Y=currentY;
          // Centres the tag horizontally on its container and nudges it up by 11.5.
          tag.X=        -tag.Width/2;
          tag.Y=-11.5f;
          // Leaves a gap of 5 between neighbouring tags.
          currentXPos+=tag.Width+5;

          // Deferred so tags appear one by one; the null check skips the display if the view is
          // gone.
          m_TagAnimationActions.Enqueue(()=>{
            if (m_PopupView!=null) {
          m_PopupView.Stats.AddChild(cont);
							cont.TagContainer.AddChild(tag);
							cont.Play();
							// At frame kStatTickInterval (10) of its container animation, each tag
							// stops and spawns the next one, which chains the queue.
							cont.AddFrameScript(kStatTickInterval, SpawnNextTag_FrameScript);
					}
					});
				}
			}
		}
	}


  void SpawnNextTag_FrameScript(MovieClip clip){
    clip.Stop();
    SpawnNextTag();
  }
  /// <summary>
  /// Runs the oldest queued action; an empty queue ends the chain quietly.
  /// </summary>
  void SpawnNextTag() {
    if(m_TagAnimationActions.Count>0) {
      Action spawnTagAction = m_TagAnimationActions.Dequeue();
      spawnTagAction();
    }
  }

  void AnimateAbilities() {
    m_CurrentAnimationState=AnimationPhase.Abilities;
        // With no qualifying abilities, the ability panel is left untouched.
        if (m_Abilities == null || m_Abilities.Count==0)
        {
            return;
        }
        m_PopupView.Ability.UnlockedTF.Text = Localization.ENTRY.TITLE_UNLOCKED;
    m_AbilityIndex=0;
    SetNextAbility();
    // The end of the first slide and the end of each later swap both call AnimateCycleAbilities,
    // which forms the cycle.
    m_PopupView.Ability.AddFrameScript(kAbilityFrameSlideEnd, AnimateCycleAbilities);
    m_PopupView.Ability.AddFrameScript(kAbilityFrameSwapEnd, AnimateCycleAbilities);
    m_PopupView.Ability.GotoAndPlay(kAbilityFrameSlide);
    GameSoundManager.Instance.PlaySound("play_menu_minifigs_assemble_skill_unlocked");
  }
  /// <summary>
  /// Holds the current ability for kAbilityCycleTime, then swaps to the next; after the last one
  /// the clip stays stopped on it.
  /// </summary>
  void AnimateCycleAbilities(MovieClip abilityMC) {
    abilityMC.Stop();
    ++m_AbilityIndex;
        if (!(m_Abilities.Count>m_AbilityIndex))
        {
            return;
        }
        m_animTimer = new Timer2(kAbilityCycleTime);
        m_animTimer.Tick+=(x,y)=>{
      m_animTimer.Stop();
      SetNextAbility();
          m_PopupView.Ability.GotoAndPlay(kAbilityFrameSwap);
    };
    m_animTimer.Start();
  }
  void SetNextAbility() {
    // The icon path is built from the ability's StoreImage plus the _ready suffix.
    m_PopupView.Ability.Icon.SwapImage("Menus/images/abilities/"+m_Abilities[m_AbilityIndex].StoreImage+"_ready.png",UIUtils.MovieClipScaleMode.ConstrainAll);
    m_PopupView.Ability.AbilityTF.Text=m_Abilities[m_AbilityIndex].NameLoc;
  }
  //---------- Animation Interruptions ---------------
  void InterruptMinifigAnim() {
    // Skips the minifig clip by jumping its animator to the clip's end, stops any pending timer,
    // restores the star bases and starts the drop directly.
    var minifigDetails = MinifigDetails?.GetComponent<EmbeddedAnimatorComponent>();
    if(minifigDetails!=null) minifigDetails.Time=minifigDetails.CurrentClipLength;
    m_animTimer?.Stop();
    ShowAllStarBases();
    AnimateNewStarDropIn();
  }
  /// <summary>
  /// Returns every star base to full opacity and normal scale, undoing pop-in tweens that were cut
  /// short.
  /// </summary>
  void ShowAllStarBases() {
      for (int i = 0; i < m_PopupView.StarStrip.NumChildren; ++i)
      {
          string starName = string.Format("Star{0}", i + 1);
          StarContainerMovieClip starBase =
              m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(starName);
          if (starBase != null)
          {
              starBase.Fill.StarType.GotoAndStop(starName);
              starBase.ScaleX=starBase.Fill.ScaleY=1;
              starBase.Alpha=1;
          }
      }
  }
  /// <summary>
  /// Puts each new star's fill straight into its final drop state; a zero-length tween sets the end
  /// values at once.
  /// </summary>
  void InterruptStarDropAnim() {
    for(int i=m_minifigStatsOld.Rank;i<m_minifigStatsNew.Rank ;++i) {
      string starName=string.Format("Star{0}",i+1);
      StarContainerMovieClip starBase = m_PopupView.StarStrip.GetChildByName<StarContainerMovieClip>(starName);
        if (starBase != null)
        {
            starBase.ScaleX = starBase.Fill.ScaleY = 1;
            starBase.Alpha = 1;
            starBase.Fill.StarType.GotoAndStop(starName);
            starBase.Fill.Visible = true;
            TweenLite.To(starBase.Fill, 0, new TweenLiteArgs
            {
                Alpha = 1,
                RotationZ = 0,
                ScaleX = 1,
                ScaleY = 1,
                Brightness = 0
            });
        }
    }
    InterruptStatsUpAnim();
  }
    
  void InterruptStatsUpAnim() {
    m_CurrentAnimationState=AnimationPhase.Complete;
  }
  /// <summary>
  /// On assembly, jumps to the last ability and the slide's end frame, so the panel shows a
  /// finished state.
  /// </summary>
  void InterruptAbilitiesAnim() {
    m_CurrentAnimationState=AnimationPhase.Complete;
        m_animTimer.Stop();
        if (m_isRankingUp)
        {
            return;
        }
        m_AbilityIndex=m_Abilities.Count-1;
    m_PopupView.Ability.UnlockedTF.Text = Localization.ENTRY.TITLE_UNLOCKED;
    SetNextAbility();
    m_PopupView.Ability.GotoAndStop(kAbilityFrameSlideEnd);
  }
  void OnMinifigAnimDone(object sender,AnimatorEventArgs e) {
    // Reacts only to clipEnd and unsubscribes at once, so the looping idle clip that follows does
    // not rerun the chain.
    if(e.Name=="clipEnd") {
      var minifigDetails=MinifigDetails.GetComponent<EmbeddedAnimatorComponent>();
      var visualMinifig=Minifig.GetComponent<RuntimeAnimationBinderComponent>();
      minifigDetails.EventHandlers-=OnMinifigAnimDone;
      // The clip name tells the paths apart: rank_up goes on to the star drop, anything else
      // (assembly) to the star pop-in.
      if(minifigDetails.CurrentClipName=="rank_up"){
        minifigDetails.CurrentClipName="rank_up_idle";
        minifigDetails.Loop=true;
        if(visualMinifig!=null) visualMinifig.CurrentClipName="rank_up_idle";
        if(visualMinifig!=null) visualMinifig.Loop=true;
        AnimateNewStarDropIn();
      }
      else {
        minifigDetails.CurrentClipName="assembly_idle";
        minifigDetails.Loop=true;
        if(visualMinifig!=null) visualMinifig.CurrentClipName="assembly_idle";
        if(visualMinifig!=null) visualMinifig.Loop=true;
        AnimateRankStarsIn();
                }
            }
    }
  /// <summary>
  /// Tears down in order: the VFX, the touch layer, the input callback, then the room, which is
  /// unlocked to undo SetRoom's lock before it is destroyed. Only after that are listeners notified
  /// and the popup popped.
  /// </summary>
  void OnComplete() {
    m_Vfx?.Destroy();
    UIRootNode.Instance.RemoveFromLayer(UILayer.Popup,m_TouchLayer);
    InputManagerComponent.Instance.TouchEventCallback-=OnContinuePress;
        MultiPurposeRoomController.Instance.Unlock(m_DetailsRoomTemplate);
        MultiPurposeRoomController.Instance.DestroyRoom(m_DetailsRoomTemplate);
        // Cleared so that the Minifig and MinifigDetails properties return null once the room is
        // gone.
        m_DetailsRoomContents = null; 
    OnRankUpComplete?.Invoke();
    PopIfTopmost(true);
  }
  /// <summary>
  /// Public entry point for an external continue action; the touch argument is ignored.
  /// </summary>
  public void OnContinuePress(TouchEventArgs obj=null) {
    OnComplete();
  }
  /// <summary>
  /// Removes the touch layer when the view pops by another route, and detaches this handler.
  /// </summary>
  void OnViewDestroyed(object sender,EventArgs args) {
    UIRootNode.Instance.RemoveFromLayer(UILayer.Popup,m_TouchLayer);
    m_PopupView.Pop-=OnViewDestroyed;
  }
  /// <summary>
  /// Phases of the sequence; the interrupt methods set Complete.
  /// </summary>
  enum AnimationPhase {Minifig,StarDrop,StatsUp,Abilities,Complete}
}
}
