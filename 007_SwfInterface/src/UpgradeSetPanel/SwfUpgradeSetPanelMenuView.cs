/*
 * Lays out the set-upgrade panel view as a MenuView subclass whose typed public parts are all
 * declared in SwfUpgradeUI.cs. SeeMoreBtn is a checkbox rather than a button. Shard, TiersList and
 * Stars group the shard progress, the ability tier rows and the seven-star strip.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.UpgradeSetPanel
{
    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class SwfUpgradeSetPanelMenuView : MenuView
    {
        public BuildButton BuildBtn;
        public SeeMoreCheckBox SeeMoreBtn;
        public ShardDataContainer Shard;
        public ScrollBar ScrollBar;
        public ListEndDivider ListEndDivider;
        public AbilityTiersList TiersList;
        public AbilityIcon AbilityShard;
        public EffectIconsContainer Effects;
        public CloseButton CloseBtn;
        public AbilityTextField AbilityTitleTF;
        public AbilityTypeTextField AbilityTypeTF;
        public StarStrip Stars;
        public FindButton FindBtn;
        public PanelBackingNineSlice BG;
    }
}
