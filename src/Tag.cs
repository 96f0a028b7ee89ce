/// <summary>
/// Unity tag names used by the game's objects.
/// </summary>
public enum Tag
{
	Platform,
	Cube,
	Tile,
	Object
}
