// Stand-in for UnityEngine.HumanBodyBones: the bones of a humanoid avatar, in the engine's order.
namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips = 0,
		LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg,
		Spine = 7, Chest, Head = 10,
		LeftHand = 17, RightHand, LeftToes, RightToes
	}
}
