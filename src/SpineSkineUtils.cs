/*
 * Builds composite Spine skins by copying a base skin, merging further skins onto the copy, then
 * applying it to the skeleton. CharacterSkinData supplies the names: region picks the background,
 * uniform picks the uniform, breast and default helmet skins, and the base skin id picks a gender.
 * Merges run in order, and a later skin overwrites earlier attachments with the same slot and
 * name, so the last merged piece wins.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;

public static class SpineSkineUtils
{
    private const string HELICOPTER_BASE_SKIN_ID = "figure-big2";
    /// <summary>
    /// GetStaffGender lists this id as male, so helicopter figures always get the male breast skin.
    /// </summary>
    private const string HELICOPTER_BASE_CHARACTER_SKIN_ID = "figure1";
    private const string TRUCK_BASE_SKIN_ID = "figure-big1";

    public static void SetHelicopterSkin(SkeletonAnimation skeletonAnimation, CharacterSkinData data)
    {
        Skin baseSkin;
        Skin commonSkin;
        Skin backgroundSkin;

        string gender;
        Skin genderSkin;

        string helmetId;
        Skin helmetSkin;

        // Every name looked up here must exist in the skeleton data: FindSkin gives null for an
        // unknown name, and CopySkin or MergeSkins then throw a NullReferenceException.
        backgroundSkin = skeletonAnimation.skeleton.data.FindSkin(GetBossSkin(data.region));
        baseSkin = CopySkin(backgroundSkin);

        // uniform
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(GetUniformId(data.uniform));
        // Order matters: the uniform overwrites matching background attachments, then the
        // helicopter base and character skins overwrite those in turn.
        MergeSkins(commonSkin, baseSkin);

        // base
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(HELICOPTER_BASE_SKIN_ID);
        MergeSkins(commonSkin, baseSkin);

        // clothes
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(HELICOPTER_BASE_CHARACTER_SKIN_ID);
        MergeSkins(commonSkin, baseSkin);

        gender = GetStaffGender(HELICOPTER_BASE_CHARACTER_SKIN_ID);
        // e.g. gender "male" with Uniform2 looks up "breast-male-u2".
        genderSkin = skeletonAnimation.skeleton.data.FindSkin(string.Format("breast-{0}-{1}", gender, GetUniformIdShort(data.uniform)));
        MergeSkins(genderSkin, baseSkin);

        // helmet
        helmetId = GetHelmetId(CharacterHelmetId.Default, data.uniform);
        helmetSkin = skeletonAnimation.skeleton.data.FindSkin(helmetId);
        MergeSkins(helmetSkin, baseSkin);

        skeletonAnimation.skeleton.SetSkin(baseSkin);
    }

    public static void SetTruckSkin(SkeletonAnimation skeletonAnimation, CharacterSkinData data)
    {
        Skin baseSkin;
        Skin commonSkin;
        Skin backgroundSkin;

        string gender;
        Skin genderSkin;

        backgroundSkin = skeletonAnimation.skeleton.data.FindSkin(GetBossSkin(data.region));
        baseSkin = CopySkin(backgroundSkin);

        // uniform
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(GetUniformId(data.uniform));
        MergeSkins(commonSkin, baseSkin);

        // base
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(TRUCK_BASE_SKIN_ID);
        MergeSkins(commonSkin, baseSkin);

        // GetDriverGender("figure-big1") returns "female", so a truck with Uniform1 merges
        // "breast-female-u1"; the truck gets no clothes or helmet layers.
        gender = GetDriverGender(TRUCK_BASE_SKIN_ID);
        genderSkin = skeletonAnimation.skeleton.data.FindSkin(string.Format("breast-{0}-{1}", gender, GetUniformIdShort(data.uniform)));
        MergeSkins(genderSkin, baseSkin);

        skeletonAnimation.skeleton.SetSkin(baseSkin);
    }

    public static void SetStaffSkin(SkeletonAnimation skeletonAnimation, CharacterSkinData data)
    {
        SetStaffSkin(skeletonAnimation.skeleton, data);
    }

    public static void SetStaffSkin(Skeleton skeleton, CharacterSkinData data)
    {
        Skin baseSkin;
        Skin commonSkin;

        string gender;
        Skin genderSkin;

        string helmetId;
        Skin helmetSkin;

        // base
        baseSkin = CopySkin(skeleton.data.FindSkin(data.character));

        // uniform
        commonSkin = skeleton.data.FindSkin(GetUniformId(data.uniform));
        // Unlike the vehicle builds this starts from the character's own skin, not a boss
        // background; e.g. character "figure2", Uniform1 and helmet Gold merge uniform1,
        // breast-male-u1 and helmet-gold onto a copy of figure2.
        MergeSkins(commonSkin, baseSkin);

        gender = GetStaffGender(data.character);
        genderSkin = skeleton.data.FindSkin(string.Format("breast-{0}-{1}", gender, GetUniformIdShort(data.uniform)));
        MergeSkins(genderSkin, baseSkin);

        // helmet
        helmetId = GetHelmetId(data.helmet, data.uniform);
        helmetSkin = skeleton.data.FindSkin(helmetId);
        MergeSkins(helmetSkin, baseSkin);

        skeleton.SetSkin(baseSkin);
    }

    public static void SetDriverSkin(SkeletonAnimation skeletonAnimation, CharacterSkinData data, string baseSkinId)
    {
        Skin baseSkin;
        Skin commonSkin;

        string gender;
        Skin genderSkin;

        // base
        baseSkin = CopySkin(skeletonAnimation.skeleton.data.FindSkin(baseSkinId));

        // uniform
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(GetUniformId(data.uniform));
        MergeSkins(commonSkin, baseSkin);

        // baseSkinId alone decides gender: "figure-big2" and "figure-big3" are male, any other id
        // is female.
        gender = GetDriverGender(baseSkinId);
        genderSkin = skeletonAnimation.skeleton.data.FindSkin(string.Format("breast-{0}-{1}", gender, GetUniformIdShort(data.uniform)));
        MergeSkins(genderSkin, baseSkin);

        skeletonAnimation.skeleton.SetSkin(baseSkin);
    }

    public static void SetBossSkin(SkeletonAnimation skeletonAnimation, CharacterSkinData data)
    {
        Skin baseSkin;
        Skin commonSkin;
        Skin backgroundSkin;

        // backgroundSkin
        backgroundSkin = skeletonAnimation.skeleton.data.FindSkin(GetBossSkin(data.region));
        // Bosses get only the region background plus the uniform, with no gender or helmet layers.
        baseSkin = CopySkin(backgroundSkin);

        // uniform
        commonSkin = skeletonAnimation.skeleton.data.FindSkin(GetUniformId(data.uniform));
        MergeSkins(commonSkin, baseSkin);

        skeletonAnimation.skeleton.SetSkin(baseSkin);
    }

    // Each setter merges into a copy of its base skin: the skins found in the data are shared by
    // every skeleton of that data, so they stay as they are.
    private static Skin CopySkin(Skin skin)
    {
        Skin copy = new Skin(skin.Name);
        MergeSkins(skin, copy);
        return copy;
    }

    /// <summary>
    /// Writes each attachment into merged under the same slot-and-name key, replacing any entry
    /// already there; the Attachment objects are shared, not cloned, so built skins refer to the
    /// data's attachments.
    /// </summary>
    private static void MergeSkins(Skin skin, Skin merged)
    {
        foreach (KeyValuePair<Skin.AttachmentKeyTuple, Attachment> entry in skin.Attachments)
        {
            merged.Attachments[entry.Key] = entry.Value;
        }
    }

    private static string GetBossSkin(LocalizationRegionId id)
    {
        switch (id)
        {
            case LocalizationRegionId.World:
                return "figure-boss1";
            case LocalizationRegionId.Asia:
                return "figure-boss2";
        }
        // Regions without a case also get "figure-boss1", the World background.
        return "figure-boss1";
    }

    private static string GetUniformId(CharacterUniformId id)
    {
        switch (id)
        {
            // None counts as Uniform1, here and in GetUniformIdShort, so an unset uniform uses the
            // uniform1 and u1 skin names.
            case CharacterUniformId.None:
            case CharacterUniformId.Uniform1:
                return "uniform1";
            case CharacterUniformId.Uniform2:
                return "uniform2";
            case CharacterUniformId.Uniform3:
                return "uniform3";
        }

        return "uniform1";
    }

    private static string GetUniformIdShort(CharacterUniformId id)
    {
        switch (id)
        {
            case CharacterUniformId.None:
            case CharacterUniformId.Uniform1:
                return "u1";
            case CharacterUniformId.Uniform2:
                return "u2";
            case CharacterUniformId.Uniform3:
                return "u3";
        }

        return "u1";
    }

    private static string GetStaffGender(string skinId)
    {
        // Only figure1, figure2, figure3 and figure7 are male; any other id, a misspelt one
        // included, gives "female".
        switch (skinId)
        {
            case HELICOPTER_BASE_CHARACTER_SKIN_ID:
            case "figure2":
            case "figure3":
            case "figure7":
                return "male";
        }

        return "female";
    }

    private static string GetDriverGender(string skinId)
    {
        switch (skinId)
        {
            case HELICOPTER_BASE_SKIN_ID:
            case "figure-big3":
                return "male";
        }

        return "female";
    }

    private static string GetHelmetId(CharacterHelmetId helmetId, CharacterUniformId uniformId)
    {
        switch (helmetId)
        {
            // None and Default give the helmet that matches the uniform, e.g. "helmet-u2" for
            // Uniform2; the bronze, silver and gold helmets ignore the uniform.
            case CharacterHelmetId.None:
            case CharacterHelmetId.Default:
                return string.Format("helmet-{0}", GetUniformIdShort(uniformId));
            case CharacterHelmetId.Bronze:
                return "helmet-bronze";
            case CharacterHelmetId.Silver:
                return "helmet-silver";
            case CharacterHelmetId.Gold:
                return "helmet-gold";
        }

        // Helmet values without a case fall back the same way as Default.
        return string.Format("helmet-{0}", GetUniformIdShort(uniformId));
    }
}
