/*
 * Wraps one collection item shown in the team selection picker and styles the list clip the list
 * hands it. Setup checks the runtime type of the data, jumps the clip to the minifig or set frame,
 * and fills its images, text and star or gear frames. Any other type is logged as an error. The
 * list controller creates one instance per displayed item.
 */
using SwfInterface;
using SwfInterface.TeamSelection;
using Game.Components.UI.Data;
using Game.Utils;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;

namespace Game.Components.UI
{
	internal class TeamSelectionListItemController
	{
        const string kLabelMinifig = "minifig";
        const string kLabelSet = "set";

		public string StoreId => Data?.StoreId ?? string.Empty;

        // Accessor
		public CollectionUIData Data { get; private set; }

		// -----------------------------------------------------------
        // Setup
        // -----------------------------------------------------------
		public TeamSelectionListItemController(CollectionUIData data)
		{
			Data = data;
		}

		public void Setup(ListItem target)
		{
            // Check object type
            if (Data is SelectionMinifigUIData)
            {
				StyleMinifig(target, Data as SelectionMinifigUIData);
			}
			else if (Data is SetUIData)
			{
                StyleSet(target, Data as SetUIData);
            }
			else
			{
                Common.LogUtils.Error($"Something went wrong, unable to determine what kind of item {Data} is.");
            }
		}

		// -----------------------------------------------------------
        // Preset
        // -----------------------------------------------------------
        void StyleMinifig(ListItem target, SelectionMinifigUIData data)
        {
            target.GotoAndStop(kLabelMinifig);
            target.Placeholder.SwapImage(data.ImageId);
            target.LevelTF.SetText((object)data.Level);
            // Levels are shifted to frame indices, so gear level 3 gives frame 2, and values below
            // 1 clamp to frame 0. The same shift applies to Rank.
            target.GearRank.GotoAndStop(GameMath.Max(0, data.GearLevel - 1));
            target.Stars.GotoAndStop(GameMath.Max(0, data.Rank - 1));
            // Localization is switched off for the power field before the raw number is set.
            target.PowerTF.IsLocalized = false;
            target.PowerTF.SetText((object)data.Power);
        }

        void StyleSet(ListItem target, SetUIData data)
        {
            target.GotoAndStop(kLabelSet);
            target.SetPlaceholder.SwapImage(data.ImageId);
            target.TalismanPlaceholder.SwapImage(data.TalismanImageId);
            target.Stars.GotoAndStop(GameMath.Max(0, data.Rank - 1));
        }
	}
}
