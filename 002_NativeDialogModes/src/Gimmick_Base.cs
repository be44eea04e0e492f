/*
 * Common base for gimmicks. SetUp stores a Gimmick parameter record and copies its four typed
 * slots into float fields, which derived gimmicks read through the getters. A field whose type
 * appears in no slot stays at 0. CreateEffect spawns a numbered effect prefab through the shared
 * resource and scene singletons.
 */
using UnityEngine;

public class Gimmick_Base : MonoBehaviour
{
	public bool IsWall;
	public bool IsAlwaysActive = true;

	/// <summary>
	/// The raw parameter record; derived classes read values that have no getter from it, such as
	/// HitEffectID and MonsterID.
	/// </summary>
	private Gimmick mParameter;

	private float mAttackDamage;
	private float mAttackDamagePerSecond;
	private float mStanSeconds;
	private float mProbability;
	private float mHealthRecorvery;
	private float mCoolTime;
	private float mDuration;
	private float mSpeed;
	private float mMoveRange;
	private float mAttackRange;
	private float mRange;

	public Gimmick GetParameter ()
	{
		return mParameter;
	}

	public float GetAttackDamage ()
	{
		return mAttackDamage;
	}

	public float GetAttackDamagePerSecond ()
	{
		return mAttackDamagePerSecond;
	}

	public float GetStanSeconds ()
	{
		return mStanSeconds;
	}

	public float GetProbability ()
	{
		return mProbability;
	}

	public float GetHealthRecovery ()
	{
		return mHealthRecorvery;
	}

	public float GetCoolTime ()
	{
		return mCoolTime;
	}

	public float GetDuration ()
	{
		return mDuration;
	}

	public float GetSpeed ()
	{
		return mSpeed;
	}

	public float GetMoveRange ()
	{
		return mMoveRange;
	}
	
	public float GetAttackRange ()
	{
		return mAttackRange;
	}
	
	public float GetRange ()
	{
		return mRange;
	}

	/// <summary>
	/// Must run before derived code reads any getter. Slots are applied in order 1 to 4, so if two
	/// slots share a type, the later value wins.
	/// </summary>
	public virtual void SetUp (Gimmick iGimmick)
	{
		mParameter = iGimmick;

		UpdateParam (mParameter.ParameterType1, mParameter.Parameter1);
		UpdateParam (mParameter.ParameterType2, mParameter.Parameter2);
		UpdateParam (mParameter.ParameterType3, mParameter.Parameter3);
		UpdateParam (mParameter.ParameterType4, mParameter.Parameter4);
	}

	/// <summary>
	/// Only the field matching iType receives iParam, and every other field is reassigned its own
	/// value. NONE leaves all fields untouched.
	/// </summary>
	private void UpdateParam (Gimmick.ParameterType iType, float iParam)
	{
		if (iType != Gimmick.ParameterType.NONE)
		{
			mAttackDamage		= iType == Gimmick.ParameterType.AD				 ? iParam : mAttackDamage;
			mAttackDamagePerSecond = iType == Gimmick.ParameterType.AD_PER_SECOND ? iParam : mAttackDamagePerSecond;
			mStanSeconds		= iType == Gimmick.ParameterType.STAN			 ? iParam : mStanSeconds;
			mProbability		= iType == Gimmick.ParameterType.PROBABILITY	 ? iParam : mProbability;
			mHealthRecorvery	= iType == Gimmick.ParameterType.HEALTH_RECOVERY ? iParam : mHealthRecorvery;
			mCoolTime			= iType == Gimmick.ParameterType.COOLTIME		 ? iParam : mCoolTime;
			mDuration			= iType == Gimmick.ParameterType.DURATION		 ? iParam : mDuration;
			mSpeed				= iType == Gimmick.ParameterType.SPEED			 ? iParam : mSpeed;
			mMoveRange			= iType == Gimmick.ParameterType.MOVE_RANGE		 ? iParam : mMoveRange;
			mAttackRange		= iType == Gimmick.ParameterType.ATTACK_RANGE	 ? iParam : mAttackRange;
			mRange				= iType == Gimmick.ParameterType.RANGE			 ? iParam : mRange;
		}
	}

	protected Transform CreateEffect (int iID, Vector3 iPosition)
	{
		// The ID is zero-padded to three digits, so 7 becomes "Effect_007", which is loaded from
		// the "GimmickEffects/" folder.
		string file = string.Format("Effect_{0:000}", iID);

		var res = ST_Singleton<ST_Resources>.GetInstance();
		var obj = res.Get<Transform>("GimmickEffects/" + file);

		var ssm = ST_Singleton<ST_SceneManager>.GetInstance();
		var effect = ssm.Instantiate<Transform>(obj, iPosition, Quaternion.identity);

		return effect;
	}
}
