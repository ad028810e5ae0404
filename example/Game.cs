using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: builds the scene that Unity would load, runs its frames, and turns each typed
/// command into the click, key, swipe, contact or animation event that Unity would deliver.
/// </summary>
public class Game
{
	public const float FrameTime = 0.02f;
	public const float RunSpeed = 7.5f;

	const string Usage = "commands: shop | next | prev | buy | play | outfit | close | item next|prev|buy N | day | night | buynight | reward N | jump N | key up|down|left|right | swipe up|down | touch up|down | land | hit star|obstacle|win|<ActionType> | fall | leave | event StartUniqJump|StartUniqJumpOnBox|UniqRoll | autopilot on|off | wait S";

	public Player[] runners = new Player[3];
	public ShopController shop;
	public CustomizationController outfit;
	public LocationGenerator generator;
	public GameManager gm;
	public SmoothCamera cam;
	public GameObject sun, gamePanel;
	public Loser killZone;
	public ImageSalector jumpSelector;

	bool playing;
	readonly List<(Collider a, Collider b, bool trigger)> contacts = new List<(Collider, Collider, bool)>();

	public Player Runner { get { return runners[ShopController.selectedPlayer]; } }

	public static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Game game = new Game();
		Console.WriteLine(game.Report());
		for (string line; (line = Console.ReadLine()) != null;)
		{
			if (game.Command(line))
			{
				Console.WriteLine(game.Report());
			}
		}
	}

	/// <summary>A new start: the scene is built inactive, its fields set, activated in order, and its first frame runs.</summary>
	public Game()
	{
		Engine.Clear();
		List<GameObject> roots = new List<GameObject>();
		GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			roots.Add(go);
			return go;
		}
		GameObject Prefab(string name, string tag = "Untagged")
		{
			GameObject go = new GameObject(name);
			Engine.MakePrefab(go);
			go.tag = tag;
			return go;
		}

		for (int i = 0; i < runners.Length; i++)
		{
			GameObject body = Root("ParkourMan");
			body.transform.position = new Vector3(0f, 0f, 2f * i);
			Animator anim = body.AddComponent<Animator>();
			anim.Play("Run_Forward");
			anim.applyRootMotion = true;
			body.AddComponent<Rigidbody>();
			body.AddComponent<CapsuleCollider>();
			Player player = runners[i] = body.AddComponent<Player>();
			player.RagDoll = new GameObject("RagDoll", typeof(Rigidbody));
			player.RagDoll.SetActive(false);
			player.SoundCoin = body.AddComponent<AudioSource>();
			GameObject front = Child("FailCollider", body, new Vector3(0.5f, 1.2f, 0f));
			front.AddComponent<BoxCollider>();
			front.AddComponent<FailProvider>().player = player;
			Customizer customizer = body.AddComponent<Customizer>();
			customizer.playerIndex = i;
			Renderer model = Child("Model", body).AddComponent<MeshRenderer>();
			model.sharedMaterials = new[] { new Material("Hat"), new Material("Jacket"), new Material("Pants") };
			customizer.models = new[] { model };
			customizer.itemMaterialIndexes = new[] { 0, 1, 2 };
			customizer.hatMaterials = Materials("Hat", 3);
			customizer.jacketMaterials = Materials("Jacket", 4);
			customizer.pantsMaterials = Materials("Pants", 2);
			customizer.hatsPrices = new[] { 0, 100, 200 };
			customizer.jacketsPrices = new[] { 0, 100, 200, 300 };
			customizer.pantsPrices = new[] { 0, 150 };
		}

		GameObject camera = Root("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(-6f, 3f, 0f);
		camera.AddComponent<Camera>();
		cam = camera.AddComponent<SmoothCamera>();
		cam.target = runners[0].transform;

		DayNightController dayNight = Root("Lighting").AddComponent<DayNightController>();
		sun = Child("Directional Light", dayNight.gameObject);
		dayNight.directionalLight = sun.AddComponent<Light>();
		dayNight.daySkybox = new Material("Day");
		dayNight.nightSkybox = new Material("Night");
		dayNight.dayFogColor = new Color(0.7f, 0.8f, 1f);
		dayNight.nightFogColor = new Color(0.05f, 0.05f, 0.2f);

		generator = Root("LocationGenerator").AddComponent<LocationGenerator>();
		generator.trackObjects = new[] { Track(Prefab("Track A", "Location"), 20f, 5f, 10f, 15f), Track(Prefab("Track B", "Location"), 30f, 8f, 16f, 24f) };
		generator.backgroundObjects = new[] { Prefab("Background") };
		GameObject obstacle = Prefab("Obstacle");
		obstacle.AddComponent<BoxCollider>();
		obstacle.AddComponent<ObstacleBehaviour>().capsulePositions = new[] { Child("CapsulePoint", obstacle, new Vector3(0f, 1.5f, 0f)).transform, Child("CapsulePoint", obstacle, new Vector3(0f, 2.5f, 0f)).transform };
		generator.obstacles = new[] { obstacle };
		generator.wallRunObstacle = Prefab("WallRunObstacle");
		GameObject wallTrigger = Child("Trigger", generator.wallRunObstacle);
		wallTrigger.tag = "UniqJumpTrigger";
		wallTrigger.AddComponent<BoxCollider>();
		wallTrigger.AddComponent<UniqJumpTrigger>().actionType = ActionType.WallRun;
		wallTrigger.AddComponent<MeshRenderer>();
		wallTrigger.AddComponent<HiderMeshRenderer>();
		generator.capsule = Prefab("Capsule", "Star");
		generator.capsule.AddComponent<SphereCollider>();
		generator.capsule.AddComponent<Rotation>().Speed = 90f;

		GameObject ui = Root("UI");
		gm = ui.AddComponent<GameManager>();
		gm.TextScores = Label("Score", ui);
		gm.swipeUpHint = Child("SwipeUpHint", ui, active: false);
		gm.swipeUpHint.AddComponent<Hider>();
		gm.swipeDownHint = Child("SwipeDownHint", ui, active: false);
		gm.swipeDownHint.AddComponent<Hider>();
		gm.losePanel = Child("LosePanel", ui, active: false);
		gm.winPanel = Child("WinPanel", ui, active: false);
		gamePanel = Child("GamePanel", ui, active: false);
		gamePanel.AddComponent<Swipe>();
		ui.AddComponent<GameStateChecker>().gamePanels = new[] { gamePanel };
		foreach (Player player in runners)
		{
			player.GM = gm;
		}

		outfit = Child("OutfitPanel", ui, active: false).AddComponent<CustomizationController>();
		outfit.playerCustomizers = runners.Select(r => r.GetComponent<Customizer>()).ToArray();
		outfit.itemSelectButtons = new[] { "Hat", "Jacket", "Pants" }.Select(s => Child("Select" + s, outfit.gameObject)).ToArray();
		outfit.itemBuyButtons = new[] { "Hat", "Jacket", "Pants" }.Select(s => Button("Buy" + s, outfit.gameObject)).ToArray();

		GameObject kill = Root("KillZone");
		kill.transform.position = new Vector3(0f, -20f, 0f);
		kill.AddComponent<BoxCollider>();
		killZone = kill.AddComponent<Loser>();
		killZone.gm = gm;

		GameObject jumps = Root("JumpSelector");
		CellJump[] cells = new CellJump[3];
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i] = Child("CellJump" + i, jumps, new Vector3(100f * i, 0f, 0f)).AddComponent<CellJump>();
			cells[i].ButtonBuy = Child("Buy", cells[i].gameObject, active: i == 2);
			cells[i].ButtonSelect = Child("Select", cells[i].gameObject, active: i != 2);
		}
		GameObject marker = new GameObject("Marker", typeof(RectTransform));
		marker.transform.parent = jumps.transform;
		jumpSelector = marker.AddComponent<ImageSalector>();
		jumpSelector.TextScores = Label("Points", jumps);
		jumpSelector.Jumps = cells;

		GameObject shopObject = Root("Shop");
		shop = shopObject.AddComponent<ShopController>();
		shop.players = runners.Select(r => r.gameObject).ToArray();
		shop.playersPrices = new[] { 0, 500, 1000 };
		shop.moneyText = Label("Money", shopObject);
		shop.camPos = Child("CamPos", shopObject, new Vector3(-4f, 2f, -3f)).transform;
		shop.playButton = Child("PlayButton", shopObject);
		shop.buyButton = Button("BuyButton", shopObject);
		shop.noMoneyPopup = Child("NoMoneyPopup", shopObject, active: false);
		shop.nightModeLocker = Child("NightLocker", shopObject);

		roots.ForEach(root => root.SetActive(true));
		Frame();
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition = default, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<Text>();
	}

	static GameObject Button(string name, GameObject parent)
	{
		GameObject button = Child(name, parent);
		Label("Price", button);
		return button;
	}

	static Material[] Materials(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new Material(name + i)).ToArray();
	}

	static TrackBehaviour Track(GameObject track, float length, params float[] obstaclePoints)
	{
		track.layer = 8;
		track.AddComponent<BoxCollider>();
		TrackBehaviour behaviour = track.AddComponent<TrackBehaviour>();
		behaviour.startPos = Child("StartPos", track).transform;
		behaviour.endPos = Child("EndPos", track, new Vector3(length, 0f, 0f)).transform;
		GameObject points = Child("ObstaclePoints", track);
		foreach (float x in obstaclePoints)
		{
			Child("Point", points, new Vector3(x, 0f, 0f));
		}
		return behaviour;
	}

	/// <summary>
	/// One frame. Its physics step moves the running runner forward, standing in for the run
	/// clip's root motion, delivers the standing contacts' Stay messages, then what the command
	/// delivers; animation events come after Update.
	/// </summary>
	public void Frame(Action deliver = null, Action animationEvent = null)
	{
		Engine.Frame(FrameTime, () =>
		{
			if (playing && Runner.gameObject.activeInHierarchy && !Runner.IsDead && Runner.anim.applyRootMotion)
			{
				Runner.transform.position += Vector3.right * (RunSpeed * FrameTime);
			}
			contacts.RemoveAll(c => c.a == null || c.b == null);
			foreach ((Collider a, Collider b, bool trigger) in contacts.ToArray())
			{
				Meet(a, b, trigger ? "OnTriggerStay" : "OnCollisionStay", trigger);
			}
			deliver?.Invoke();
		}, animationEvent);
	}

	/// <summary>Each side that is active gets the other's collider, as a Collision for collisions.</summary>
	static void Meet(Collider a, Collider b, string message, bool trigger)
	{
		foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
		{
			if (self != null && self.gameObject.activeInHierarchy)
			{
				self.gameObject.SendMessage(message, trigger ? other : new Collision(other));
			}
		}
	}

	public void Contact(Collider a, Collider b, bool trigger = true)
	{
		contacts.Add((a, b, trigger));
		Meet(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
	}

	/// <summary>Runs one command; false, after the usage line, for one it does not know.</summary>
	public bool Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "", arg = words.Length > 1 ? words[1] : "";
		int n = words.Length > 1 && int.TryParse(words[^1], NumberStyles.None, CultureInfo.InvariantCulture, out int number) ? number : -1;
		string pattern = n >= 0 ? string.Join(" ", words.Take(words.Length - 1)) + " N" : string.Join(" ", words);
		Collider body = Runner.GetComponent<Collider>();
		if (verb == "wait" && words.Length == 2 && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
			{
				Frame();
			}
			return true;
		}
		if (verb == "hit" && words.Length == 2 && (arg == "star" || arg == "obstacle" || arg == "win" || Enum.GetNames(typeof(ActionType)).Contains(arg)))
		{
			Frame(() => Hit(arg, body));
			return true;
		}
		switch (pattern)
		{
			case "shop": Frame(() => shop.Activate(true)); break;
			case "next": Frame(shop.NextPlayer); break;
			case "prev": Frame(shop.PrevPlayer); break;
			case "buy": Click(shop.buyButton, shop.BuyPlayer); break;
			case "play": Click(shop.playButton, () => { shop.SelectPlayer(); shop.Activate(false); gamePanel.SetActive(true); playing = true; }); break;
			case "outfit": Frame(() => outfit.gameObject.SetActive(true)); break;
			case "close": Frame(() => outfit.gameObject.SetActive(false)); break;
			case "item next N" when n < 3: Click(outfit.gameObject, () => outfit.NextItem(n)); break;
			case "item prev N" when n < 3: Click(outfit.gameObject, () => outfit.PrevItem(n)); break;
			case "item buy N" when n < 3: Click(outfit.itemBuyButtons[n], () => outfit.BuyItem(n)); break;
			case "day": Frame(() => shop.SetLocation(0)); break;
			case "night": Click(shop.nightModeLocker, () => shop.SetLocation(1), whenShown: false); break;
			case "buynight": Click(shop.nightModeLocker, shop.BuyLocation); break;
			case "reward N": Frame(() => { AdManager.Instance.currentRewardType = n; shop.Reward(); }); break;
			case "jump N" when n < jumpSelector.Jumps.Length: Click(jumpSelector.Jumps[n].ButtonSelect, () => jumpSelector.UpdateStatus(n)); break;
			case "key up": case "key down": case "key left": case "key right":
				KeyCode key = arg == "up" ? KeyCode.UpArrow : arg == "down" ? KeyCode.DownArrow : arg == "left" ? KeyCode.LeftArrow : KeyCode.RightArrow;
				Input.keys.Add(key);
				Input.keysDown.Add(key);
				Frame();
				break;
			case "swipe up": case "swipe down":
				Input.mouseDown = true;
				Input.mousePosition = new Vector3(200f, 300f, 0f);
				Frame();
				Input.mousePosition = new Vector3(200f, arg == "up" ? 340f : 260f, 0f);
				Frame();
				Input.mouseUp = true;
				Frame();
				break;
			case "touch up": case "touch down":
				Input.touches = new[] { new Touch { position = new Vector2(200f, 300f), phase = TouchPhase.Began } };
				Frame();
				Input.touches = new[] { new Touch { position = new Vector2(200f, arg == "up" ? 400f : 200f), phase = TouchPhase.Ended } };
				Frame();
				break;
			case "land": Frame(() => Contact(body, Object.FindObjectsOfType<TrackBehaviour>().Last().GetComponent<Collider>(), trigger: false)); break;
			case "fall": Frame(() => Contact(killZone.GetComponent<Collider>(), body)); break;
			case "leave":
				Frame(() =>
				{
					foreach ((Collider a, Collider b, bool trigger) in contacts.Where(c => c.trigger).ToArray())
					{
						contacts.Remove((a, b, trigger));
						Meet(a, b, "OnTriggerExit", true);
					}
				});
				break;
			case "event StartUniqJump": case "event StartUniqJumpOnBox": case "event UniqRoll":
				Frame(null, () => Runner.gameObject.SendMessage(arg));
				break;
			case "autopilot on": case "autopilot off": Frame(() => Runner.autopilot = arg == "on"); break;
			default:
				Console.WriteLine(Usage);
				return false;
		}
		return true;
	}

	/// <summary>A click reaches a button only while it is shown; the night button only while its locker is hidden.</summary>
	void Click(GameObject button, Action click, bool whenShown = true)
	{
		if (button.activeInHierarchy == whenShown)
		{
			Frame(click);
		}
		else
		{
			Console.WriteLine(button.name + (whenShown ? " is not shown" : " is in the way"));
			Frame();
		}
	}

	/// <summary>A fresh object of the kind at the runner, meeting it; an obstacle meets its FailProvider collider too.</summary>
	void Hit(string kind, Collider body)
	{
		Vector3 at = body.transform.position;
		Collider other;
		if (kind == "star" || kind == "obstacle")
		{
			other = Object.Instantiate(kind == "star" ? generator.capsule : generator.obstacles[0], at, Quaternion.identity).GetComponent<Collider>();
		}
		else
		{
			other = new GameObject(kind, typeof(BoxCollider)).GetComponent<Collider>();
			other.transform.position = at;
			other.tag = kind == "win" ? "WinTrigger" : "UniqJumpTrigger";
			if (kind != "win")
			{
				other.gameObject.AddComponent<UniqJumpTrigger>().actionType = Enum.Parse<ActionType>(kind);
			}
		}
		Contact(body, other);
		if (kind == "obstacle")
		{
			Contact(Runner.GetComponentInChildren<FailProvider>().GetComponent<Collider>(), other);
		}
	}

	public string Report()
	{
		Player p = Runner;
		Customizer c = p.GetComponent<Customizer>();
		string On(GameObject go) { return go.activeInHierarchy ? "on" : "off"; }
		string Flags(bool[] flags) { return string.Concat(flags.Select(f => f ? "1" : "0")); }
		string Slot(int i) { return c.itemMaterialNumbers[i] + "/" + c.itemSelectedNumbers[i]; }
		Transform target = cam.target;
		int runner = Array.FindIndex(runners, r => r.transform == target);
		CellJump selected = jumpSelector.Jumps.FirstOrDefault(j => j.IsSelected);
		return string.Join("\n",
			$"points {PlayerPrefs.GetInt("scores")} | level score {gm.ScoresOnCurrentLevel} ({gm.TextScores.text}) | runner {ShopController.selectedPlayer}, owned {Flags(shop.boughtPlayers)} | play {On(shop.playButton)}, buy {On(shop.buyButton)} {shop.buyButton.GetComponentInChildren<Text>().text} | popup {On(shop.noMoneyPopup)}",
			$"outfit {On(outfit.gameObject)}: preview/selected hat {Slot(0)} jacket {Slot(1)} pants {Slot(2)} | buy buttons {string.Join(",", outfit.itemBuyButtons.Select(b => b.activeInHierarchy ? b.GetComponentInChildren<Text>().text : "-"))} | owned hats {Flags(c.boughtHats)} jackets {Flags(c.boughtJackets)} pants {Flags(c.boughtPants)} | wears {string.Join(",", c.models[0].sharedMaterials.Select(m => m.name))}",
			$"sky {RenderSettings.skybox?.name} fog {RenderSettings.fogColor} ambient {RenderSettings.ambientIntensity} | light {On(sun)} | night locker {On(shop.nightModeLocker)}",
			$"runner x {p.transform.position.x:F2} InAir {p.InAir} action {p.currentActionType} dead {p.IsDead} velocity {p.GetComponent<Rigidbody>().velocity} AnimTime {p.AnimTime:F2} bools [{string.Join(",", p.anim.bools.Where(b => b.Value).Select(b => b.Key))}] | camera on {(runner >= 0 ? "runner " + runner : target.name)}",
			$"tracks {Object.FindObjectsOfType<TrackBehaviour>().Length} backgrounds {Object.FindObjectsOfType<Transform>().Count(t => t.name == "Background(Clone)")} obstacles {Object.FindObjectsOfType<ObstacleBehaviour>().Length} stars {Object.FindObjectsOfType<Rotation>().Length} | {string.Join(" ", generator.possibilities.Select(x => $"{x.type} {x.value:F1}"))}",
			$"hints up {On(gm.swipeUpHint)} down {On(gm.swipeDownHint)} | lose {On(gm.losePanel)} win {On(gm.winPanel)} | game scene {(GameStateManager.Instance.IsGameScene ? "on" : "off")} | jump {(selected == null ? "-" : selected.name)}");
	}
}
