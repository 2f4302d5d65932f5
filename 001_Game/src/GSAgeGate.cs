/*
 * Holds startup on an age prompt and, for age-restricted players in Italy, a parental warning.
 * PushIfNeeded creates a fresh static completion source, then either completes it at once or
 * switches to this state. The state shows the age popup or the warning. The accept handlers record
 * the answers and chain on to the warning when it still applies. ExitState pops the state and
 * completes the shared task with true, so code awaiting PushIfNeeded resumes only after the player
 * has accepted.
 */
using Game.Components;
using Game.Components.UI;
using System.Threading.Tasks;
using Game.Components.UI.Popups;

namespace Game
{
internal class GSAgeGate : GameState {
    /// <summary>
    /// Shared between the static entry point and the instance handlers. Each PushIfNeeded call
    /// replaces it, and ExitState completes whichever one is current.
    /// </summary>
    private static TaskCompletionSource<bool> taskSource;

    private IntroController           controller;
    private AgeGatePopupController    mAgeGatePopup;
    private ParentalInfoPopupController mParentalInfoPopup;

    public static Task<bool> PushIfNeeded(){
        taskSource = new TaskCompletionSource<bool>();
        // An age of -1 is handled as no age set, and the state then opens the age popup. A player
        // with a known age still enters the state if the parental warning applies.
        if(PlayerProfile.Instance.ProfileFieldsData.GetPlayerAge() == -1 || ShowParentalWarning){
            // The loading screen is hidden while the popups are up, and ExitState shows it again.
            LoadingScreenControllerComponent.Instance?.Hide();
			GameStateManager.Instance.GoToState<GSAgeGate>(new GSAgeGate());
        } else {
            taskSource.SetResult(true);
        }
        return taskSource.Task;
    }

    /// <summary>
    /// True only when the country code (after any COPPA override) is "IT", the player is age
    /// restricted and the warning has not been accepted. It is re-read on every use, so it can
    /// become true once the age popup has stored an age.
    /// </summary>
    private static bool ShowParentalWarning => OnlineLibsUtilsSystemExt.GetCountryCodeWithCoppaOverride(global::OizysManager.GetSystem<lannelia.OnlineLibsUtilsSystem>()) == "IT" &&
											   PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted() &&
											   !PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.AcceptedItalianParentalWarning);
	
	protected override void OnStateStarted() {
		base.OnStateStarted();

        if (PlayerProfile.Instance.ProfileFieldsData.GetPlayerAge() == -1) {
			mAgeGatePopup = new AgeGatePopupController();
			mAgeGatePopup.PushQueued();
			mAgeGatePopup.OnAcceptTapped += OnAgeGateAcceptButton;
        } else if (ShowParentalWarning) {
			mParentalInfoPopup = new ParentalInfoPopupController(true);
			mParentalInfoPopup.PushQueued();
			mParentalInfoPopup.OnAcceptTapped += OnParentalWarningAcceptButton;
		}
        // An intro controller is spawned only if none is active. Only a controller spawned here is
        // kept in the field and later despawned.
        var existingController = WorldExtensions.GetActiveComponent<IntroControllerComponent>(Ixtarex.Engine.GameApplication.Instance.World);
        if (existingController == null) {
            controller = new IntroController();
            controller.Spawn();
            controller.ChangeState(UserInterface.IntroView.Screens.Splash);
        }
	}
    protected override void OnStateStopped() {
        base.OnStateStopped();
        // Closes any popup still showing in case the state is left before the player accepts.
        mAgeGatePopup?.PopIfTopmost(true);
        mParentalInfoPopup?.PopIfTopmost(true);
        if (controller != null) {
            controller.Despawn();
            controller = null;
        }
    }

    public override bool ShouldTransitionOnDisconnect() {
        return false;
    }

    private void OnAgeGateAcceptButton(object sender, System.EventArgs touchEvent)
    {
        ProfileFields profileFieldsData = PlayerProfile.Instance.ProfileFieldsData;

        // Process form data
        profileFieldsData.SetPlayerAge(mAgeGatePopup.CurrentAge);
        // The Other gender is stored as "#", while Male and Female keep their enum names.
        string gender = mAgeGatePopup.Gender == Game.Components.UI.Popups.Genders.Other.ToString() ? "#" : mAgeGatePopup.Gender;
        profileFieldsData.mPlayerGender = gender;

        // TELEMETRY: age gate response 
        Ixtarex.Util.MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCompleteAgeGate(profileFieldsData.GetPlayerAge(), gender));
        // Male and Female names map to their tracking values; anything else, including "#", maps
        // to not shared.
        TrackingEventHelper.CreateUserDemographicEvent(profileFieldsData.GetPlayerAge(), (TRACKING_USER_GENDER)(profileFieldsData.mPlayerGender == Game.Components.UI.Popups.Genders.Male.ToString() ? TRACKING_USER_GENDER.TRACKING_USER_GENDER_MALE :
                                                                   (profileFieldsData.mPlayerGender == Game.Components.UI.Popups.Genders.Female.ToString() ? TRACKING_USER_GENDER.TRACKING_USER_GENDER_FEMALE : TRACKING_USER_GENDER.TRACKING_USER_GENDER_NOT_SHARED)));

        mAgeGatePopup.PopIfTopmost(true);

        // Checked after SetPlayerAge, so the age just entered can make the player restricted and
        // queue the warning instead of exiting.
        if (ShowParentalWarning) {
            mParentalInfoPopup = new ParentalInfoPopupController(true);
            mParentalInfoPopup.PushQueued();
            mParentalInfoPopup.OnAcceptTapped += OnParentalWarningAcceptButton;
        } else {
            ExitState();
        }
    }

    void OnParentalWarningAcceptButton(object sender, System.EventArgs touchEvent) {
        PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(FlaggedEventsType.AcceptedItalianParentalWarning);
        ExitState();
    }

    void ExitState() {
        LoadingScreenControllerComponent.Instance?.Show();
        GameStateManager.Instance.PopState();
        // SetResult throws on a source that is already completed, so ExitState must run once per
        // push.
        taskSource.SetResult(true);
    }
}
}
