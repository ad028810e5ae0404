/// <summary>
/// Enumerates box-jump variants: plain, two-handed and one-handed, plain being default.
/// </summary>
public enum UniqJumpOnBox
{
	Uniq_Jump_OnBox,
	Uniq_Jump_OnBox2Hands,
	Uniq_Jump_OnBox1Hand
}
