/*
 * While the game is in the JUMP state, this scans the treasure boxes each frame and finds the ones
 * at or beyond the player's z and within range in the player's z plane. For the first such box
 * that has no sight yet, it creates a TreasureSight at the player and sends it toward that box.
 * SetUp must be called first, and the box list keeps the same order as the sight array.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureRader : MonoBehaviour
{
    private List<TreasureBox> mTargets;
    private Transform mPlayer;
    private float mRange;
    private TreasureSight[] mTreasureSights;
    int mAvailableCounts;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void SetUp(List<TreasureBox> iTargets, Transform iPlayer, float iRange)
    {
        this.mTargets = iTargets;
        this.mPlayer = iPlayer;
        this.mRange = iRange;
        // This has one slot per target index and starts empty, so each box gets at most one live
        // sight at a time.
        this.mTreasureSights = new TreasureSight[this.mTargets.Count];
    }
    private void Update()
    {
        if (this.mTargets == null) return;            // ターゲットが設定されていない時.
        if (this.mPlayer == null) return;        // プレイヤーが設定されていない時.
        // Outside the JUMP state the frame does nothing, and no sights are created or retargeted.
        if (ST_Singleton<ClimbDownManager>.GetInstance().IsGameState(GameState.JUMP) == false) return;   // ジャンプ中以外は上書かない.

        // The count restarts every frame and only counts boxes checked before the loop stops.
        this.mAvailableCounts = 0;

        for(int i=0; i<this.mTargets.Count; i++)
        {
            TreasureBox lTarget = this.mTargets[i];
            if (lTarget == null) continue;

            // 処理属性.
            Vector3 lTreasurePosition = lTarget.transform.position;

            // プレイヤーより手前では探さない.
            if (lTreasurePosition.z > this.mPlayer.position.z) continue;

            // 位置補正.
            lTreasurePosition.z = this.mPlayer.position.z;

            // 検知範囲外の時.
            if (Vector3.Distance(lTreasurePosition, this.mPlayer.position) > this.mRange) continue;

            // 開始可能数算出.
            this.mAvailableCounts++;

            // 発生済の場合帰る.
            if (this.mTreasureSights[i] != null) continue; 

            // サイト発生.
            {
                ST_SceneManager lSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
                ST_Resources lResources = ST_Singleton<ST_Resources>.GetInstance();

                TreasureSight lTreasureSight = lResources.Get<TreasureSight>("Objects/TreasureSight");
                this.mTreasureSights[i] = lSceneManager.Instantiate<TreasureSight>(lTreasureSight
                    , this.mPlayer.transform.position
                    , Quaternion.identity
                    );
            }

            // 目的地設定.
            this.mTreasureSights[i].SetTarget(lTarget.transform.position);
           
            i++; // 処理ターンが終わったので、次のコインの処理に移る.
            // The loop stops after creating one sight, so at most one new sight appears per frame.
            break;  // ループ終了.
        }
    }

}
