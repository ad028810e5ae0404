/// <summary>
/// One-frame input command for the Player; None first, so a new Player starts no jump.
/// </summary>
public enum Direction
{
	None,
	Up,
	Down,
	Left,
	Right
}
