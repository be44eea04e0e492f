/*
 * Plants the player's feet on wall geometry through Animator IK, and skips this while a scene
 * change is under way. SetupFootPlanting picks a blend weight from the current and next animator
 * states. It then casts a short forward ray through each foot against the wall layer. On a hit,
 * FixFoot pins that foot to the surface and turns its up axis to the surface normal.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class PlayerIK : MonoBehaviour {

	private Animator mAnimator;

	#region LEGACY

	public float leftHandWeightPosition = 1.0f;
	public float leftHandWeightRotation = 1.0f;

	public float rightHandWeightPosition = 1.0f;
	public float rightHandWeightRotation = 1.0f;
	#endregion

	/// <summary>
	/// IsName compares full state paths, so each name carries its layer prefix.
	/// </summary>
	private bool IsFootPlantMotion(AnimatorStateInfo iState) {
		//タイトル モーション
		if (iState.IsName ("Base Layer.Idle")) {
			return true;
		}
		//タイトル モーション
		if (iState.IsName ("Base Layer.LookAround")) {
			return true;
		}
		//ジャンプ モーション
		if (iState.IsName ("Base Layer.JumpStart")) {
			return true;
		}
		//着地 モーション
		if (iState.IsName ("Base Layer.Landing")) {
			return true;
		}
		//回避 モーション
		if (iState.IsName ("Base Layer.Dodge")) {
			return true;
		}

		return false;
	}

	protected void FixFoot(AvatarIKGoal footGoal, RaycastHit hit,float weight) 	{
		// Offsets the target along the normal by the avatar's foot-sole height so the sole rests
		// on the surface.
		mAnimator.SetIKPosition (footGoal, hit.point + hit.normal * mAnimator.leftFeetBottomHeight);
		mAnimator.SetIKPositionWeight (footGoal, weight);

		Quaternion rotation = mAnimator.GetIKRotation (footGoal);

		Vector3 IKUp = rotation * Vector3.up;//足のマッスルの持つ現在のアップベクトル
		// Turns the foot's current up axis onto the normal on top of the animated rotation, which
		// keeps the foot's heading.
		rotation = Quaternion.FromToRotation(IKUp,hit.normal) * rotation;
		mAnimator.SetIKRotation (footGoal, rotation);
		mAnimator.SetIKRotationWeight (footGoal, weight);
	}

	// 足設置セットアップ
	protected void SetupFootPlanting() {
		float leftWeight = 0f;
		float rightWeight = 0f;

		//現在のアニメーションとその次のアニメーションを取得する
		AnimatorStateInfo state=mAnimator.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo next=mAnimator.GetNextAnimatorStateInfo(0);

		// Weight stays full unless a transition crosses between foot-plant states and other
		// states.
		leftWeight = rightWeight = 1f;

		//ブレンド中の処理
		if (mAnimator.IsInTransition (0)) {
			//遷移先が足固定モーションだったら0から1に補間
			if (IsFootPlantMotion (next)) {
				if (!IsFootPlantMotion (state)) {
					// Eases in: at transition time 0.5 the weight is 0.5^4 = 0.0625, so the foot
					// locks late in the blend.
					leftWeight = rightWeight = Mathf.Pow (mAnimator.GetAnimatorTransitionInfo (0).normalizedTime, 4f);
				}
			}
			//遷移先が足固定モーションでなかったら1から0に補間
			else if (IsFootPlantMotion (state)) {
				leftWeight = rightWeight = Mathf.Pow (1f-mAnimator.GetAnimatorTransitionInfo (0).normalizedTime, 4f);
			}
		}

		LayerMask mask = ST_Unity.GetLayerMask (Layer.WALL);

		//*********
		//左足
		//*********

		//左足の位置を取得
		Vector3 leftFootPos = mAnimator.GetIKPosition (AvatarIKGoal.LeftFoot);

		//placing a Ray in front and back of foot.
		float leftRayDist = mAnimator.leftFeetBottomHeight + 1.3f;
		// The ray starts one unit behind the foot and has length sole height + 1.3, so it ends 0.3
		// plus that height ahead of the foot.
		Ray leftRay = new Ray (leftFootPos + Vector3.back, Vector3.forward);
		RaycastHit leftHit = new RaycastHit();

		if (Physics.Raycast (leftRay, out leftHit, leftRayDist, mask)) {
			FixFoot(AvatarIKGoal.LeftFoot,leftHit,leftWeight);
		}

		//*********
		//右足
		//*********

		//右足の位置を取得
		Vector3 rightFootPos = mAnimator.GetIKPosition (AvatarIKGoal.RightFoot);

		//placing a Ray in front and back of foot.
		float rightRayDist = mAnimator.rightFeetBottomHeight + 1.3f;
		Ray rightRay = new Ray (rightFootPos + Vector3.back, Vector3.forward);
		RaycastHit rightHit = new RaycastHit();

		if (Physics.Raycast (rightRay, out rightHit, rightRayDist, mask)) {
			FixFoot(AvatarIKGoal.RightFoot,rightHit,rightWeight);
		}


	}


	void OnAnimatorIK(int layerIndex) {
		if (ST_Singleton <ST_SceneManager>.GetInstance ().IsChangeScene ()) {
			return;
		}

		if (this.enabled == false) {
			return;
		}

		SetupFootPlanting ();
	}

	// Use this for initialization
	void Start () {
		mAnimator = GetComponent <Animator>();
	}
}
