/*
 * 何もしない状態
 */

public class PlayerState_None : PlayerStateBase {

}
