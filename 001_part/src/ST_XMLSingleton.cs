/// <summary>
/// A singleton holding a data table: each subclass declares a public List array, which comes
/// filled from its prefab before Awake calls Initialize.
/// </summary>
public abstract class ST_XMLSingleton<T_TYPE> : ST_Singleton<T_TYPE> where T_TYPE : ST_XMLSingleton<T_TYPE>
{
}
