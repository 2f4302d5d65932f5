/*
 * Names minifig images as const string paths from two sibling folders: mfDecals, whose files end
 * in _decal.png, and mfRenders, whose files end in _bust.png. Both sets are keyed by the same id
 * segment, e.g. cas022 gives kMinifigCas022Decal and kMinifigCas022Bust, so a caller can match a
 * decal to its bust by id. The pairing is not complete: there are 58 decals and 61 busts, and 56
 * ids appear in both. The class holds only strings and has no lookup by id.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the mfDecals and mfRenders folders.
    /// </summary>
    public static class Minifigs
    {
        /// <summary>
        /// This file name begins with minfig rather than minifig, and the constant copies it. So
        /// this decal is kMinfigGen047Decal while its bust further down is kMinifigGen047Bust, and
        /// swapping the Decal suffix for Bust in the name does not work for this pair.
        /// </summary>
        public const string kMinfigGen047Decal = "Menus/images/minifigs/mfDecals/minfig_gen047_decal.png";
        /// <summary>
        /// Id segments vary in length and form, e.g. ac013, cas001, chef005 and pi149a. The
        /// constant capitalises the first letter of the segment and keeps the rest, so pi149a
        /// becomes Pi149a.
        /// </summary>
        public const string kMinifigAc013Decal = "Menus/images/minifigs/mfDecals/minifig_ac013_decal.png";
        /// <summary>
        /// Ten cas ids, each with a matching bust in the mfRenders group.
        /// </summary>
        public const string kMinifigCas001Decal = "Menus/images/minifigs/mfDecals/minifig_cas001_decal.png";
        public const string kMinifigCas022Decal = "Menus/images/minifigs/mfDecals/minifig_cas022_decal.png";
        public const string kMinifigCas032Decal = "Menus/images/minifigs/mfDecals/minifig_cas032_decal.png";
        public const string kMinifigCas034Decal = "Menus/images/minifigs/mfDecals/minifig_cas034_decal.png";
        public const string kMinifigCas105Decal = "Menus/images/minifigs/mfDecals/minifig_cas105_decal.png";
        public const string kMinifigCas249Decal = "Menus/images/minifigs/mfDecals/minifig_cas249_decal.png";
        public const string kMinifigCas332Decal = "Menus/images/minifigs/mfDecals/minifig_cas332_decal.png";
        public const string kMinifigCas403Decal = "Menus/images/minifigs/mfDecals/minifig_cas403_decal.png";
        public const string kMinifigCas503Decal = "Menus/images/minifigs/mfDecals/minifig_cas503_decal.png";
        public const string kMinifigChef005Decal = "Menus/images/minifigs/mfDecals/minifig_chef005_decal.png";
        /// <summary>
        /// Twelve col ids, each matched one to one in the bust list.
        /// </summary>
        public const string kMinifigCol005Decal = "Menus/images/minifigs/mfDecals/minifig_col005_decal.png";
        public const string kMinifigCol008Decal = "Menus/images/minifigs/mfDecals/minifig_col008_decal.png";
        public const string kMinifigCol074Decal = "Menus/images/minifigs/mfDecals/minifig_col074_decal.png";
        public const string kMinifigCol087Decal = "Menus/images/minifigs/mfDecals/minifig_col087_decal.png";
        public const string kMinifigCol135Decal = "Menus/images/minifigs/mfDecals/minifig_col135_decal.png";
        public const string kMinifigCol170Decal = "Menus/images/minifigs/mfDecals/minifig_col170_decal.png";
        public const string kMinifigCol194Decal = "Menus/images/minifigs/mfDecals/minifig_col194_decal.png";
        public const string kMinifigCol208Decal = "Menus/images/minifigs/mfDecals/minifig_col208_decal.png";
        public const string kMinifigCol249Decal = "Menus/images/minifigs/mfDecals/minifig_col249_decal.png";
        public const string kMinifigCol297Decal = "Menus/images/minifigs/mfDecals/minifig_col297_decal.png";
        public const string kMinifigCol301Decal = "Menus/images/minifigs/mfDecals/minifig_col301_decal.png";
        public const string kMinifigCol322Decal = "Menus/images/minifigs/mfDecals/minifig_col322_decal.png";
        /// <summary>
        /// Seven cty ids, all with busts.
        /// </summary>
        public const string kMinifigCty016Decal = "Menus/images/minifigs/mfDecals/minifig_cty016_decal.png";
        public const string kMinifigCty271Decal = "Menus/images/minifigs/mfDecals/minifig_cty271_decal.png";
        public const string kMinifigCty554Decal = "Menus/images/minifigs/mfDecals/minifig_cty554_decal.png";
        public const string kMinifigCty612Decal = "Menus/images/minifigs/mfDecals/minifig_cty612_decal.png";
        public const string kMinifigCty638Decal = "Menus/images/minifigs/mfDecals/minifig_cty638_decal.png";
        public const string kMinifigCty690Decal = "Menus/images/minifigs/mfDecals/minifig_cty690_decal.png";
        public const string kMinifigCty876Decal = "Menus/images/minifigs/mfDecals/minifig_cty876_decal.png";
        /// <summary>
        /// The default decal has no matching bust, so code that takes both images for one id gets
        /// only the decal for default.
        /// </summary>
        public const string kMinifigDefaultDecal = "Menus/images/minifigs/mfDecals/minifig_default_decal.png";
        /// <summary>
        /// Six njo ids have decals. The bust list has a seventh, njo412, with no decal.
        /// </summary>
        public const string kMinifigNjo106Decal = "Menus/images/minifigs/mfDecals/minifig_njo106_decal.png";
        public const string kMinifigNjo165Decal = "Menus/images/minifigs/mfDecals/minifig_njo165_decal.png";
        public const string kMinifigNjo167Decal = "Menus/images/minifigs/mfDecals/minifig_njo167_decal.png";
        public const string kMinifigNjo168Decal = "Menus/images/minifigs/mfDecals/minifig_njo168_decal.png";
        public const string kMinifigNjo186Decal = "Menus/images/minifigs/mfDecals/minifig_njo186_decal.png";
        public const string kMinifigNjo309Decal = "Menus/images/minifigs/mfDecals/minifig_njo309_decal.png";
        /// <summary>
        /// Seven pi ids. The a in pi149a is part of the id and appears in both the decal and the
        /// bust path.
        /// </summary>
        public const string kMinifigPi015Decal = "Menus/images/minifigs/mfDecals/minifig_pi015_decal.png";
        public const string kMinifigPi041Decal = "Menus/images/minifigs/mfDecals/minifig_pi041_decal.png";
        public const string kMinifigPi055Decal = "Menus/images/minifigs/mfDecals/minifig_pi055_decal.png";
        public const string kMinifigPi061Decal = "Menus/images/minifigs/mfDecals/minifig_pi061_decal.png";
        public const string kMinifigPi149aDecal = "Menus/images/minifigs/mfDecals/minifig_pi149a_decal.png";
        public const string kMinifigPi164Decal = "Menus/images/minifigs/mfDecals/minifig_pi164_decal.png";
        public const string kMinifigPi165Decal = "Menus/images/minifigs/mfDecals/minifig_pi165_decal.png";
        /// <summary>
        /// pln106 is the other decal-only id, as no minifig_pln106_bust.png constant exists.
        /// </summary>
        public const string kMinifigPln106Decal = "Menus/images/minifigs/mfDecals/minifig_pln106_decal.png";
        /// <summary>
        /// Eight sp ids from 001 to 051 with gaps, so a loop counting from 1 cannot produce these
        /// names.
        /// </summary>
        public const string kMinifigSp001Decal = "Menus/images/minifigs/mfDecals/minifig_sp001_decal.png";
        public const string kMinifigSp003Decal = "Menus/images/minifigs/mfDecals/minifig_sp003_decal.png";
        public const string kMinifigSp005Decal = "Menus/images/minifigs/mfDecals/minifig_sp005_decal.png";
        public const string kMinifigSp017Decal = "Menus/images/minifigs/mfDecals/minifig_sp017_decal.png";
        public const string kMinifigSp019Decal = "Menus/images/minifigs/mfDecals/minifig_sp019_decal.png";
        public const string kMinifigSp028Decal = "Menus/images/minifigs/mfDecals/minifig_sp028_decal.png";
        public const string kMinifigSp041Decal = "Menus/images/minifigs/mfDecals/minifig_sp041_decal.png";
        public const string kMinifigSp051Decal = "Menus/images/minifigs/mfDecals/minifig_sp051_decal.png";
        public const string kMinifigTlm125Decal = "Menus/images/minifigs/mfDecals/minifig_tlm125_decal.png";
        public const string kMinifigTlm129Decal = "Menus/images/minifigs/mfDecals/minifig_tlm129_decal.png";
        public const string kMinifigTlm175Decal = "Menus/images/minifigs/mfDecals/minifig_tlm175_decal.png";
        public const string kMinifigTrn142Decal = "Menus/images/minifigs/mfDecals/minifig_trn142_decal.png";
        /// <summary>
        /// The busts start here, in mfRenders. Their ids follow the decal list except for five that
        /// have no decal: cop014s, gl004, gl005, gl006 and njo412.
        /// </summary>
        public const string kMinifigAc013Bust = "Menus/images/minifigs/mfRenders/minifig_ac013_bust.png";
        public const string kMinifigCas001Bust = "Menus/images/minifigs/mfRenders/minifig_cas001_bust.png";
        public const string kMinifigCas022Bust = "Menus/images/minifigs/mfRenders/minifig_cas022_bust.png";
        public const string kMinifigCas032Bust = "Menus/images/minifigs/mfRenders/minifig_cas032_bust.png";
        public const string kMinifigCas034Bust = "Menus/images/minifigs/mfRenders/minifig_cas034_bust.png";
        public const string kMinifigCas105Bust = "Menus/images/minifigs/mfRenders/minifig_cas105_bust.png";
        public const string kMinifigCas249Bust = "Menus/images/minifigs/mfRenders/minifig_cas249_bust.png";
        public const string kMinifigCas332Bust = "Menus/images/minifigs/mfRenders/minifig_cas332_bust.png";
        public const string kMinifigCas403Bust = "Menus/images/minifigs/mfRenders/minifig_cas403_bust.png";
        public const string kMinifigCas503Bust = "Menus/images/minifigs/mfRenders/minifig_cas503_bust.png";
        public const string kMinifigChef005Bust = "Menus/images/minifigs/mfRenders/minifig_chef005_bust.png";
        public const string kMinifigCol005Bust = "Menus/images/minifigs/mfRenders/minifig_col005_bust.png";
        public const string kMinifigCol008Bust = "Menus/images/minifigs/mfRenders/minifig_col008_bust.png";
        public const string kMinifigCol074Bust = "Menus/images/minifigs/mfRenders/minifig_col074_bust.png";
        public const string kMinifigCol087Bust = "Menus/images/minifigs/mfRenders/minifig_col087_bust.png";
        public const string kMinifigCol135Bust = "Menus/images/minifigs/mfRenders/minifig_col135_bust.png";
        public const string kMinifigCol170Bust = "Menus/images/minifigs/mfRenders/minifig_col170_bust.png";
        public const string kMinifigCol194Bust = "Menus/images/minifigs/mfRenders/minifig_col194_bust.png";
        public const string kMinifigCol208Bust = "Menus/images/minifigs/mfRenders/minifig_col208_bust.png";
        public const string kMinifigCol249Bust = "Menus/images/minifigs/mfRenders/minifig_col249_bust.png";
        public const string kMinifigCol297Bust = "Menus/images/minifigs/mfRenders/minifig_col297_bust.png";
        public const string kMinifigCol301Bust = "Menus/images/minifigs/mfRenders/minifig_col301_bust.png";
        public const string kMinifigCol322Bust = "Menus/images/minifigs/mfRenders/minifig_col322_bust.png";
        /// <summary>
        /// Like pi149a, cop014s ends in a letter, and it has no decal counterpart.
        /// </summary>
        public const string kMinifigCop014sBust = "Menus/images/minifigs/mfRenders/minifig_cop014s_bust.png";
        public const string kMinifigCty016Bust = "Menus/images/minifigs/mfRenders/minifig_cty016_bust.png";
        public const string kMinifigCty271Bust = "Menus/images/minifigs/mfRenders/minifig_cty271_bust.png";
        public const string kMinifigCty554Bust = "Menus/images/minifigs/mfRenders/minifig_cty554_bust.png";
        public const string kMinifigCty612Bust = "Menus/images/minifigs/mfRenders/minifig_cty612_bust.png";
        public const string kMinifigCty638Bust = "Menus/images/minifigs/mfRenders/minifig_cty638_bust.png";
        public const string kMinifigCty690Bust = "Menus/images/minifigs/mfRenders/minifig_cty690_bust.png";
        public const string kMinifigCty876Bust = "Menus/images/minifigs/mfRenders/minifig_cty876_bust.png";
        /// <summary>
        /// The bust keeps the minifig spelling, unlike its decal kMinfigGen047Decal.
        /// </summary>
        public const string kMinifigGen047Bust = "Menus/images/minifigs/mfRenders/minifig_gen047_bust.png";
        /// <summary>
        /// gl004 to gl006 exist only as busts, with no decal constants for these ids.
        /// </summary>
        public const string kMinifigGl004Bust = "Menus/images/minifigs/mfRenders/minifig_gl004_bust.png";
        public const string kMinifigGl005Bust = "Menus/images/minifigs/mfRenders/minifig_gl005_bust.png";
        public const string kMinifigGl006Bust = "Menus/images/minifigs/mfRenders/minifig_gl006_bust.png";
        public const string kMinifigNjo106Bust = "Menus/images/minifigs/mfRenders/minifig_njo106_bust.png";
        public const string kMinifigNjo165Bust = "Menus/images/minifigs/mfRenders/minifig_njo165_bust.png";
        public const string kMinifigNjo167Bust = "Menus/images/minifigs/mfRenders/minifig_njo167_bust.png";
        public const string kMinifigNjo168Bust = "Menus/images/minifigs/mfRenders/minifig_njo168_bust.png";
        public const string kMinifigNjo186Bust = "Menus/images/minifigs/mfRenders/minifig_njo186_bust.png";
        public const string kMinifigNjo309Bust = "Menus/images/minifigs/mfRenders/minifig_njo309_bust.png";
        /// <summary>
        /// njo412 has a bust but no decal, unlike the other six njo ids, which have both.
        /// </summary>
        public const string kMinifigNjo412Bust = "Menus/images/minifigs/mfRenders/minifig_njo412_bust.png";
        public const string kMinifigPi015Bust = "Menus/images/minifigs/mfRenders/minifig_pi015_bust.png";
        public const string kMinifigPi041Bust = "Menus/images/minifigs/mfRenders/minifig_pi041_bust.png";
        public const string kMinifigPi055Bust = "Menus/images/minifigs/mfRenders/minifig_pi055_bust.png";
        public const string kMinifigPi061Bust = "Menus/images/minifigs/mfRenders/minifig_pi061_bust.png";
        public const string kMinifigPi149aBust = "Menus/images/minifigs/mfRenders/minifig_pi149a_bust.png";
        public const string kMinifigPi164Bust = "Menus/images/minifigs/mfRenders/minifig_pi164_bust.png";
        public const string kMinifigPi165Bust = "Menus/images/minifigs/mfRenders/minifig_pi165_bust.png";
        public const string kMinifigSp001Bust = "Menus/images/minifigs/mfRenders/minifig_sp001_bust.png";
        public const string kMinifigSp003Bust = "Menus/images/minifigs/mfRenders/minifig_sp003_bust.png";
        public const string kMinifigSp005Bust = "Menus/images/minifigs/mfRenders/minifig_sp005_bust.png";
        public const string kMinifigSp017Bust = "Menus/images/minifigs/mfRenders/minifig_sp017_bust.png";
        public const string kMinifigSp019Bust = "Menus/images/minifigs/mfRenders/minifig_sp019_bust.png";
        public const string kMinifigSp028Bust = "Menus/images/minifigs/mfRenders/minifig_sp028_bust.png";
        public const string kMinifigSp041Bust = "Menus/images/minifigs/mfRenders/minifig_sp041_bust.png";
        public const string kMinifigSp051Bust = "Menus/images/minifigs/mfRenders/minifig_sp051_bust.png";
        public const string kMinifigTlm125Bust = "Menus/images/minifigs/mfRenders/minifig_tlm125_bust.png";
        public const string kMinifigTlm129Bust = "Menus/images/minifigs/mfRenders/minifig_tlm129_bust.png";
        public const string kMinifigTlm175Bust = "Menus/images/minifigs/mfRenders/minifig_tlm175_bust.png";
        /// <summary>
        /// This is the last bust. Adding a minifig with both images takes one line in each group
        /// with the same id segment, or the two counts stay unequal.
        /// </summary>
        public const string kMinifigTrn142Bust = "Menus/images/minifigs/mfRenders/minifig_trn142_bust.png";
    }
}
