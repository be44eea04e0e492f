/*
 * Attack state for monster ID 1. It starts the Attack animation, deals one hit to the manager's
 * player when the hit window is reached or the clip finishes, and then returns to IDLE.
 */
using UnityEngine;

public class MonsterState_Attack001 : MonsterState_AttackBase
{
    private bool mIsAttacked = false;

    public override void Enter()
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();

        if ( null != pManager.player )
        {
            this.GetThis().GetAnimator().SetBool( "Attack", true );
        }
        else
        {
            this.GetThis().ChangeState( MonsterState.IDLE, false );
        }

        // Reset on entry so each attack can land one hit.
        this.mIsAttacked = false;
    }

    public override void Update()
    {
        PlayerController pPlayer = this.GetThis().GetTarget();
        if ( null == pPlayer ||
             pPlayer.IsDead() )
        {
            this.GetThis().GetAnimator().SetBool( "Attack", false );
            this.GetThis().ChangeState( MonsterState.IDLE, false );
            return;
        }

        Vector3 pTarget = pPlayer.transform.position;
        // The target takes the monster's z, so only the other two axes decide the range test.
        pTarget.z = this.GetThis().transform.position.z;

        // 射程圏外
        if ( false == this.IsInAttackRange( pTarget ) )
        {
            this.GetThis().GetAnimator().SetBool( "Attack", false );
            this.GetThis().ChangeState( MonsterState.IDLE, true );
            return;
        }

        Animator pAnimator = this.GetThis().GetAnimator();
        AnimatorStateInfo pAnimatorInfo = pAnimator.GetCurrentAnimatorStateInfo(0);

        // 攻撃済み
        if ( this.mIsAttacked )
        {
            // After a hit or a missed start, the state ends on the following Update, forced.
            this.GetThis().ChangeState( MonsterState.IDLE, true );
            return;
        }

        // 攻撃
        if ( pAnimatorInfo.IsName( "Base Layer.Attack" ) )
        {
            // A normalizedTime of 1 or more means the clip has played through once, so damage
            // lands even if the hit window was never observed.
            if ( this.IsInAttackTime() ||
                 1f <= pAnimatorInfo.normalizedTime )
            {
                // プレイヤーにダメージを与える
                PlayerController.MonsterDamage pDamage = new PlayerController.MonsterDamage( this.GetThis().GetAttackDamage() );
                pDamage.SetEffectID( this.GetThis().GetBasePoint().GetParameter().HitEffectID );
                ST_Singleton<ClimbDownManager>.GetInstance().player.AddCondition( pDamage );

                ST_SoundManager.GetInstance().PlayGetSound<SE>( SE.ATTACK_LIZARD );

                pAnimator.SetBool( "Attack", false );
                this.GetThis().SetCurrentCoolTime( this.GetThis().GetCoolTime() );
                this.mIsAttacked = true;
            }
        }
        else if ( false == pAnimator.GetNextAnimatorStateInfo(0).IsName( "Base Layer.Attack" ) )
        {
            // 攻撃失敗した
            this.mIsAttacked = true;
        }
    }
}
