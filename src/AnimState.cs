/// <summary>
/// Enumerates animation states; Idle is the zero value and enum default.
/// </summary>
public enum AnimState
{
	Idle,
	Run,
	RunBack,
	Sprint,
	Jump,
	Roll
}
