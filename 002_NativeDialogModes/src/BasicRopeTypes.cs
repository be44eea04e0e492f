/// <summary>
/// Selects how a rope is built; NONE, value zero, is the default for an unset field.
/// </summary>
public enum BasicRopeTypes
{
    NONE,
    Line,
    Prefab,
    Mesh,
    Cloth,
}
