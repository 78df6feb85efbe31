/*
 * Maps each ResourceIndex value to a path string in an inspector-filled array and loads that asset
 * through Unity's Resources.Load. Awake stores the instance in the static mSelf, and the static
 * getters go through it, so they can only be called after Awake has run. Each getter turns the
 * enum into a path with GetPathForIndex, which strips the file extension and swaps backslashes for
 * forward slashes. The enum order and the m_Resources order must match, because the enum's integer
 * value is used directly as the array index.
 */
using UnityEngine;

public class ResourcePathList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static getter dereferences it, so a call made before any Awake has run
    /// throws a NullReferenceException.
    /// </summary>
    public static ResourcePathList mSelf;
    /// <summary>
    /// Members take default numbering from 0, so Additive_Masses_Mission2_SpiralUniverse_mat reads
    /// m_Resources[0], the next member reads [1], and so on; inserting or reordering a member
    /// shifts the entry read by every later member.
    /// </summary>
    public enum ResourceIndex
    {
        Additive_Masses_Mission2_SpiralUniverse_mat,
        Additive_Masses_Mission32_LargeWhiteStar_mat,
        Additive_Nebulae_Mission10_GradientYellowAndGreenNebula_mat,
        Additive_Nebulae_Mission12_GlossyYellowAndGreenGradientNebula_mat,
        Additive_Nebulae_Mission13_GlossyOrangeAndRedGradient_mat,
        Additive_Nebulae_Mission14_OrangeAndRedGradient_mat,
        Additive_Nebulae_Mission15_OrangeAndGreenGradientNebula_mat,
        Additive_Nebulae_Mission18_YellowNebula_mat,
        Additive_Nebulae_Mission19_YellowOrangeGradientNebula_mat,
        Additive_Nebulae_Mission21_OrangeNebulaGradient_mat,
        Additive_Nebulae_Mission23_YellowOrangeGradient_mat,
        Additive_Nebulae_Mission24_BlueAndPurpleNebula_mat,
        Additive_Nebulae_Mission25_PurpleAndWhiteNebulaGradient_mat,
        Additive_Nebulae_Mission26_GlossyBlueNebula_mat,
        Additive_Nebulae_Mission27_VerticalPurpleNebula_mat,
        Additive_Nebulae_Mission28_FluffyPurpleNebula_mat,
        Additive_Nebulae_Mission29_FluffyPurpleNebula_mat,
        Additive_Nebulae_Mission2_LightAndDarkBlueNebula_mat,
        Additive_Nebulae_Mission31_StringyNebula_mat,
        Additive_Nebulae_Mission34_LightBlueNebula_mat,
        Additive_Nebulae_Mission35_LightBlueNebula_mat,
        Additive_Nebulae_Mission36_YellowNebula_mat,
        Additive_Nebulae_Mission37_YellowNebula_mat,
        Additive_Nebulae_Mission38_BlueNebula_mat,
        Additive_Nebulae_Mission39_WhiteAndBlueNebula_mat,
        Additive_Nebulae_Mission40_YellowNebula_mat,
        Additive_Nebulae_Mission41_YellowNebula_mat,
        Additive_Nebulae_Mission42_YellowNebula_mat,
        Additive_Nebulae_Mission43_YellowNebula_mat,
        Additive_Nebulae_Mission46_GrayAndTealNebula_mat,
        Additive_Nebulae_Mission48_YellowAndRedNebula_mat,
        Additive_Nebulae_Mission7_GradientYellowAndOrangeNebula_mat,
        Additive_Nebulae_Mission8_GradientYellowAndOrangeNebula_mat,
        Additive_Nebulae_Mission9_GradientYellowAndRedNebula_mat,
        Additive_Stars_BaseStarsThinnedx1_mat,
        Additive_Stars_BaseStarsThinnedx2_mat,
        Additive_Stars_BaseStarsThinnedx3_mat,
        Additive_Stars_BaseStarsThinnedx4_mat,
        Opaque_BaseStars_mat,
        Opaque_Mission13_OrangeStars_mat,
        Opaque_Mission14_OrangeStars_mat,
        Opaque_Mission15_WhiteStars_mat,
        Opaque_Mission16_BrightGreenStarfield_mat,
        Opaque_Mission17_GreenStars_mat,
        Opaque_Mission18_ThickStars_mat,
        Opaque_Mission19_ThickStarsDistant_mat,
        Opaque_Mission20_ThinStars_mat,
        Opaque_Mission21_ThinStars_mat,
        Opaque_Mission23_ThinStars_mat,
        Opaque_Mission24_Bluestars_mat,
        Opaque_Mission25_BluePurpleStarsGradient_mat,
        Opaque_Mission26_ThinStars_mat,
        Opaque_Mission27_BrightStars_mat,
        Opaque_Mission28_BrightPurpleStars_mat,
        Opaque_Mission29_PurpleStars_mat,
        Opaque_Mission30_DarkBlueIndoor_mat,
        Opaque_Mission31_FusciaGalaxy_mat,
        Opaque_Mission32_PartialFusciaGalaxy_mat,
        Opaque_Mission34_ThinStars_mat,
        Opaque_Mission35_ThinStars_mat,
        Opaque_Mission36_ThinStars_mat,
        Opaque_Mission37_ThinStars_mat,
        Opaque_Mission38_Stars_mat,
        Opaque_Mission39_Stars_mat,
        Opaque_Mission3_BlueStarfield_mat,
        Opaque_Mission40_stars_mat,
        Opaque_Mission41_Stars_mat,
        Opaque_Mission42_Stars_mat,
        Opaque_Mission43_Stars_mat,
        Opaque_Mission44_Stars_mat,
        Opaque_Mission45_Stars_mat,
        Opaque_Mission46_Stars_mat,
        Opaque_Mission47_Stars_mat,
        Opaque_Mission48_Stars_mat,
        Opaque_Mission4_BlueAndGreenStarField_mat,
        Opaque_Mission5_BrightYellowStarfield_mat,
        Opaque_Mission6_StarsAndPlanet_mat,
        Opaque_Mission7_YellowStars_mat,
        Planet_Managers_PF_BrightFushiaSunManager_prefab,
        Planet_Managers_PF_DarkSunManager_prefab,
        Planet_Managers_PF_EarthManager_prefab,
        Planet_Managers_PF_LargeBrightSunManager_prefab,
        Planet_Managers_PF_PaleIcePlanetManager_prefab,
        Planet_Managers_PF_PurpleIcePlanetManager_prefab,
        Transparent_Masses_Mission11_LargeYellowStar_mat,
        Transparent_Masses_Mission20_LargeYellowStar_mat,
        Transparent_Masses_Mission40_YellowStar_mat,
        Transparent_Stars_Mission15_AsteroidField_mat,
        Transparent_Stars_Mission17_SpiralNebula_mat,
        Transparent_Stars_Mission21_AsteroidField_mat,
        Transparent_Stars_Mission35_AsteroidField_mat,
        Transparent_Stars_Mission39_AsteroidField_mat,
        Transparent_Stars_Mission3_Asteroidfield_mat,
        Transparent_Stars_Mission45_AsteroidField_mat,
        Transparent_Stars_Mission46_AsteroidField_mat,
        Transparent_Stars_Mission47_AsteroidField_mat,
        Transparent_Stars_Mission9_AsteroidField_mat,
        Transparent_Stars_ScatteredAsteroids_mat
    }
    /// <summary>
    /// Asset paths that still carry a file extension and may use backslash separators; the array
    /// needs at least one entry per enum member, or the last members index past its end and throw.
    /// </summary>
    public string[] m_Resources;
    private void Awake()
    {
        mSelf = this;
    }
    /// <summary>
    /// Returns the asset untyped; Resources.Load yields null when nothing exists at the path.
    /// </summary>
    public static Object GetObject(ResourceIndex index)
    {
        return Resources.Load(mSelf.GetPathForIndex(index));
    }
    public static Material GetMaterial(ResourceIndex index)
    {
        // The as cast gives null, rather than throwing, when the asset at that path is not a
        // Material.
        return Resources.Load(mSelf.GetPathForIndex(index)) as Material;
    }
    public static Texture2D GetTexture2D(ResourceIndex index)
    {
        // Same pattern as GetMaterial, with null for any asset that is not a Texture2D.
        return Resources.Load(mSelf.GetPathForIndex(index)) as Texture2D;
    }
    /// <summary>
    /// Resources.Load wants a path without an extension and with forward slashes. Example:
    /// "Stars\\Opaque\\BaseStars.mat" becomes "Stars\\Opaque\\BaseStars" and then
    /// "Stars/Opaque/BaseStars".
    /// </summary>
    public string GetPathForIndex(ResourceIndex index)
    {
        string path = m_Resources[(int)index];

        // Cuts at the last dot, so only the final extension is dropped even when a folder name
        // contains a dot; a path with no dot gives LastIndexOf -1, and Substring then throws.
        path = path.Substring(0, path.LastIndexOf("."));
        // Backslashes are turned into forward slashes because Resources.Load separates folders
        // with forward slashes.
        path = path.Replace("\\", "/");

        return path;
    }
}
