/*
 * Each frame, when the input manager reports a touch in its Ended phase, it calls Feedback on the
 * tutorial manager, so every tap release sends feedback.
 */
using UnityEngine;

public class FeedbackOnScreenTap : MonoBehaviour
{
    #region イベントメソッド

    void Update()
    {
        ST_InputManager anInputManager = ST_Singleton<ST_InputManager>.GetInstance();
        ST_InputManager.Touch aTouch = new ST_InputManager.Touch();
        if (anInputManager.GetTouch(out aTouch))
        {
            if (aTouch.Phase == TouchPhase.Ended)
            {
                ST_Singleton<TutorialManager>.GetInstance().Feedback();
            }
        }
    }

    #endregion
}
