/*
 * Shows a sequence of rewards one at a time in a single reused reward clip. AddRewards fills a
 * master list, and OnSetupView creates the clip at the view's centre, builds the timer, copies the
 * list into a queue and calls Next. Each Next stops the timer and drops the tap listener, then
 * either shrinks the visible reward away and grows the next one in, or, once the queue is empty,
 * animates out, releases the clip, pops the popup and raises OnAnimatedOut and OnGachaComplete.
 * Rewards added after setup are not shown, because the queue is copied only once.
 */
using System;
using System.Collections.Generic;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Common;
using SwfInterface.Gacha;

namespace Game.Components.UI
{
  [AssociatedView(typeof(SwfGachaPopupView))]

  public class GachaPopupController : PopupController
  {
    /// <summary>
    /// Read again by every StartWaitTimer, so a change applies from the next reward on.
    /// </summary>
    public int          TimeBetweenRewardsMS { get; set; } = 2500;
    public int          AnimateInTimeMS      { get; set; } = 200;
    public int          AnimateOutTimeMS     { get; set; } = 200;

    public event Action OnGachaComplete;
    public event Action OnAnimatedIn;
    public event Action OnAnimatedOut;

    /// <summary>
    /// Every tween on the reward clip carries this tag, so AnimateIn and AnimateOut can cancel each
    /// other through KillAllByTag.
    /// </summary>
    private const    int                  kTweenTag         = 239538523;
    private const    string               kImagePlaceholderName = "kImagePlaceholderName";
    
    private List<GachaRewardItem>         AllRewards       { get; } = new List<GachaRewardItem>();
    public SwfGachaPopupView              mView;

    /// <summary>
    /// Queue of rewards still to show; each advance displays the head and removes it.
    /// </summary>
    private List<GachaRewardItem>         mToShow;
    private Timer                         mWaitTimer = new Timer(0L);
    private RewardListItem                mRewardClip;

    /// <summary>
    /// Maps each game reward's Id to the store id and its Quantity to the amount.
    /// </summary>
    public void AddRewards(List<global::GachaReward> rewards)
    {
      GachaRewardItem[] items = new GachaRewardItem[rewards.Count];
      for (int i = 0; i < items.Length; i++)
      {
        items[i] = new GachaRewardItem(rewards[i].Id, rewards[i].Quantity);
      }
      AddRewards(items);
    }

    public void AddRewards(params GachaRewardItem[] rewards)
    {
      rewards.ForEach(reward => AllRewards.Add(reward));
    }

    private void PlayGachaSequence()
    {
      // A copy, so using up mToShow leaves AllRewards intact.
      mToShow       = new List<GachaRewardItem>(AllRewards);
      Next();
    }

    /// <summary>
    /// The order matters: Next uses both the reward clip and the timer, so both must exist first.
    /// </summary>
    protected override void OnSetupView(IUIView view)
    {
      mView = view as SwfGachaPopupView;
      SetupRewardClip();
      SetupTimer();
      PlayGachaSequence();
    }

    private void StartWaitTimer()
    {
      mWaitTimer.Interval = TimeBetweenRewardsMS;
      mWaitTimer.Restart();
    }

    private void EndWaitTimer()
    {
      mWaitTimer.Stop();
    }

    private void RestartListState()
    {
    }

    /// <summary>
    /// Taps are accepted only once the reward has fully grown in, and the auto-advance countdown
    /// starts over from this point.
    /// </summary>
    private void AnimateInComplete(ITween tween, object param)
    {
      AddListeners();
      StartWaitTimer();
      OnAnimatedIn?.Invoke();
    }

    /// <summary>
    /// Passed only in the empty-queue branch of Next. The managed clip is released before the popup
    /// is popped and the end events fire.
    /// </summary>
    private void AnimateOutComplete(ITween tween, object param)
    {
      UIRootNode.Instance.GameSwfManager.ReleaseSwfObject(mRewardClip);
      RemoveListeners();
      PopIfTopmost();
      OnAnimatedOut?.Invoke();
      DispatchGachaEnd();
    }

    private void SetupTimer()
    {
      mWaitTimer = new Timer(TimeBetweenRewardsMS);
      mWaitTimer.Tick += OnAutoIncrement;
    }

    private void AddListeners()
    {
      // Detaching first stops the handler from being attached twice if AddListeners runs more than
      // once.
      RemoveListeners();
      mView.Stage.TouchTap += OnTouchTap;
    }

    private void RemoveListeners()
    {
      mView.Stage.TouchTap -= OnTouchTap;
    }

    /// <summary>
    /// The clip starts centred, at 0.1 scale and fully transparent. The first Next sees Alpha 0 and
    /// grows it in without an animate-out.
    /// </summary>
    private void SetupRewardClip()
    {
      mRewardClip = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<RewardListItem>();
      mRewardClip.X = mView.Width / 2f;
      mRewardClip.Y = mView.Height / 2f;
      mRewardClip.ScaleX = 0.1f;
      mRewardClip.ScaleY = 0.1f;
      mRewardClip.Alpha = 0;
      mView.AddChild(mRewardClip);
    }

    private void OnAutoIncrement(object sender, EventArgs e)
    {
      Next();
    }

    private void OnTouchTap(object sender, TouchEventArgs touchEvent)
    {
      Next();
    }

    public void Next()
    {
      EndWaitTimer();
      // The tap listener stays off during the tweens, so extra taps cannot skip a reward;
      // AnimateInComplete adds it back.
      RemoveListeners();

      if (mToShow == null || mToShow.Count == 0)
      {
        GameSoundManager.Instance.PlaySound("play_menu_gacha_end");
        AnimateOut(AnimateOutComplete);
      }
      else
      {
        StartWaitTimer();
        // A visible clip is shrunk away first, and the next reward is loaded in the tween
        // callback; at Alpha 0 the data is set and shown at once. For example, three rewards give
        // one direct show, two out-and-in swaps, then the final animate-out.
        if (mRewardClip.Alpha > 0)
        {
          AnimateOut((x,y) => 
          {
            GameSoundManager.Instance.PlaySound("play_menu_gacha_next");
            SetData(mToShow[0]);
            mToShow.RemoveAt(0);
            AnimateIn(AnimateInComplete);
          });
        }
        else
        {
          SetData(mToShow[0]);
          mToShow.RemoveAt(0);
          AnimateIn(AnimateInComplete);
        }
      }
    }

    private void AnimateOut(TweenDelegate callback = null)
    {
      // Cancels any running tween on the clip, so an interrupted animate-in cannot finish after
      // this tween starts.
      TweenMax.KillAllByTag(kTweenTag);
      TweenLite.To(mRewardClip, AnimateOutTimeMS, new TweenLiteArgs
      {
        Alpha = 0,
        ScaleX = 0.01f,
        ScaleY = 0.01f,
        OnComplete = callback,
      }, kTweenTag);
    }

    private void AnimateIn(TweenDelegate callback = null)
    {
      TweenMax.KillAllByTag(kTweenTag);
      TweenLite.To(mRewardClip, AnimateInTimeMS, new TweenLiteArgs
      {
        Alpha = 1,
        ScaleX = 1,
        ScaleY = 1,
        OnComplete = callback,
      }, kTweenTag);
    }

    /// <summary>
    /// The amount fills a localized multiplier string, and the placeholder is swapped for the
    /// collectible art of the store id.
    /// </summary>
    private void SetData(GachaRewardItem data)
    {
      mRewardClip.TFTitle.SetText(data.Title);
      mRewardClip.TFDescription.SetText(data.Description);
      mRewardClip.TFAmount.SetText(Localization.ENTRY.MULTIPLIER_AMOUNT, data.Amount);
      CollectibleClipUtils.SwapCollectibleClip(mRewardClip.Placeholder, data.StoreId);
    }

    private void DispatchGachaEnd()
    {
      OnGachaComplete?.Invoke();
    }
  }

  /// <summary>
  /// Stores only a store id and an amount; every other property looks its value up from
  /// GameDatabase or PlayerInventory each time it is read.
  /// </summary>
  public class GachaRewardItem
  {
    public string StoreId   { get; private set; }
    public double Amount    { get; private set; }

    public string ImagePath     { get { return GameDatabase.Instance.GetItemImage(StoreId); } }
    public string BackerPath    { get { return GameDatabase.Instance.GetItemBackerImage(StoreId); } }
    public string TierPath      { get { return GameDatabase.Instance.GetItemTierImage(StoreId); } }
    /// <summary>
    /// Looked up only for minifig items; other types give an empty string, and a minifig with no
    /// database entry gives null.
    /// </summary>
    public string Template      { get { return Type == InventoryItemType.Minifig ? GameDatabase.Instance.TryGetMinifigItem(StoreId)?.Template : string.Empty; } }
    public InventoryItemType Type { get { return PlayerInventory.GetTypeFromStringId(StoreId); } }
    public string Title         { get { return GameDatabase.Instance.GetItemTitle(StoreId); } }
    public string Description   { get { return GameDatabase.Instance.GetItemDescription(StoreId); } }

    public GachaRewardItem(string storeId, double amount)
    {
      LogUtils.Assert(!String.IsNullOrEmpty(storeId), "Bad StoreId given.");
      this.StoreId = storeId;
      this.Amount = amount;
    }
  }
}
