/// <summary>
/// Event callbacks, without and with one argument.
/// </summary>
public delegate void ST_Event();

public delegate void ST_Event<T_TYPE>(T_TYPE iArg);
