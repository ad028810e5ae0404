/*
 * Mouse-drag alternative to touch swipes for the selected shop model. For up to one second after a
 * press, a vertical mouse move of more than 5 pixels in one frame calls JumpButton when upward or
 * ButtonRoll when downward.
 */
using UnityEngine;

public class Swipe : MonoBehaviour
{
	public bool isOn;
	public float dy;
	private float mouseCurrY, mousePrevY, dt;

	public Player pl;

	private void Start()
	{
		pl = ShopController.instance.players[ShopController.selectedPlayer].GetComponent<Player>();
	}

	private void Update()
	{
		if(!pl.IsDead && Time.deltaTime > 0)
		{
			if(Input.GetMouseButtonDown(0))
			{
				dt = 1f;
				isOn = true;
				dy = 0f;
				mouseCurrY = Input.mousePosition.y;
				mousePrevY = mouseCurrY;
			}
			if(Input.GetMouseButtonUp(0))
			{
				isOn = false;
				dy = 0f;
			}
			
			if(dt < 0f)
			{
				dt = 0f;
				isOn = false;
			}
			else
			{
				dt -= Time.deltaTime;
			}
			
			if(isOn)
			{
				mousePrevY = mouseCurrY;
				mouseCurrY = Input.mousePosition.y;
				dy = mouseCurrY - mousePrevY;
				
				if(dy > 5f) 
				{
					pl.JumpButton();
				}
				else
				{
					if(dy < -5f) 
					{
						pl.ButtonRoll();
					}
				}
			}
				
		}
	
	}
}
