// Stand-in for UnityEngine.AvatarIKGoal: the four IK goals of a humanoid.
namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		LeftFoot = 0,
		RightFoot = 1
	}
}
