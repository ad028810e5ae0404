/*
 * Holds inspector-set data for a jump spot: action, jump and box variants, height, size, materials
 * and player; Start does nothing.
 */
using UnityEngine;

public class UniqJumpTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	public ActionType actionType;

	public UniqJump JumpType;

	public bool IsUniq;

	public float JumpHeight = 3f;

	public bool IsJumpOnBox;

	public UniqJumpOnBox JumpTypeOnBox;

	public int height = 1;

	public int width = 1;

	public Material matNormal;

	public Material matUniq;

	public Player pl;
}
