using UnityEngine;

// -------------------------------------------------
// モンスター処理・空状態
// -------------------------------------------------
public class MonsterState_None : MonsterStateBase
{
}
