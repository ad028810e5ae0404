using UnityEngine;

/// <summary>
/// Follows target, keeping the offset it had when Start last ran.
/// </summary>
public class SmoothCamera : MonoBehaviour
{
	public Transform target;

	public float smoothSpeed = 5f;

	private Vector3 offset;

	/// <summary>
	/// Public so that callers that change target can take the offset again.
	/// </summary>
	public void Start()
	{
		offset = transform.position - target.position;
	}

	private void LateUpdate()
	{
		transform.position = Vector3.Lerp(transform.position, target.position + offset, smoothSpeed * Time.deltaTime);
	}
}
