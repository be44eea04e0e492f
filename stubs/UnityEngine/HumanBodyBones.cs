// Stand-in for UnityEngine.HumanBodyBones: the bones of a humanoid avatar, in the engine's order.
namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips = 0,
		LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot,
		Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw,
		LastBone
	}
}
