/*
 * Holds the skill list loaded into List and builds an ID lookup of it in Initialize for GetSkill.
 * It also turns skill IDs into game string keys for names and descriptions.
 */
using System;
using UnityEngine;

/// <summary>
/// スキル一覧シングルトン.
/// </summary>
public class Skills : ST_XMLSingleton<Skills>
{
	#region プロパティとフィールド

	[Serializable]
	private class SkillDictionary : ST_IdentifiableMap<int, Skill>
	{
		public SkillDictionary(Skill[] iList, int iInvalidID) : base(iList, iInvalidID) { }
	}

	/// <summary>名前キー.</summary>
	private const string NAME_FORMAT = "Skill_Name_{0:000}";

	/// <summary>説明キー.</summary>
	private const string DESCRIPTION_FORMAT = "Skill_Description_{0:000}";

	/// <summary>スキルリスト.</summary>
	public Skill[] List;

	/// <summary>スキルマップ.</summary>
	private SkillDictionary mSkillMap;

	#endregion

	#region Public メソッド

	/// <summary>スキルリスト取得.</summary>
	public Skill[] GetSkills()
	{
		// Returns the array itself, not a copy, so changes to it change the loaded list.
		return this.List;
	}

	/// <summary>スキル取得. Unknown IDs give null.</summary>
	public Skill GetSkill(int iID)
	{
		// The map exists only after Initialize, so this call fails on null before then.
		return this.mSkillMap.Get(iID);
	}

	/// <summary>スキル名取得.</summary>
	public static string GetName(int iID)
	{
		// The ID is zero-padded to three digits, e.g. 7 gives the key Skill_Name_007.
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(NAME_FORMAT, iID));
	}

	/// <summary>スキル説明取得.</summary>
	public static string GetDescription(int iID)
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(DESCRIPTION_FORMAT, iID));
	}

	#endregion

	#region 初期化

	protected override void Initialize()
	{
		this.mSkillMap = new SkillDictionary(this.List, 0);
	}

	#endregion
}
