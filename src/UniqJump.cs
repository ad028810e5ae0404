/// <summary>
/// Enumerates named jump variants; Uniq_Jump_Normal is the zero value and default.
/// </summary>
public enum UniqJump
{
	Uniq_Jump_Normal,
	Uniq_Jump_High,
	Uniq_Jump_Frontsault,
	Uniq_Jump_DoubleFrontsault,
	Uniq_Jump_FrontBacksault,
	Uniq_Webster_Normal
}
