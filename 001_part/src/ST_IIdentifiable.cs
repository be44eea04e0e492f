/// <summary>
/// An item with an ID, as kept in an ST_IdentifiableMap.
/// </summary>
public interface ST_IIdentifiable<T_ID>
{
	T_ID GetID();
}
