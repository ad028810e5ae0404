/// <summary>
/// Enumerates roll variants; it has a single member, Uniq_Roll_Normal.
/// </summary>
public enum UniqRoll
{
	Uniq_Roll_Normal
}
