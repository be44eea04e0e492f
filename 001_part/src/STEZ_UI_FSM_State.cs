/*
 * STEZ_UIStateCore casts the owner to a requested STEZ_UIBase subtype, and the result is null on a
 * mismatch. STEZ_UIStateBase fixes that subtype as a type parameter.
 */
using UnityEngine;

public class STEZ_UIStateCore : ST_FSMState<STEZ_UIState, STEZ_UIBase>
{
	protected T_TYPE GetThis<T_TYPE>() where T_TYPE : STEZ_UIBase
	{
		return GetThis() as T_TYPE;
	}
}

/**
 *	全UIのステートのスーパークラス
 */
public class STEZ_UIStateBase<T_TYPE> : STEZ_UIStateCore where T_TYPE : STEZ_UIBase
{
	protected T_TYPE GetThis()
	{
		return this.GetThis<T_TYPE>();
	}
}
