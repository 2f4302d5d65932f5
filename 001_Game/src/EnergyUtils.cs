/*
 * Prices and sells energy refills for hard currency. The price comes from a cost table indexed by
 * how many refreshes the player has bought. Eligibility needs enough currency and, for
 * age-restricted players, a refresh count below the store's cap. Both public purchase calls go
 * through TryPurchaseEnergy, which shows either a spend-confirmation popup wired to their confirm
 * and cancel actions or a not-enough-currency popup showing the shortfall. Confirming spends the
 * currency, grants the energy, sends tracking events and a server request, then raises the refresh
 * counters.
 */
using System;
using System.Linq;

using Common;

using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using Game.Components.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Game
{
	/// <summary>
	/// Contains frequently used utility functions for managing in-game energy.
	/// </summary>
	public static class EnergyUtils
	{
		#region Energy Management

		/// <summary>
		/// Gets the refresh cost for country based on player's progress.
		/// </summary>
		/// <returns></returns>
		public static int GetRefreshCost()
		{
			// Each confirmed purchase raises this count, which moves the price to the next entry
			// in the cost table.
			int num_purchases = PlayerProfile.Instance.StoreProfileData.TimesRefreshedEnergy; // in-a-row purchases
			// Skip plus First selects the entry at that index, clamped to the last entry. For
			// example, with 3 costs and 5 prior purchases, Min(5, 2) picks the third cost. An
			// empty table makes First throw.
			int price = GameDatabase.Instance.EnergyRefreshCosts.Skip(GameMath.Min(num_purchases, GameDatabase.Instance.EnergyRefreshCosts.Count - 1)).First().Value;
			return price;
		}

		/// <summary>
		/// Determines whether this instance can user refresh.
		/// </summary>
		/// <returns></returns>
		public static bool CanUserRefresh()
		{
			int cost = GetRefreshCost();
			long currencyAmount = PlayerProfile.Instance.InventoryData.ItemCount(StoreCurrency.HardCurrency.ToString());
			// Players who are not age-restricted need only enough currency. Age-restricted players
			// also need EnergyTimesRefreshed below CoppaMaxEnergyRefreshed. For example, cost 50,
			// balance 60, restricted, 3 refreshes and a cap of 3 gives false.
			return (currencyAmount >= cost && !PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted()) ||
				((currencyAmount >= cost &&
				PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted() &&
				PlayerProfile.Instance.CoppaProfileData.EnergyTimesRefreshed < StoreManagerComponent.Instance.CoppaMaxEnergyRefreshed));
		}

		/// <summary>
		/// Increments the Purchase count.
		/// </summary>
		public static void IncrementRefreshCount()
		{
			++PlayerProfile.Instance.StoreProfileData.TimesRefreshedEnergy;
		}

		#endregion

		#region Refresh Energy API

		/// <summary>
		/// Attemps to purchase and add seed energy to profile and raises popup to confirm purchase.
		/// </summary>
		/// <param name="campaign"></param>
		/// <param name="sourceLocation">Source location enum</param>
		public static void TryPurchaseCampaignEnergy(Campaign campaign, TRACKING_SCREEN sourceLocation)
		{
			// A null campaign only raises an assert, and no popup is shown.
			if (campaign == null)
			{
				Common.LogUtils.Assert(campaign != null, "Cannot refresh energy from a null campaign.");
			}
			else
			{
				TryPurchaseEnergy(campaign.EnergyUsed,
					()=> {
						var playerProfile = PlayerProfile.Instance;
						// The cost is read before IncrementRefreshCount, so the player pays the
						// current tier. The GetRefreshCost call in the tracking event below runs
						// before the increment too, so it reports the same price.
						var cost = GetRefreshCost();
						// SpendHardCurrency returns the remaining balance, which the
						// currency-spent event reports as the ending balance.
						var endingBalance = playerProfile.InventoryData.SpendHardCurrency(cost);
						playerProfile.InventoryData.AddEnergy(GameDatabase.Instance.EnergyRefreshAmount, campaign.EnergyUsed, false);

						TrackingEventHelper.CreateCurrencySpentEvent(TRACKING_CURRENCY.TRACKING_CURRENCY_HARD_CURRENCY, GetRefreshCost(),
							TrackingEventHelper.GetInternalItemID(campaign.EnergyUsed), 0, GameDatabase.Instance.EnergyRefreshAmount, sourceLocation,
							TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_ENERGY_REFRESH, endingBalance);

						TrackingEventHelper.CreateEnergyRefreshedEvent(
							sourceLocation == TRACKING_SCREEN.TRACKING_SCREEN_FREEMIUM_BAR
														? TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_FREEMIUM_BAR
														: TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, campaign.EnergyUsed, true);

						// The server call is not awaited, so the local profile changes above are
						// already applied whatever the server does.
						MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendRefreshEnergy(campaign, 
							GameDatabase.Instance.EnergyRefreshAmount, cost));
						// Incrementing last moves the next refresh to the next price.
						// Age-restricted players also raise the counter that CanUserRefresh
						// compares against the store's cap.
						IncrementRefreshCount();
						if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
						{
							PlayerProfile.Instance.CoppaProfileData.EnergyTimesRefreshed++;
						}
					},
					()=> {
						// Cancelling only reports the refresh event with success false; nothing is
						// spent or granted.
						TrackingEventHelper.CreateEnergyRefreshedEvent(
							sourceLocation == TRACKING_SCREEN.TRACKING_SCREEN_FREEMIUM_BAR
																										? TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_FREEMIUM_BAR
																										: TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, campaign.EnergyUsed, false);
					}
				);
			}
		}

		/// <summary>
		/// Attemps to purchase and add specific energy type to profile and raises popup to confirm purchase.
		/// </summary>
		/// <param name="energyType">Energy string from Energy database.</param>
		/// <param name="sourceLocation">TRACKING_SCREEN enum.</param>
		public static void TryPurchaseExtraEnergy(string energyType, TRACKING_SCREEN sourceLocation)
		{
			// Same confirm flow as the campaign purchase, but the energy type is passed in
			// directly and the server is sent SendPurchaseExtraEnergy instead.
			TryPurchaseEnergy(energyType, 
				()=> {
					var playerProfile = PlayerProfile.Instance;
					var cost = GetRefreshCost();
					var endingBalance = playerProfile.InventoryData.SpendHardCurrency(cost);
					playerProfile.InventoryData.AddEnergy(GameDatabase.Instance.EnergyRefreshAmount, energyType, false);

					TrackingEventHelper.CreateCurrencySpentEvent(TRACKING_CURRENCY.TRACKING_CURRENCY_HARD_CURRENCY, GetRefreshCost(), TrackingEventHelper.GetInternalItemID(energyType), 0,
						GameDatabase.Instance.EnergyRefreshAmount, sourceLocation, TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_ENERGY_REFRESH, endingBalance);

					TrackingEventHelper.CreateEnergyRefreshedEvent(
						sourceLocation == TRACKING_SCREEN.TRACKING_SCREEN_FREEMIUM_BAR ? TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_FREEMIUM_BAR : TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, 
						energyType, true);

					MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendPurchaseExtraEnergy(energyType, GameDatabase.Instance.EnergyRefreshAmount, cost));
					IncrementRefreshCount();
					if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
					{
						PlayerProfile.Instance.CoppaProfileData.EnergyTimesRefreshed++;
					}
				},
				()=> {
					TrackingEventHelper.CreateEnergyRefreshedEvent(
						sourceLocation == TRACKING_SCREEN.TRACKING_SCREEN_FREEMIUM_BAR ? TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_FREEMIUM_BAR : TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, 
						energyType, false);
				}
			);
		}

		/// <summary>
		/// Tries the purchase energy.
		/// </summary>
		/// <param name="energyType">Type of the energy.</param>
		/// <param name="onConfirm">Action to callback when confirmed.</param>
		/// <param name="onCancel">Action to callback when cancelled.</param>
		private static void TryPurchaseEnergy(string energyType, System.Action onConfirm, System.Action onCancel)
		{
			// Eligibility and price are checked when the popup is built. The confirm action
			// recomputes the cost when it runs, so state changes in between affect what is
			// charged.
			if (CanUserRefresh())
			{
				int cost = GetRefreshCost();
				// When there is no database instance, energyName is null and is formatted into the
				// message as is.
				string energyName = GameDatabase.Instance?.GetItemTitle(energyType);
				string msg = LocalizationExtensions.GetLocalization(GameApplication.Instance.World).FormatString(Localization.ENTRY.SPEND_CONFIRMATION_REFRESH_ITEM, energyName);
				SpendConfirmationPopupController confirmPopup = new SpendConfirmationPopupController(cost, StoreCurrency.HardCurrency, msg);
				// Handlers are attached before PushOnTop so the popup has both actions when it is
				// shown.
				confirmPopup.OnConfirm += onConfirm;
				confirmPopup.OnCancel += onCancel;
				confirmPopup.PushOnTop();
			}
			else
			{
				// The shortfall is positive when currency is short. An age-restricted player at
				// the cap with enough currency also lands here, and the difference can then be
				// zero or negative.
				long diff = GetRefreshCost() - PlayerProfile.Instance.InventoryData.ItemCount(StoreCurrency.HardCurrency.ToString());

				var notEnoughCurrencyPopUpController = new NotEnoughResourcesPopupController(StoreCurrency.HardCurrency.ToString(), diff);
				notEnoughCurrencyPopUpController.PushOnTop();
			}
		}
		#endregion
	}
}
