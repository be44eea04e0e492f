/*
 * Names physics layers; PLAYER is set to 8 and the rest count up, so ATTACK is 17.
 */
using UnityEngine;

public enum Layer
{
    PLAYER = 8,
    WALL,
    TREASUREBOX,
    GIMMICK,
    ROPE,
    GUIDE,
    ENEMY,
    GET_AREA,
    INVISIBLE,
    ATTACK
}
