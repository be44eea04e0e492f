/*
 * Turns the gimmicks under this object on and off by their vertical distance from the player.
 * Start waits until the ClimbDownManager and its player exist, then caches the player's transform.
 * Update pauses non-permanent gimmicks during an accident. It deletes this section for good once
 * it is more than 50 units above the player. Otherwise, it toggles gimmicks only when the "within
 * 150 units" state changes.
 */
using UnityEngine;
using System.Collections;

public class GimmickActiveChecker : MonoBehaviour
{
    #region メンバ変数

    Transform mPlayer;
    bool      mIsActive;

    #endregion

    #region パラメータ

    /// <summary>
    /// Vertical range, in units above or below the player, within which gimmicks stay active.
    /// </summary>
    float mActiveDistance = 150.0f;

    #endregion

    #region イベント

    void Update()
    {
        // Stays null until Start finishes waiting, so Update does nothing before then.
        if (mPlayer == null)
        {
            return;
        }

        //準備中は有効にしない
        if (ST_Singleton<ClimbDownManager>.GetInstance().IsInPrepareProcess())
        {
            return;
        }

        // 機能のOFF( 事故発生中は、すべての機能を取りやめる )
        if (ST_Singleton<ClimbDownManager>.GetInstance().accidentController.HasAccident() == true)
        {
            // 常時稼動要素以外は一時停止する
            foreach (Gimmick_Base aGimmick in GetComponentsInChildren<Gimmick_Base>())
            {
                // Walls stay untouched during an accident; every other gimmick that is not always
                // active is fully disabled, including its first child Animator and all its
                // colliders and renderers.
                if (!aGimmick.IsAlwaysActive && !aGimmick.IsWall)
                {
                    aGimmick.enabled = false;

                    Animator anAnimator = aGimmick.GetComponentInChildren<Animator>();
                    if (anAnimator != null)
                    {
                        anAnimator.enabled = false;
                    }
                    foreach (Collider aCollider in aGimmick.GetComponentsInChildren<Collider>())
                    {
                        aCollider.enabled = false;
                    }
                    foreach (Renderer aRenderer in aGimmick.GetComponentsInChildren<Renderer>())
                    {
                        aRenderer.enabled = false;
                    }
                }
            }

            // Marking the section inactive makes the first update after the accident re-enable it
            // if the player is still in range.
            mIsActive = false;
            return;
        }

        // 指定の高さより上に行ったら破棄する
        if (transform.position.y - mPlayer.position.y > 50.0f)
        {
            foreach (Gimmick_Base aGimmick in GetComponentsInChildren<Gimmick_Base>())
            {
                if (!aGimmick.IsAlwaysActive)
                {
                    // Always-active gimmicks survive; every collectable below is destroyed
                    // regardless.
                    Destroy(aGimmick.gameObject);
                }
            }

            foreach (CollectableObject aCollectable in GetComponentsInChildren<CollectableObject>())
            {
                Destroy(aCollectable.gameObject);
            }

            // Disabling this component stops all further checks for the section.
            enabled = false;
            return;
        }

        // 機能のON
        float aDistance = Mathf.Abs(transform.position.y - mPlayer.position.y);
        // Example: section at y -100 with the player at 0 is 100 away, so active; at y -200 it is
        // 200 away, so inactive.
        bool  anIsActive = (aDistance <= mActiveDistance);
        // Work is done only on a change of state, so components are not re-toggled every frame.
        if (anIsActive != mIsActive)
        {
            mIsActive = anIsActive;
            foreach (Gimmick_Base aGimmick in GetComponentsInChildren<Gimmick_Base>())
            {
                // 常時稼動要素以外は有効化 / 無効化を切り替える
                if (!aGimmick.IsAlwaysActive)
                {
                    aGimmick.enabled = mIsActive;

                    Animator anAnimator = aGimmick.GetComponentInChildren<Animator>();
                    if (anAnimator != null)
                    {
                        anAnimator.enabled = mIsActive;
                    }
                    foreach (Collider aCollider in aGimmick.GetComponentsInChildren<Collider>())
                    {
                        aCollider.enabled = mIsActive;
                    }
                    foreach (Renderer aRenderer in aGimmick.GetComponentsInChildren<Renderer>())
                    {
                        aRenderer.enabled = mIsActive;
                    }
                }
            }
        }
    }
    #endregion

    IEnumerator Start()
    {
        while (ST_Singleton<ClimbDownManager>.GetInstance() == null)
        {
            yield return null;
        }
        while (ST_Singleton<ClimbDownManager>.GetInstance().player == null)
        {
            yield return null;
        }

        mPlayer   = ST_Singleton<ClimbDownManager>.GetInstance().player.transform;
        // Starting as active means the first in-range check changes nothing, while an out-of-range
        // one disables the gimmicks.
        mIsActive = true;
    }
}
