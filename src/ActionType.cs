/// <summary>
/// Enumerates movement action kinds; None is the zero value and enum default.
/// </summary>
public enum ActionType
{
	None,
	Jump,
	WallRun,
	BoxJump,
	JumpOver,
	Drop,
	Flip,
	Roll,
	FreeRoll
}
