/// <summary>
/// Kinds of request; UNKNOWN at zero is the value of an unset field.
/// </summary>
public enum RequestKind
{
    UNKNOWN,
    ENERGY_REQUEST,
    ENERGY_PRESENT,
    FRIEND_INVITE,
}
