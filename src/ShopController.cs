/*
 * Character shop. players, playersPrices and boughtPlayers are parallel by index, and index 0 is
 * always owned. Ownership, selection, balance and night mode are stored in PlayerPrefs. Buy
 * deducts from "scores" and either updates moneyText or shows noMoneyPopup. Activate switches shop
 * mode: while it is active, the SmoothCamera is off and Update glides the camera to the selected
 * model. ChangePlayer runs after every selection change to play an animation and show Play or Buy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopController : MonoBehaviour
{
	public static ShopController instance;

	public GameObject[] players;
	public int[] playersPrices;
	public bool[] boughtPlayers;

	public UnityEngine.UI.Text moneyText;

	public Transform camPos;

	public GameObject playButton;
	public GameObject buyButton;
	public GameObject noMoneyPopup;
	public GameObject nightModeLocker;

	public int nightModeCost = 10000;

	GameManager GM;
	SmoothCamera cam;
	Vector3 camGap;
	bool shopActive;
	/// <summary>
	/// Static so the Swipe component can find the chosen model without a reference to this shop.
	/// </summary>
	public static int selectedPlayer;

	public void Awake()
	{
		instance = this;
		cam = Camera.main.GetComponent<SmoothCamera>();
		LoadPrefs();
		ChangePlayer();
		cam.Start();
		moneyText.text = PlayerPrefs.GetInt("scores", 0).ToString();
	}

	public void Start()
	{
		GM = FindObjectOfType<GameManager>();
		cam = Camera.main.GetComponent<SmoothCamera>();

		// Offset between the first model and camPos. Subtracting it from any model's position
		// frames each model the same way.
		camGap = players[0].transform.position - camPos.position;

		int currentMoney = PlayerPrefs.GetInt("scores", 0);
		instance.moneyText.text = currentMoney.ToString();
	}

	void LoadPrefs()
	{
		boughtPlayers = new bool[players.Length];
		// Index 0 is owned regardless of saved prefs and is never loaded or saved.
		boughtPlayers[0] = true;
		for(int i = 1; i < players.Length; i++)
		{
			boughtPlayers[i] = PlayerPrefs.GetInt("playerBought" + i, 0) == 1;
		}
		selectedPlayer = PlayerPrefs.GetInt("playerSelected", 0);

		if(PlayerPrefs.GetInt("nightBought", 0) == 1)
		{
			nightModeLocker.SetActive(false);
		}
	}

	void SavePrefs()
	{
		for(int i = 1; i < players.Length; i++)
		{
			if(boughtPlayers[i])
			{
				// Only owned entries are written, so a saved purchase is never cleared here.
				PlayerPrefs.SetInt("playerBought" + i, 1);
			}
		}
		PlayerPrefs.SetInt("playerSelected", selectedPlayer);
	}

	public void SetLocation(int index)
	{
		switch(index)
		{
			case 0:
			PlayerPrefs.SetString("time", "day");
			break;
			case 1:
			PlayerPrefs.SetString("time", "night");
			break;
		}
		FindObjectOfType<DayNightController>().Start();
	}

	public void Enable()
	{
		LoadPrefs();
		cam.enabled = false;
		ChangePlayer();
	}

	public void Disable()
	{
		cam.enabled = true;
	}

	private void Update()
	{
		if(shopActive)
		{
			camGap = players[0].transform.position - camPos.position;
			// Lerping by deltaTime × 4 covers that fraction of the remaining distance each frame,
			// about 6.7% at 60 fps.
			cam.transform.position = Vector3.Lerp(cam.transform.position, players[selectedPlayer].transform.position - camGap, Time.deltaTime * 4f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, camPos.rotation, Time.deltaTime * 4f);
		}
	}

	public void NextPlayer()
	{
		selectedPlayer++;

		// Wraps around: with 3 models, Next from 2 gives 0, and Prev from 0 gives 2.
		if( selectedPlayer >= players.Length)
		{
			selectedPlayer = 0;
		}

		ChangePlayer();
	}

	public void PrevPlayer()
	{
		selectedPlayer--;

		if( selectedPlayer < 0)
		{
			selectedPlayer = players.Length - 1;
		}

		ChangePlayer();
	}

	public void Activate(bool activate)
	{
		shopActive = activate;
		if(shopActive)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}

	public void ChangePlayer()
	{
		Animator playerAnim = players[selectedPlayer].GetComponent<Player>().anim;
		MecanimHelper.SetFinitAnimation(playerAnim, "change", true);
		if(boughtPlayers[selectedPlayer])
		{
			CanPlay(true);
			// The selection is saved here only when the shown model is owned.
			SavePrefs();
		}
		else
		{
			CanPlay(false);
		}
	}

	public void SelectPlayer()
	{
		SavePrefs();
		Animator playerAnim = players[selectedPlayer].GetComponent<Player>().anim;
		MecanimHelper.SetFinitAnimation(playerAnim, "select", true);
		cam.target = players[selectedPlayer].transform;
		LocationGenerator.instance.player = players[selectedPlayer].GetComponent<Player>();
	}

	void CanPlay(bool can)
	{
		if(can)
		{
			playButton.SetActive(true);
			buyButton.SetActive(false);
		}
		else
		{
			playButton.SetActive(false);
			buyButton.SetActive(true);
			buyButton.GetComponentInChildren<UnityEngine.UI.Text>().text = playersPrices[selectedPlayer].ToString();
		}
	}

	public void BuyPlayer()
	{
		if(Buy(playersPrices[selectedPlayer]))
		{
			Debug.Log("Player bought");
			boughtPlayers[selectedPlayer] = true;

			Animator playerAnim = players[selectedPlayer].GetComponent<Player>().anim;
			MecanimHelper.SetFinitAnimation(playerAnim, "buy", true);
			SavePrefs();
			ChangePlayer();
		}
	}

	/// <summary>
	/// Static but uses instance for the UI, so a ShopController must have run Awake first.
	/// </summary>
	public static bool Buy(int money)
	{
		int currentMoney = PlayerPrefs.GetInt("scores", 0);
		if(currentMoney >= money)
		{
			currentMoney -= money;
			PlayerPrefs.SetInt("scores", currentMoney);
			instance.moneyText.text = currentMoney.ToString();
			return true;
		}
		instance.noMoneyPopup.SetActive(true);
		
		return false;
	}

	public void Reward()
	{
		string tag = string.Format("reward{0}", AdManager.Instance.currentRewardType);
		// Credits the reward by buying at a negative price. With a non-negative balance and a
		// non-negative reward, the check passes and the balance grows by points.
		int points = (int)RemoteConfig.GetDelay(tag, false);

		Buy(-points);

		noMoneyPopup.SetActive(false);
	}

	public void BuyLocation()
	{

		if(Buy(nightModeCost))
		{
			PlayerPrefs.SetInt("nightBought", 1);
			LoadPrefs();
			nightModeLocker.SetActive(false);
		}
	}
}
