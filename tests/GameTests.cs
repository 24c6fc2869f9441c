using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	[Fact]
	public void PauseAndResumeShowTheirPanels()
	{
		Engine.Clear();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("money", 7);
		GameObject root = new GameObject("Scene");
		root.SetActive(false);
		GameObject game = new GameObject("Game");
		game.transform.parent = root.transform;
		game.AddComponent<GameController>();
		GUIController gui = game.AddComponent<GUIController>();
		GameObject[] panels = new GameObject[5];
		UILabel[] labels = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			panels[i] = new GameObject("Panel" + i);
			panels[i].transform.parent = root.transform;
			labels[i] = panels[i].AddComponent<UILabel>();
		}
		gui.menuPanel = panels[0];
		gui.gamePanel = panels[1];
		gui.pausePanel = panels[2];
		gui.shopPanel = panels[3];
		gui.finishPanel = panels[4];
		gui.moneyLabels = new UILabel[] { labels[0] };
		gui.scoreLabels = new UILabel[] { labels[1] };
		gui.bestScoreLabels = new UILabel[] { labels[2] };
		gui.distanceLabels = new UILabel[] { labels[3] };
		root.SetActive(true);
		Engine.Frame();

		gui.ShowPauseMenu();
		Assert.Equal(new bool[] { false, false, true, false, false }, System.Array.ConvertAll(panels, p => p.activeSelf));
		Assert.Equal(0f, Time.timeScale);
		gui.ShowGameMenu();
		Assert.True(gui.gamePanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("7", labels[0].text);
	}
}
