/*
 * Each test plays the game through text commands and checks what results: which panels are shown,
 * the label texts, the time scale, the values saved in player prefs and the "Sound:" lines printed
 * to the console. The constructor resets the static engine, the prefs and the random seed before
 * building a fresh Game, so every test starts from the same scene. Run clears the captured console
 * before its commands, so its result holds only what those commands printed. Tests that go around
 * Run, such as sending a trigger message directly, read the shared writer instead.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the start's scene and commands.
public class GameTests
{
	/// <summary>
	/// Replaced by a new Game in the shop test, to act as a restart of the program that keeps saved
	/// prefs.
	/// </summary>
	Game game;
	/// <summary>
	/// Receives everything written to Console once the constructor redirects output here.
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test. Tests run
	/// one at a time because the engine, the prefs and Console are static. Prefs are cleared before
	/// the Game is built so that it reads empty values. Seed 1 makes any random layout repeat from
	/// run to run.
	/// </summary>
	public GameTests()
	{
		Engine.Clear();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		Console.SetOut(output);
		game = new Game();
	}

	// Runs the commands and returns what they printed.
	string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			Assert.True(game.Command(command), command);
		return output.ToString();
	}

	/// <summary>
	/// Joins name=text for every UILabel found under the panel, in hierarchy order, giving results
	/// such as "money=7,best=0".
	/// </summary>
	string Labels(GameObject panel)
	{
		return string.Join(",", Array.ConvertAll(panel.GetComponentsInChildren<UILabel>(), label => label.gameObject.name + "=" + label.text));
	}

	/// <summary>
	/// Exactly the given panel is active among the five, and the time scale matches, for example 0
	/// while paused.
	/// </summary>
	void AssertPanel(GameObject panel, float timeScale)
	{
		foreach (GameObject other in new GameObject[] { game.gui.menuPanel, game.gui.gamePanel, game.gui.pausePanel, game.gui.shopPanel, game.gui.finishPanel })
			Assert.Equal(other == panel, other.activeSelf);
		Assert.Equal(timeScale, Time.timeScale);
	}

	[Fact]
	public void StateFlowShowsPanelsAndLabels()
	{
		// Money is set in prefs before the menu opens, so the money label reads 7 from storage.
		PlayerPrefs.SetInt("money", 7);
		Run("ShowMainMenu");
		AssertPanel(game.gui.menuPanel, 1f);
		Assert.Equal("money=7,best=0", Labels(game.gui.menuPanel));
		// A command the game does not know returns false instead of failing the test.
		Assert.False(game.Command("fly"));
		// One second of play followed by a landing gives score 1 and distance 1.
		Run("ShowGameMenu", "wait 1", "land");
		AssertPanel(game.gui.gamePanel, 1f);
		Assert.Equal("money=7,score=1,distance=1", Labels(game.gui.gamePanel));
		Run("ShowPauseMenu");
		AssertPanel(game.gui.pausePanel, 0f);
		Run("ShowGameMenu");
		AssertPanel(game.gui.gamePanel, 1f);
		Run("ShowFinishMenu");
		AssertPanel(game.gui.finishPanel, 1f);
		Assert.Equal("score=1,best=1,distance=1", Labels(game.gui.finishPanel));
		Run("ShowMainMenu");
		Assert.Equal("money=7,best=1", Labels(game.gui.menuPanel));
	}

	[Fact]
	public void RestartFromFinishOrPausePlaysAgain()
	{
		Run("ShowGameMenu", "key 1", "RestartGame");
		Assert.Equal(GameState.Game, GameController.state);
		Run("wait 1", "land");
		Assert.Equal(1, GameController.GetScore());
		Run("ShowPauseMenu", "RestartGame");
		AssertPanel(game.gui.gamePanel, 1f);
	}

	[Fact]
	public void PlayJumpsScoresLandingsAndSavesTheRun()
	{
		Run("ShowGameMenu");
		PlayerController player = game.Player;
		Assert.Contains("Sound: jump", Run("tap"));
		// A jump sets only the upward velocity, to exactly jumpForce.
		Assert.Equal(new Vector3(0f, player.jumpForce, 0f), player.GetComponent<Rigidbody>().velocity);
		Run("land");
		Assert.Equal(0, GameController.GetScore());
		// A tap on the pause button's screen point must not make the player jump, and the player
		// stays grounded.
		Vector3 pause = game.gui.GUICamera.WorldToScreenPoint(game.pauseButton.transform.position);
		Assert.DoesNotContain("jump", Run("tap " + pause.x + " " + pause.y));
		Assert.True(player.isGrounded);
		Run("wait 1", "land");
		Assert.Equal(1, GameController.GetScore());
		Assert.Equal(1, GameController.GetDistance());
		// Money is added before the death, so the saved prefs show 2.
		GameController.AdjustMoney(2);
		Run("key 2");
		Assert.True(player.isDead);
		Assert.Equal(GameState.Finish, GameController.state);
		Assert.Equal(1, PlayerPrefs.GetInt("score"));
		Assert.Equal(1, PlayerPrefs.GetInt("distance"));
		Assert.Equal(2, PlayerPrefs.GetInt("money"));
		Run("ShowMainMenu");
		Assert.Equal("money=2,best=1", Labels(game.gui.menuPanel));
	}

	[Fact]
	public void TrapsHoldThePlayerAndWaterKillsIt()
	{
		Run("ShowGameMenu");
		PlayerController player = game.Player;
		Assert.Contains("Sound: scream_0", Run("trap middle"));
		Assert.True(player.isStuck);
		// Each tap lifts a stuck player: after three taps it is at y 2.5 and still held, and the
		// fourth frees it at y 3.5.
		Run("tap", "tap", "tap");
		Assert.Equal(2.5f, player.transform.position.y);
		Assert.True(player.isStuck);
		Run("tap");
		Assert.False(player.isStuck);
		Assert.Equal(3.5f, player.transform.position.y);
		// Water kills after more than 0.4 s and no later than 0.6 s.
		Run("water bottom", "wait 0.4");
		Assert.False(player.isDead);
		Run("wait 0.2");
		Assert.True(player.isDead);
		Assert.Equal(GameState.Finish, GameController.state);
	}

	[Fact]
	public void PickupsGiveMoneyAndSlowMotion()
	{
		Run("ShowGameMenu");
		// The coin is cloned and the trigger message is sent by hand, so no collision is needed.
		// The sound line is checked in the shared output because this message was sent without
		// Run.
		GameObject coin = (GameObject)UnityEngine.Object.Instantiate(game.coin);
		game.Player.gameObject.SendMessage("OnTriggerEnter", coin.GetComponent<Collider>());
		Assert.Contains("Sound: collect", output.ToString());
		Run("wait 0.02");
		Assert.Equal(1, GameController.GetMoney());
		Assert.True(coin == null);
		// Found before the waits, so the later null checks show the effect is still alive at about
		// 0.52 s and destroyed by about 1.52 s.
		GameObject effect = GameObject.all.Find(obj => obj.name == "Sparkle(Clone)");
		Run("wait 0.5");
		Assert.False(effect == null);
		Run("wait 1");
		Assert.True(effect == null);

		GameObject bonus = (GameObject)UnityEngine.Object.Instantiate(game.bonus);
		game.Player.gameObject.SendMessage("OnTriggerEnter", bonus.GetComponent<Collider>());
		// Slow motion holds at 0.5 at 5.8 s and has ended by 6.2 s.
		Run("wait 5.8");
		Assert.Equal(0.5f, Time.timeScale);
		Run("wait 0.4");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LevelIsLaidOutAndAdvancesWhilePlaying()
	{
		// Level state is read by member name through Game.Get. The 50 blocks sit at y 2, 4, … 100,
		// and the 20 walls sit at 0, 5, … 95.
		GameObject[] blocks = Game.Get<GameObject[]>(game.level, "blocks");
		GameObject[] walls = Game.Get<GameObject[]>(game.level, "walls");
		Assert.Equal(50, blocks.Length);
		for (int i = 0; i < blocks.Length; i++)
			Assert.Equal(2f + 2f * i, blocks[i].transform.position.y);
		Assert.Equal(20, walls.Length);
		for (int i = 0; i < walls.Length; i++)
			Assert.Equal(5f * i, walls[i].transform.position.y);
		GameObject[] pickups = Game.Get<GameObject[]>(game.level, "objects");
		for (int i = 0; i < pickups.Length; i++)
			Assert.True(pickups[i] == null || pickups[i].transform.position.y == 3f + 2f * i);

		Run("ShowGameMenu", "wait 1");
		Assert.True(blocks[0].GetComponent<Animation>().isPlaying);
		Assert.False(blocks[1].GetComponent<Animation>().isPlaying);
		GameObject first = blocks[0];
		// Steps of 0.02 s continue until six updates have run. The first block then moves past the
		// last one (100 + 2 = 102), and the first wall moves to 95 + 5 = 100.
		while (Game.Get<int>(game.level, "updateCount") < 6)
			Run("wait 0.02");
		Assert.True(blocks[5].GetComponent<Animation>().isPlaying);
		Assert.False(blocks[6].GetComponent<Animation>().isPlaying);
		Assert.True(first == null);
		Assert.Equal(102f, blocks[0].transform.position.y);
		Assert.Equal(100f, walls[0].transform.position.y);
		Assert.Equal(5f, walls[1].transform.position.y);
		Assert.InRange(game.water.transform.position.y, -3.9f, 12f);

		// Moving the player up to 20 must bring the world camera to between 20 and 23 within 3 s.
		game.Player.transform.position = new Vector3(0f, 20f, 0f);
		Run("wait 3");
		Assert.InRange(game.gui.WorldCamera.transform.position.y, 20f, 23f);
	}

	[Fact]
	public void ShopUnlocksLevelsAndSellsCharacters()
	{
		Run("ShowShopMenu", "nextItem");
		// The location needs a distance of 3, so AdjustDistance(3) below makes it unlockable.
		Assert.Equal("NOT ENOUGH DISTANCE\n0/3", game.shopUI.descriptionLabel.text);
		Assert.True(game.shopUI.lockButton.activeSelf);
		Assert.Equal("Cave Start(Clone)", Game.Get<GameObject>(game.level, "platformObject").name);
		Assert.Equal("Cave", ShopController.getLockedBlock().label);
		GameController.AdjustDistance(3);
		Run("prevItem", "prevItem");
		Assert.Equal("UNLOCK THIS LOCATION", game.shopUI.descriptionLabel.text);
		Run("buyItem");
		Assert.True(game.shopUI.chooseButton.activeSelf);
		Assert.Null(ShopController.getLockedBlock());

		Run("switchCharactersTab", "nextItem");
		Assert.Equal("NOT ENOUGH MONEY, \n0/300", game.shopUI.descriptionLabel.text);
		// The character costs 300, so 350 leaves 50 after the purchase.
		GameController.AdjustMoney(350);
		Run("nextItem", "nextItem", "nextItem");
		Assert.Equal("BUY FOR 300 MONEY", game.shopUI.descriptionLabel.text);
		Assert.True(game.shopUI.buyButton.activeSelf);
		Run("buyItem", "switchPopup");
		Assert.Equal(50, GameController.GetMoney());
		Assert.True(game.shopUI.chooseButton.activeSelf);
		Assert.Equal("NOT ENOUGH MONEY", game.shopUI.popupLabel.text);
		Assert.Equal(new int[] { 2 }, ShopController.getLockedIndexes());
		Assert.Equal("Robot", ShopController.getLockedCharacter().label);
		Run("chooseItem");
		Assert.Equal(GameState.Menu, GameController.state);
		Assert.Equal("Ninja(Clone)", game.Player.gameObject.name);
		Assert.Equal("money=50,best=0", Labels(game.gui.menuPanel));

		// A restart of the program keeps the purchase and its price.
		Engine.Clear();
		game = new Game();
		Assert.Equal(50, GameController.GetMoney());
		Run("ShowShopMenu", "switchCharactersTab", "nextItem");
		Assert.True(game.shopUI.chooseButton.activeSelf);
	}

	[Fact]
	public void SwitchAudioMutesNewSounds()
	{
		Run("ShowGameMenu", "switchAudio");
		Assert.DoesNotContain("Sound", Run("tap"));
		Run("land", "switchAudio");
		Assert.Contains("Sound: jump", Run("tap"));
	}

	[Fact]
	public void ViewportFramesThePreviewWhileTheShopIsOpen()
	{
		Assert.False(game.previewCamera.enabled);
		Run("ShowShopMenu");
		Assert.True(game.previewCamera.enabled);
		// The rect is centred on screen: 0.3125 + 0.375 / 2 = 0.5 and 0.25 + 0.5 / 2 = 0.5.
		Assert.True(new Rect(0.3125f, 0.25f, 0.375f, 0.5f) == game.previewCamera.rect);
		Assert.Equal(1f, game.previewCamera.orthographicSize);
		Run("ShowMainMenu");
		Assert.False(game.previewCamera.enabled);
	}

	[Fact]
	public void MeshChangerChangesThePlayersRenderer()
	{
		Material material = new Material();
		Mesh mesh = new Mesh();
		MeshChanger changer = game.Player.GetComponent<MeshChanger>();
		changer.SetMaterial(material);
		changer.SetMesh(mesh);
		SkinnedMeshRenderer renderer = game.Player.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
		Assert.Same(material, renderer.material);
		Assert.Same(mesh, renderer.sharedMesh);
	}
}
