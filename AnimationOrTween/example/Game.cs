// The game's start: it does the host's part that Unity does. It builds in code what the scene and
// its prefabs hold, runs frames on the engine stand-in, and reads typed commands, one a line, for
// taps, buttons and the physics contacts that the stand-in does not simulate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Game
{
	static readonly string[] guiButtons = { "ShowGameMenu", "ShowPauseMenu", "ShowShopMenu", "ShowMainMenu", "ShowFinishMenu", "RestartGame" };
	static readonly string[] shopButtons = { "switchLevelsTab", "switchCharactersTab", "nextItem", "prevItem", "buyItem", "chooseItem", "switchPopup" };
	public static readonly string[] characters = { "Hero", "Ninja", "Robot" };

	public GUIController gui;
	public ShopUIController shopUI;
	public ShopController shop;
	public LevelGenerator level;
	public Water water;
	public GameObject audio;
	public GameObject pauseButton;
	public Camera previewCamera;
	public GameObject coin;
	public GameObject bonus;
	Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

	public Game()
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);

		Make("GameController", scene).AddComponent<GameController>();
		audio = Make("AudioController", scene);
		audio.AddComponent<AudioController>();

		GameObject guiRoot = Make("GUI", scene);
		gui = guiRoot.AddComponent<GUIController>();
		gui.GUICamera = Make("GUICamera", guiRoot).AddComponent<Camera>();
		gui.GUICamera.orthographicSize = 1f;
		gui.GUICamera.transform.position = new Vector3(100f, 0f, -10f);
		GameObject worldCamera = Make("WorldCamera", guiRoot);
		worldCamera.tag = "MainCamera";
		worldCamera.transform.position = new Vector3(0f, 4f, -10f);
		CameraController cameraController = worldCamera.AddComponent<CameraController>();
		gui.WorldCamera = worldCamera.GetComponent<Camera>();
		cameraController.speed = 2f;
		gui.menuPanel = Make("Menu", guiRoot);
		gui.gamePanel = Make("Game", guiRoot);
		gui.pausePanel = Make("Pause", guiRoot);
		gui.shopPanel = Make("Shop", guiRoot);
		gui.shopPanel.SetActive(false);
		gui.finishPanel = Make("Finish", guiRoot);
		gui.moneyLabels = new UILabel[] { Label("money", gui.menuPanel), Label("money", gui.gamePanel), Label("money", gui.shopPanel) };
		gui.scoreLabels = new UILabel[] { Label("score", gui.gamePanel), Label("score", gui.finishPanel) };
		gui.bestScoreLabels = new UILabel[] { Label("best", gui.menuPanel), Label("best", gui.finishPanel) };
		gui.distanceLabels = new UILabel[] { Label("distance", gui.gamePanel), Label("distance", gui.finishPanel) };
		pauseButton = Make("PauseButton", gui.gamePanel);
		pauseButton.transform.position = new Vector3(101.1f, 0.8f, 0f);
		pauseButton.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 1f);

		shopUI = gui.shopPanel.AddComponent<ShopUIController>();
		shopUI.buyButton = Make("buy", gui.shopPanel);
		shopUI.chooseButton = Make("choose", gui.shopPanel);
		shopUI.lockButton = Make("lock", gui.shopPanel);
		shopUI.popup = Make("popup", gui.shopPanel);
		shopUI.popupLabel = Label("popup", shopUI.popup);
		shopUI.popup.SetActive(false);
		shopUI.shadow = Make("shadow", gui.shopPanel);
		shopUI.lockIco = Make("lockIco", gui.shopPanel);
		shopUI.description = Make("description", gui.shopPanel);
		shopUI.descriptionLabel = Label("description", shopUI.description);
		shopUI.charactersTapDisable = Make("charactersTab", gui.shopPanel).AddComponent<UISprite>();
		shopUI.levelsTapDisable = Make("levelsTab", gui.shopPanel).AddComponent<UISprite>();
		previewCamera = Make("PreviewCamera", guiRoot).AddComponent<Camera>();
		previewCamera.transform.position = new Vector3(0f, 1f, -5f);
		UIViewport viewport = previewCamera.gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = gui.GUICamera;
		viewport.topLeft = Make("topLeft", gui.shopPanel).transform;
		viewport.topLeft.position = new Vector3(99.5f, 0.5f, 0f);
		viewport.bottomRight = Make("bottomRight", gui.shopPanel).transform;
		viewport.bottomRight.position = new Vector3(100.5f, -0.5f, 0f);
		viewport.fullSize = 2f;

		for (int i = 0; i < characters.Length; i++)
			Engine.resources["Prefabs/" + characters[i]] = Character(characters[i], 8f + i, prefabs);
		GameObject effect = Make("Sparkle", prefabs);
		effect.AddComponent<AutoDestroy>();
		coin = Pickup("Coin", Resource.ResourceType.Money, effect, prefabs);
		bonus = Pickup("Bonus", Resource.ResourceType.Bonus, effect, prefabs);

		shop = Make("ShopController", scene).AddComponent<ShopController>();
		shop.names = characters;
		shop.characterItems = new ShopController.CharacterItem[0];
		shop.blockItems = new ShopController.LevelItem[] { Level("Forest", 0, prefabs), Level("Cave", 3, prefabs) };

		GameObject waterObject = Make("Water", scene);
		waterObject.tag = "Water";
		waterObject.transform.position = new Vector3(0f, -4f, 0f);
		waterObject.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
		water = waterObject.AddComponent<Water>();
		Set(water, "rotateSpeed", 30f);
		Set(water, "moveSpeed", 0.5f);

		level = Make("LevelGenerator", scene).AddComponent<LevelGenerator>();
		shop.level = level;
		cameraController.target = level.transform;
		level.cameraController = cameraController;
		level.platformPrefab = shop.blockItems[0].startPlatform;
		level.playerPrefab = (GameObject)Engine.resources["Prefabs/" + characters[0]];
		level.cointPrefab = coin;
		level.bonusPrefab = bonus;
		level.blockPrefabs = shop.blockItems[0].blocks;
		level.wallsPrefabs = shop.blockItems[0].walls;
		level.water = water;
		level.offsetPlayerHeight = 1f;
		level.offsetObjectHeight = 3f;
		level.deltaObjectHeight = 2f;
		level.offsetWallHeight = 0f;
		level.deltaWallHeight = 5f;
		level.offsetBlockHeight = 2f;
		level.deltaBlockHeight = 2f;
		level.updateBlockTime = 1f;
		Set(level, "speedRange", new Vector2(0.5f, 2f));

		foreach (string name in guiButtons)
			buttons[name] = guiRoot;
		foreach (string name in shopButtons)
			buttons[name] = gui.shopPanel;
		buttons["switchAudio"] = audio;
		scene.SetActive(true);
		Engine.Frame();
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		return obj;
	}

	static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	// Sets a private serialized field, as the inspector does.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static GameObject Character(string name, float jumpForce, GameObject prefabs)
	{
		GameObject character = Make(name, prefabs);
		PlayerController player = character.AddComponent<PlayerController>();
		player.jumpForce = jumpForce;
		player.isGrounded = true;
		character.AddComponent<Animator>();
		character.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		foreach (Zone zone in Enum.GetValues(typeof(Zone)))
		{
			GameObject part = Make(zone.ToString(), character);
			part.transform.localPosition = new Vector3(0f, 0.7f * ((int)zone - 1), 0f);
			HitZone hitZone = part.AddComponent<HitZone>();
			hitZone.zone = zone;
			Set(hitZone, "player", player);
		}
		character.AddComponent<MeshChanger>().meshRenderer = Make("Mesh", character).AddComponent<SkinnedMeshRenderer>();
		return character;
	}

	static GameObject Pickup(string name, Resource.ResourceType type, GameObject effect, GameObject prefabs)
	{
		GameObject pickup = Make(name, prefabs);
		pickup.tag = "Objects";
		Resource resource = pickup.AddComponent<Resource>();
		resource.resourceType = type;
		Set(resource, "destroyObject", pickup);
		Set(resource, "destroyFX", effect);
		return pickup;
	}

	static ShopController.LevelItem Level(string name, int distance, GameObject prefabs)
	{
		ShopController.LevelItem item = new ShopController.LevelItem();
		item.label = name;
		item.distance = distance;
		item.startPlatform = Make(name + " Start", prefabs);
		item.walls = new GameObject[] { Make(name + " Wall", prefabs) };
		item.blocks = new GameObject[2];
		for (int i = 0; i < item.blocks.Length; i++)
		{
			item.blocks[i] = Make(name + " Block " + i, prefabs);
			Animation animation = item.blocks[i].AddComponent<Animation>();
			AnimationClip clip = new AnimationClip();
			clip.length = 1f + i;
			animation.AddClip(clip, "Move");
			item.blocks[i].AddComponent<Platform>().animations = new Animation[] { animation };
			GameObject trap = Make("Trap", item.blocks[i]);
			trap.tag = "DamageZone";
			trap.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			trap.AddComponent<BoxCollider>();
		}
		return item;
	}

	public PlayerController Player { get { return Get<GameObject>(level, "playerObject").GetComponent<PlayerController>(); } }

	HitZone Zone(string name)
	{
		foreach (HitZone hitZone in Player.GetComponentsInChildren<HitZone>())
			if (string.Equals(hitZone.zone.ToString(), name, StringComparison.OrdinalIgnoreCase))
				return hitZone;
		return null;
	}

	// The pickup or block of the level nearest to a height.
	GameObject Nearest(string field, float height)
	{
		GameObject nearest = null;
		foreach (GameObject obj in Get<GameObject[]>(level, field))
			if (obj != null && (nearest == null || Math.Abs(obj.transform.position.y - height) < Math.Abs(nearest.transform.position.y - height)))
				nearest = obj;
		return nearest;
	}

	// Carries out one command and runs its frames; false for a command it does not know.
	public bool Command(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return false;
		HitZone hitZone = words.Length == 2 && (words[0] == "trap" || words[0] == "water") ? Zone(words[1]) : null;
		if (buttons.ContainsKey(words[0]))
			buttons[words[0]].SendMessage(words[0], null);
		else if (words[0] == "tap")
			Engine.Tap(words.Length == 3 ? new Vector3(float.Parse(words[1]), float.Parse(words[2])) : new Vector3(Screen.width / 2, Screen.height / 2));
		else if (words[0] == "key" && words.Length == 2 && words[1].Length == 1 && words[1][0] >= '1' && words[1][0] <= '3')
			Engine.PressKey(KeyCode.Alpha1 + (words[1][0] - '1'));
		else if (words[0] == "land")
			Player.gameObject.SendMessage("OnCollisionEnter", new Collision());
		else if (words[0] == "take")
		{
			// The lowest pickup.
			GameObject pickup = Nearest("objects", -1e4f);
			if (pickup != null)
			{
				Console.WriteLine("Take " + pickup.name + " at y " + pickup.transform.position.y);
				Player.gameObject.SendMessage("OnTriggerEnter", pickup.GetComponent<Collider>());
			}
		}
		else if (words[0] == "trap" && hitZone != null)
			hitZone.gameObject.SendMessage("OnTriggerEnter", Nearest("blocks", Player.transform.position.y).GetComponentsInChildren<BoxCollider>()[0]);
		else if (words[0] == "water" && hitZone != null)
			hitZone.gameObject.SendMessage("OnTriggerEnter", water.GetComponent<Collider>());
		else if (words[0] != "wait" || words.Length != 2)
			return false;
		for (int frame = words[0] == "wait" ? (int)Math.Round(float.Parse(words[1]) / Time.fixedDeltaTime) : 1; frame > 0; frame--)
			Engine.Frame();
		return true;
	}

	// What the screen would show, on one line.
	public string Status()
	{
		GameObject panel = Array.Find(new GameObject[] { gui.menuPanel, gui.gamePanel, gui.pausePanel, gui.shopPanel, gui.finishPanel }, p => p.activeSelf);
		string status = GameController.state + " | " + (panel == null ? "no panel" : panel.name + ":");
		if (panel != null)
			foreach (UILabel label in panel.GetComponentsInChildren<UILabel>())
				status += " " + label.gameObject.name + " \"" + label.text.Replace("\n", " ") + "\"";
		if (gui.shopPanel.activeSelf)
		{
			status += " | tab " + shopUI.tab + ", buttons";
			foreach (GameObject button in new GameObject[] { shopUI.buyButton, shopUI.chooseButton, shopUI.lockButton })
				status += button.activeSelf ? " " + button.name : "";
			status += ", popup " + (shopUI.popup.activeSelf ? "on" : "off") + ", preview " + (previewCamera.enabled ? previewCamera.rect.ToString() : "off");
		}
		PlayerController player = Player;
		return status + " | level " + Get<GameObject>(level, "platformObject").name + ", " + player.gameObject.name
			+ " | player y " + player.transform.position.y.ToString("F2") + " vy " + player.GetComponent<Rigidbody>().velocity.y.ToString("F2")
			+ (player.isGrounded ? " grounded" : "") + (player.isStuck ? " stuck" : "") + (player.isDead ? " dead" : "")
			+ " | camera y " + gui.WorldCamera.transform.position.y.ToString("F2") + ", water y " + water.transform.position.y.ToString("F2")
			+ " | timeScale " + Time.timeScale;
	}

	static void Main()
	{
		Game game = new Game();
		Console.WriteLine(game.Status());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!game.Command(line))
				Console.WriteLine("Unknown command: " + line);
			Console.WriteLine(game.Status());
		}
		PlayerPrefs.Save();
	}
}
