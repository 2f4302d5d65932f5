/*
 * Template paths for minifig assembly, rank-up and level-up effects, and for UI unlock effects.
 */
namespace Common {
    public static class VFXPath {
        public const string kAssemblyVfx = "Templates/VFX/minifigs/vfx_minifig_assembly_scene.tx";
        public const string kRankUpVfx = "Templates/VFX/minifigs/vfx_minifig_rank_up_scene.tx";
        public const string kLevelUpVfx = "Templates/VFX/minifigs/vfx_minifig_level_up_scene.tx";

        public const string kCampaignUnlockVfx = "Templates/VFX/ui/vfx_icon_lvl_up.tx";
        public const string kChapterUnlockVfx = "Templates/VFX/ui/vfx_gatcha_gear_glow02_legendary_number.tx";
    }
}
