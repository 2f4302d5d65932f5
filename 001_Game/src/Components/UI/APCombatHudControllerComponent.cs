/*
 * Wraps the action-phase combat HUD controller as a world component, forwarding show, hide,
 * ability, enemy-count and intro-animation requests to the held controller. Most forwarding
 * methods first assert that the controller is initialized and then return without acting if it is
 * not, so calls made before UI setup or after teardown are dropped. Settings requests flow upward:
 * once the UI is initialized, the controller's OnRequestSettings event is relayed through
 * OnSettingsRequested to this component's own OnRequestSettings delegate. The PvP timer,
 * delay-timer and animation-speed methods skip the initialization guard.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Components.UI
{
	[Component("UI/Action Phase/CombatHudController", false)]
	public class APCombatHudControllerComponent : UIControllerHolderComponent<APCombatHudController>
	{
		/// <summary>
		/// Looks up the active component in the current world on every access rather than caching
		/// it.
		/// </summary>
		public static APCombatHudControllerComponent Instance => GameApplication.Instance.World.GetActiveComponent<APCombatHudControllerComponent>();

		/// <summary>
		/// This is a plain delegate field, so assigning it with = replaces any listeners already
		/// attached.
		/// </summary>
		public System.Action OnRequestSettings;

		protected override void OnUIInitialized()
		{
			base.OnUIInitialized();

			// Relays the controller's settings request through OnSettingsRequested to listeners of
			// this component.
			Controller.OnRequestSettings += OnSettingsRequested;
		}

		public void SetActivePlayerMinifig(MinifigAPControllerFrontEnd activeMinifig)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			// Skips the controller call when it is not initialized; the same guard is repeated in
			// the methods below.
			if (!Controller.IsInitialized)
				return;

			Controller.SetActivePlayerFig(activeMinifig);
		}

		public void ShowSettingsUI(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;
			Controller.ShowSettingsUI(animate);
		}

		public void ShowPreviousUIState(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			// Restoring the previous state is left to the controller's ShowSections; this
			// component keeps no state of its own.
			Controller.ShowSections(animate);
		}

		public void ShowCombatUI(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;
			Controller.ShowAllCombatUI(animate);
		}

		public void HideAllUI(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.HideAll(animate);
		}

		public void HideCombatUI(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.HideAllCombatUI(animate);
		}

		public void HidePlayerMinifigUI(bool animate)
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.HideActivePlayerFig(animate);
		}

		public void DisableAbilities()
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.DisableAbilityButtons();
		}

		public void HideAbilities()
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.HideAbilityButtons();
		}

		public void UpdateEnemiesRemaining()
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			// No count is passed, so the controller works out the remaining enemies itself.
			Controller.SetEnemiesRemaining();
		}

		public void AnimateBattleBegin()
		{
			LogUtils.Assert(Controller.IsInitialized, "View Object either hasn't been initialized or has been destroyed.");
			if (!Controller.IsInitialized)
				return;

			Controller.ShowIntroAnimations();
		}

		public void UpdatePvpTimer(TimeChecker timer)
		{
			// Forwards without the initialization check used by the methods above.
			Controller.UpdatePvpTimer(timer);
		}

		public void UpdateAnimationSpeed()
		{
			// Goes to ActionPhaseManager, not the controller; the null-conditional makes this a
			// no-op when no manager instance exists.
			ActionPhaseManager.Instance?.UpdateAnimationSpeed();
		}

		public void KillEntranceDelayTimer()
		{
			// Also forwards without the initialization guard.
			Controller.KillDelayTimer();
		}

		private void OnSettingsRequested()
		{
			// The null-conditional lets a settings request pass harmlessly when nobody has
			// subscribed.
			OnRequestSettings?.Invoke();
		}
	}
}
