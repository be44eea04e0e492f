using UnityEngine;

/*! \class ST_RealTimeAnimation
 * \brief 조각 애니메이션을 재생하는 유틸리티 컴포넌트 입니다.
 */
[AddComponentMenu("ST Framework/Utilities/Real Time Animation")]
public class ST_RealTimeAnimation : MonoBehaviour
{
    #region Monobehaviour methods

    private void Update()
    {
        float deltaTime =
            ST_Time.GetInstance().GetRealDeltaTime();

        Animation animation = GetComponent<Animation>();

        // 각 애니메이션 프레임 진행함.
        foreach (AnimationState state in animation)
        {
            if (state.enabled == true)
            {
                // Advanced by ST_Time's real delta, scaled by each state's speed. Disabled states
                // do not move.
                state.time += deltaTime * state.speed;
            }
        }
    }

    #endregion
}
