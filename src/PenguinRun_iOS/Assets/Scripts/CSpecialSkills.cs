/*
 * Lists the character skills and turns each one into a translated description. getCurrentSkillType
 * finds the selected character's skill through CShopPage.skillTypes, which is indexed by character
 * index.
 */
using UnityEngine;
public class CSpecialSkills : MonoBehaviour {
	
    
    
    /// <summary>
    /// Each character's skill is picked by name in CShopPage.skillTypes, so the order declared here
    /// is not the character order.
    /// </summary>
    public enum SkillType{
        NONE,
        COINSX5_IN_BLACKHOLE,
        ANTI_FORK,
        RANDOM_ANTI,
        ROPE_HIGHER,
        EASIER,
        SLOW_WATER_FLOOD_IN_BLACKHOLE,
        HEAD_START,
        GET_JETPACK_WITH_HELMET,
        TRIPLE_COINS,
        DOUBLE_COINS,
        MORE_ROCKETS,
        MORE_HELMET,
        HELMET_START,
        MORE_BLACKHOLES,
        HARDER_LEVEL_AT_START,
        FREE_RELIFE_ONCE,
        CHEAPER_RELIFE,
        ANTI_VENOM,
        SLOW_WATER,
        ANTI_BOOMS,
        MORE_CHEESE,
        ANTI_ANIMALS,
        REVIVE_WITH_CHEESE
    }
	/// <summary>
	/// Translation keys are English phrases passed to Lean.LeanLocalization. Any type without a
	/// branch, such as NONE, returns the empty string.
	/// </summary>
	public static string DescriptionForSkillType(SkillType type)
    {
        string str="";
        // Each branch is an exact equality test on a distinct value, so the order of the chain
        // does not change the result.
        if(type==CSpecialSkills.SkillType.DOUBLE_COINS)
        {
            str=Lean.LeanLocalization.GetTranslationText("Double coins");
        }else if(type==CSpecialSkills.SkillType.SLOW_WATER)
        {
            str=Lean.LeanLocalization.GetTranslationText("Slower water flood");
        }else if(type==CSpecialSkills.SkillType.TRIPLE_COINS)
        {
            str=Lean.LeanLocalization.GetTranslationText("Triple coins");
        }else if(type==CSpecialSkills.SkillType.MORE_ROCKETS)
        {
            str=Lean.LeanLocalization.GetTranslationText("Greater chance to see jetpack");
        }else if(type==CSpecialSkills.SkillType.MORE_HELMET)
        {
            str=Lean.LeanLocalization.GetTranslationText("Greater chance to see helmet");
        }else if(type==CSpecialSkills.SkillType.HELMET_START)
        {
            str=Lean.LeanLocalization.GetTranslationText("Get a helmet in every start");
        }else if(type==CSpecialSkills.SkillType.MORE_BLACKHOLES)
        {
            str=Lean.LeanLocalization.GetTranslationText("Greater chance to see blackhole");
        }else if(type==CSpecialSkills.SkillType.HARDER_LEVEL_AT_START)
        {
            str=Lean.LeanLocalization.GetTranslationText("HARD MODE! Chance to get 5x coins");
        }else if(type==CSpecialSkills.SkillType.FREE_RELIFE_ONCE)
        {
            str=Lean.LeanLocalization.GetTranslationText("Revive for free in the first death!");
        }else if(type==CSpecialSkills.SkillType.CHEAPER_RELIFE)
        {
            str=Lean.LeanLocalization.GetTranslationText("Revive cheaper");
        }else if(type==CSpecialSkills.SkillType.ANTI_VENOM)
        {
            str=Lean.LeanLocalization.GetTranslationText("ANTI VENOM");
        }else if(type==CSpecialSkills.SkillType.ANTI_BOOMS)
        {
            str=Lean.LeanLocalization.GetTranslationText("ANTI BOOMS & FORKS");
        }else if(type==CSpecialSkills.SkillType.COINSX5_IN_BLACKHOLE)
        {
            str=Lean.LeanLocalization.GetTranslationText("x10 Coins get in blackhole");
        }else if(type==CSpecialSkills.SkillType.ANTI_FORK)
        {
            str=Lean.LeanLocalization.GetTranslationText("ANTI FORKS");
        }else if(type==CSpecialSkills.SkillType.RANDOM_ANTI)
        {
            str=Lean.LeanLocalization.GetTranslationText("Chance to avoid dangers");
        }else if(type==CSpecialSkills.SkillType.ROPE_HIGHER)
        {
            str=Lean.LeanLocalization.GetTranslationText("Jump higher on ropes");
        }else if(type==CSpecialSkills.SkillType.EASIER)
        {
            str=Lean.LeanLocalization.GetTranslationText("Game gets a bit easier");
        }else if(type==CSpecialSkills.SkillType.SLOW_WATER_FLOOD_IN_BLACKHOLE)
        {
            str=Lean.LeanLocalization.GetTranslationText("Slower water flood in blackholes");
        }else if(type==CSpecialSkills.SkillType.HEAD_START)
        {
            str=Lean.LeanLocalization.GetTranslationText("Jump higher on the starting rope");
        }else if(type==CSpecialSkills.SkillType.GET_JETPACK_WITH_HELMET)
        {
            str=Lean.LeanLocalization.GetTranslationText("Jetpack comes with a extra helmet!");
        }else if(type==CSpecialSkills.SkillType.MORE_CHEESE)
        {
            str=Lean.LeanLocalization.GetTranslationText("Get more cheese!");
        }else if(type==CSpecialSkills.SkillType.ANTI_ANIMALS)
        {
            str=Lean.LeanLocalization.GetTranslationText("Mouse and cockroach won't hurt it.");
        }else if(type==CSpecialSkills.SkillType.REVIVE_WITH_CHEESE)
        {
            str=Lean.LeanLocalization.GetTranslationText("Reviving with 3 pieces of cheese!");
        }
        return str;
        
        
    }
    
    /// <summary>
    /// Reads playerData.selectedChar as a character index. A value at or beyond the length of the
    /// skill table gives NONE instead of an out-of-range read.
    /// </summary>
    public static SkillType getCurrentSkillType()
    {
        if(CShopPage.skillTypes.Length>PersistentSingleton<CLogicController>.Instance.playerData.selectedChar)
        {
            return CShopPage.skillTypes[PersistentSingleton<CLogicController>.Instance.playerData.selectedChar];
        }
        return CSpecialSkills.SkillType.NONE;
    }
    
	void Start () {
	
	}
	void Update () {
	
	}
}
