/*
 * Describes one battle restriction (item, tag, rank or theme) for display and decides whether the
 * player's collection satisfies it. Each constructor fills Title and ImagePath from the database
 * or localization. SetupIsRestrictionMet then counts matches among the eligible items into
 * NumTimesRestrictionIsMet and IsRestrictionMetForAll. GetIsRestrictionMetEnoughTimes reads those
 * two results, so SetupIsRestrictionMet must run first.
 */
using System.Collections.Generic;
using System.Linq;
using SwfInterface;
using System;
using UserInterface;

namespace Game.Components.UI.Data
{
	public class RestrictionItemData
	{
		public string ImagePath { get; private set; } = string.Empty;
		public string Title { get; private set; } = string.Empty;
		public int NumTimesRestrictionIsMet { get; private set; } = 0;
		public RestrictionType Restriction { get; private set; }
		public EligibilityItemType ItemType { get; private set; }
		public string Id { get; private set; }
		public int Tier { get; private set; }
		public bool IsRestrictionMetForAll { get; private set; }

		/// <summary>
		/// Id-based form, used where the restriction names an item, tag or theme.
		/// </summary>
		public RestrictionItemData(RestrictionType restriction, EligibilityItemType itemType, string id)
		{
			Restriction = restriction;
			ItemType = itemType;
			Id = id;

			SetData();
		}

		/// <summary>
		/// Tier-based form for rank restrictions. Id stays null here.
		/// </summary>
		public RestrictionItemData(RestrictionType restriction, EligibilityItemType itemType, int tier)
		{
			Restriction = restriction;
			ItemType = itemType;
			Tier = tier;

			SetData();
		}

		/// <summary>
		/// Only theme and item restrictions have an image. Tag and rank restrictions leave both
		/// clips untouched.
		/// </summary>
		public void SwapImage(SwfMovieClip themeMC, SwfMovieClip itemMC)
		{
			if(Restriction == RestrictionType.Theme)
			{
				themeMC.SwapImage(ImagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
			}
			else if(Restriction == RestrictionType.Item)
			{
				itemMC.SwapImage(ImagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
			}
		}

		private void SetData()
		{
			switch(Restriction)
			{
				case RestrictionType.Item:
					if(ItemType == EligibilityItemType.Minifig)
					{
						// If the database is null or the id is unknown, Title and ImagePath stay
						// empty.
						var mf = GameDatabase.Instance?.TryGetMinifigItem(Id);
						if(mf != null)
						{
							Title = mf.MinifigNameShortLoc;
							ImagePath = mf.GetFullBustImagePath();
						}
					}
					else
					{
						var set = GameDatabase.Instance?.TryGetSetItem(Id);
						if(set != null)
						{
							Title = set.SetNameLoc;
							ImagePath = set.GetFullIconImagePath();
						}
					}
					break;

				case RestrictionType.Tag:
					Title = Id;
					break;

				case RestrictionType.Rank:
					Title = Localization.ENTRY.SET_RANK;
					break;

				case RestrictionType.Theme:
					Title = Localization.ENTRY.THEME_TITLE;
					var theme = ThemeID.None;
					// A failed parse, including a null Id, sets theme to the enum's default value.
					// An image is loaded only when the result is not None.
					Enum.TryParse(Id, out theme);
					if(theme != ThemeID.None)
					{
						ImagePath = theme.GetImage();
					}
					break;
			}
		}

		public void SetupIsRestrictionMet(List<EligibilityItemUIData> eligibleItems, BattleRestrictions restrictions)
		{
			IsRestrictionMetForAll = GetIsRestrictionMetForAll(eligibleItems, restrictions);
		}

		/// <summary>
		/// First works out how many matches are needed. An item restriction needs 1. A minifig
		/// restriction needs NumMinifigsRequired. A set restriction needs 1 if a set is required
		/// and 0 otherwise. Any other type needs the sum, so 3 minifigs plus a required set gives
		/// 4.
		/// </summary>
		private bool GetIsRestrictionMetForAll(List<EligibilityItemUIData> eligibleItems, BattleRestrictions restrictions)
		{
			int numReq = 0;

			switch(ItemType)
			{
				case EligibilityItemType.Minifig:
					if(Restriction == RestrictionType.Item)
						numReq = 1;
					else
						numReq = restrictions.NumMinifigsRequired;
					break;

				case EligibilityItemType.Set:
					if(Restriction == RestrictionType.Item)
						numReq = 1;
					else
						numReq = restrictions.IsSetRequired ? 1 : 0;
					break;

				default:
					numReq = restrictions.NumMinifigsRequired + (restrictions.IsSetRequired ? 1 : 0);
					break;
			}

			var profile = PlayerProfile.Instance;

			// Item restrictions ignore the eligible list and check directly whether the player
			// owns that exact minifig or set.
			if(Restriction == RestrictionType.Item)
			{
				if(ItemType == EligibilityItemType.Minifig)
				{
					bool isMet = profile.UnlockedMinifigs.Keys.Contains(Id);
					NumTimesRestrictionIsMet = isMet ? 1 : 0;
					return isMet;
				}
				else
				{
					bool isMet = profile.LegoSetsProfileData.GetLegoSetData(Id) != null;
					NumTimesRestrictionIsMet = isMet ? 1 : 0;
					return isMet;
				}
			}

			NumTimesRestrictionIsMet = 0;
			// Counting stops as soon as the target is reached, so NumTimesRestrictionIsMet is
			// capped at numReq on success. With numReq 0 the first item returns true whether or
			// not it matched. An empty list always returns false.
			for(int i = 0; i < eligibleItems.Count; ++i)
			{
				var item = eligibleItems[i];
				if(GetIsRestrictionMet(item))
				{
					// A matching set counts only when the restriction requires a set. Matching
					// minifigs always count.
					if(item.ItemType == EligibilityItemType.Minifig || restrictions.IsSetRequired)
						NumTimesRestrictionIsMet++;
				}

				if(NumTimesRestrictionIsMet >= numReq)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An item is tested only if this restriction covers its type, either directly or through
		/// All. Unowned items never match. Item restrictions fall through to false here.
		/// </summary>
		private bool GetIsRestrictionMet(EligibilityItemUIData item)
		{
			var profile = PlayerProfile.Instance;

			if(item.ItemType == EligibilityItemType.Minifig && (ItemType == EligibilityItemType.Minifig || ItemType == EligibilityItemType.All))
			{
				if(!profile.UnlockedMinifigs.Keys.Contains(item.StoreId))
				{
					return false;
				}

				var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(item.StoreId);
				switch(Restriction)
				{
					case RestrictionType.Tag:
					case RestrictionType.Theme:
						// For minifigs, tag and theme restrictions both test whether the minifig
						// carries Id as a tag.
						return minifigData.HasTag(Id);

					case RestrictionType.Rank:
						return minifigData.Growth.Rank >= Tier;
				}

				return false;
			}

			if(item.ItemType == EligibilityItemType.Set && (ItemType == EligibilityItemType.Set || ItemType == EligibilityItemType.All))
			{
				if(profile.LegoSetsProfileData.GetLegoSetData(item.StoreId) == null)
				{
					return false;
				}

				switch(Restriction)
				{
					case RestrictionType.Tag:
					case RestrictionType.Theme:
						// For sets, tag and theme restrictions both parse Id as a ThemeID and
						// compare it with the set's theme.
						var setItem = GameDatabase.Instance?.TryGetSetItem(item.StoreId);
						var theme = ThemeID.None;
						Enum.TryParse(Id, out theme);
						return setItem.Theme == theme;

					case RestrictionType.Rank:
						var setData = profile.LegoSetsProfileData.GetLegoSetData(item.StoreId);
						return setData.Rank >= Tier;
				}
			}

			return false;
		}

		/// <summary>
		/// Item restrictions must be met outright. Otherwise the restriction passes if it matched
		/// at least once and enough items are eligible overall, or if it matched totalRequired
		/// times on its own. For example, 1 match with 5 eligible out of 3 required passes, while 1
		/// match with 2 eligible does not.
		/// </summary>
		public bool GetIsRestrictionMetEnoughTimes(int totalEligible, int totalRequired)
		{
			if(IsRestrictionMetForAll)
			{
				return true;
			}
			else if(GetIsRestrictionRequired())
			{
				return false;
			}

			bool isReqMet = totalEligible >= totalRequired;

			if(NumTimesRestrictionIsMet > 0 && isReqMet)
			{
				return true;
			}

			return NumTimesRestrictionIsMet >= totalRequired;
		}

		public bool GetIsRestrictionRequired()
		{
			return Restriction == RestrictionType.Item;
		}
	}
}
