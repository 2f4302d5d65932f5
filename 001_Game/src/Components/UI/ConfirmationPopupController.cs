/*
 * Holds the text and callbacks for a two-button confirmation popup and pushes them into its Flash
 * view. Each setter stores its values in a PopupData record and calls Refresh, which does nothing
 * until OnSetupView has bound the view. Callers can therefore configure the popup before or after
 * it appears, because OnSetupView ends with its own Refresh. A button tap plays a sound, asks for
 * the popup to be removed, then runs the matching callback.
 */
using SwfInterface;
using UserInterface;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.ConfirmationPopup;
using Ixtarex.Engine.UI.Flash.Text;

namespace Game.Components.UI
{
  [AssociatedView(typeof(SwfConfirmationPopupView))]
  public class ConfirmationPopupController : PopupController
  {
    /// <summary>
    /// Keeps what the caller has set, so the values survive until a view exists and can be
    /// reapplied on every Refresh.
    /// </summary>
    private class PopupData
    {
      public string   Title;
      public string   Description;

      //  buttons:
      public string   ConfirmText;
      public string   CancelText;
      public System.Action OnConfirm;
      public System.Action OnCancel;
    }

    private SwfConfirmationPopupView mView;
    private PopupData mData = new PopupData();
    public ConfirmButton    ConfirmBtn { get { return mView?.ConfirmBtn; } }
    public CancelButton     CancelBtn { get { return mView?.CancelBtn; } }
    private SwfTextfield    Title { get { return mView?.TitleTF; } }
    private SwfTextfield    Description { get { return mView?.DescTF; } }

    public void SetTitle(string text)
    {
      mData.Title = text;
      Refresh();
    }

    public void SetDescription(string text)
    {
      mData.Description = text;
      Refresh();
    }

    /// <summary>
    /// Text and callback are overwritten together, so passing no callback clears any callback set
    /// earlier.
    /// </summary>
    public void SetConfirmButton(string text, System.Action callback = null)
    {
      mData.ConfirmText = text;
      mData.OnConfirm   = callback;
      Refresh();
    }

    public void SetCancelButton(string text, System.Action callback = null)
    {
      mData.CancelText = text;
      mData.OnCancel   = callback;
      Refresh();
    }

    protected override void OnSetupView(IUIView view)
    {
      mView                 = view as SwfConfirmationPopupView;
      mView.Anchor(HorizontalAnchor.CENTER, 0.0f);
      mView.Anchor(VerticalAnchor.CENTER, 0.0f);
      // Taps on the overlay do not close the popup, so the two buttons are the only exits that run
      // a callback.
      mView.OverlayCloseable = false;
      Title.VAlign          = TextFormatVAlign.BOTTOM;
      Description.VAlign    = TextFormatVAlign.BOTTOM;
      ConfirmBtn.ButtonTap += OnConfirmButtonTap;
      CancelBtn.ButtonTap  += OnCloseButtonTap;

      GameSoundManager.Instance.PlaySound("play_menu_popup");

      Refresh();
    }

    private void Refresh()
    {
      // Covers setters called before OnSetupView; their values wait in mData and are applied once
      // the view is bound.
      if (mView == null)
        return;

      Title.SetText(mData.Title);
      Description.SetText(mData.Description);
      ConfirmBtn.TF.SetText(mData.ConfirmText);
      CancelBtn.TF.SetText(mData.CancelText);
    }

    private void OnCloseButtonTap(object sender, System.EventArgs e)
    {
      GameSoundManager.Instance.PlaySound("play_menu_close");
      // Cancel uses QueuePop while confirm uses PopIfTopmost; in both, the callback runs only
      // after the removal request.
      QueuePop();
      mData?.OnCancel?.Invoke();
    }

    private void OnConfirmButtonTap(object sender, System.EventArgs e)
    {
      GameSoundManager.Instance.PlaySound("play_menu_confirm");
      PopIfTopmost();
      mData?.OnConfirm?.Invoke();
    }
  }
}
