/*
 * Watches the player each frame. Once it reports dead, this waits two seconds, revives it beside a
 * recent landing point and returns it to the LANDING state. The player is fetched lazily from
 * ClimbDownManager, and mIsRespawn stops a second coroutine from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialRespawn : MonoBehaviour
{
    private PlayerController mPlayer;
    private bool mIsRespawn;

    private void Update()
    {
        if (mPlayer == null)
        {
            mPlayer = ST_Singleton<ClimbDownManager>.GetInstance().player;
            return;
        }

        if (mIsRespawn)
        {
            return;
        }

        if (mPlayer.IsDead())
        {
            mIsRespawn = true;
            StartCoroutine(RespawnProcess());
        }
    }

    private IEnumerator RespawnProcess()
    {
        yield return new WaitForSeconds(2f);

        mPlayer.Respawn();

        List<Vector3> aList = ST_Singleton<ClimbDownManager>.GetInstance().jumpController.GetLandingPointList();
        Vector3 aRespawnPoint = mPlayer.transform.position;
        // With two or more points the second-to-last is used.
        if (aList.Count >= 2)
        {
            aRespawnPoint = aList[aList.Count - 2];
        }
        if (aList.Count == 1)
        {
            aRespawnPoint = aList[0];
        }

        // Moves one more unit along x in the direction from the player to the chosen point, so a
        // player at x 5 and a point at x 2 gives x 1. An empty list keeps the current position,
        // whose zero offset takes the left branch.
        if ((aRespawnPoint - mPlayer.transform.position).normalized.x > 0f)
        {
            aRespawnPoint += Vector3.right;
        }
        else
        {
            aRespawnPoint += Vector3.left;
        }

        mPlayer.transform.position = aRespawnPoint;

        mPlayer.ChangeState(PlayerState.LANDING);
        mPlayer.SetVisible(true);

        mIsRespawn = false;
    }
}
