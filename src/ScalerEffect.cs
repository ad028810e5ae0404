/*
 * Grows a UI text once SetOn is called: its scale rises by deltaTime × Speed per frame until Timer
 * drops below zero, and then it is destroyed.
 */
using UnityEngine;

public class ScalerEffect : MonoBehaviour
{
	public bool IsOn;

	public Color ColorText;

	public float Timer;
	public float Speed;

	private float dt;

	public void SetOn()
	{
		IsOn = true;
		GetComponent<UnityEngine.UI.Text>().color = ColorText;
	}

	private void Update()
	{
		if(IsOn)
		{
			dt = Time.deltaTime;
			Timer -= dt;
			if(Timer < 0f)
			{
				Destroy(gameObject);
			}

			dt *= Speed;

			transform.localScale += new Vector3(dt, dt, dt);
		}
	}
}
