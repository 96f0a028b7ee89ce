/// <summary>
/// The value types a node connector carries; the names are the type strings ConnectorModel compares.
/// </summary>
public enum ConnectorTypes
{
	Number,
	Vector,
	Bool,
	Object,
	Generic
}
