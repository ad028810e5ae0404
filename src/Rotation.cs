/*
 * Spins its object each frame by Vector times Speed degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	private void Update()
	{
		base.transform.Rotate(this.Vector * this.Speed * Time.deltaTime);
	}

	public float Speed = 1f;

	public Vector3 Vector = new Vector3(0f, 1f, 0f);
}
