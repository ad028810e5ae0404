using UnityEngine;

/// <summary>
/// One jump in the jump selector; it counts as bought while ButtonBuy is hidden.
/// </summary>
public class CellJump : MonoBehaviour
{
	public bool IsSelected;

	public GameObject ButtonBuy;

	public GameObject ButtonSelect;
}
