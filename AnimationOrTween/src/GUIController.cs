/*
 * Shows one panel per game state and refreshes score labels from GameController. While enabled it
 * listens to GameController.onSwitchState, so state changes made anywhere, including by its own
 * button methods, end in switchState. The first instance is stored in a static field and serves
 * GetHoveredObject, which raycasts from the GUI camera through the mouse position.
 */
using UnityEngine;

public class GUIController : MonoBehaviour 
{
	static GUIController instantiate;

	public Camera GUICamera;
	public Camera WorldCamera;

	public GameObject menuPanel;
	public GameObject gamePanel;
	public GameObject pausePanel;
	public GameObject shopPanel;
	public GameObject finishPanel;

	public UILabel[] moneyLabels;

	public UILabel[] scoreLabels;

	public UILabel[] bestScoreLabels;

	public UILabel[] distanceLabels;

	public void updateLabels()
	{
		// Each value is read once and written to every label in its group; this reruns on every
		// physics step from FixedUpdate.
		int money = GameController.GetMoney ();
		int score = GameController.GetScore ();
		int distance = GameController.GetDistance ();
		int bestscore = GameController.GetBestScore ();

		foreach(UILabel m in moneyLabels)
		{
			m.text = money.ToString();
		}

		foreach(UILabel s in scoreLabels)
		{
			s.text = score.ToString ();
		}

		foreach(UILabel bs in bestScoreLabels)
		{
			bs.text = bestscore.ToString ();
		}

		foreach(UILabel d in distanceLabels)
		{
			d.text = distance.ToString();
		}
	}

	public void switchState(GameState state)
	{
		// All panels are hidden first so that at most one stays active; a state without a case
		// leaves none shown.
		menuPanel.SetActive (false);
		gamePanel.SetActive (false);
		shopPanel.SetActive (false);
		pausePanel.SetActive (false);
		finishPanel.SetActive (false);

		switch (state) 
		{
		case GameState.Menu:
			menuPanel.SetActive(true);
			break;
		// Restart shows the same panel as Game.
		case GameState.Game:
		case GameState.Restart:
			gamePanel.SetActive(true);
			break;
		case GameState.Shop:
			shopPanel.SetActive(true);
			break;
		case GameState.Pause:
			pausePanel.SetActive(true);
			break;
		case GameState.Finish:
			finishPanel.SetActive(true);
			break;
		}
	}

	public static GameObject GetHoveredObject()
	{
		if(instantiate == null)
		{
			return null;
		}
		
		Ray ray = instantiate.GUICamera.ScreenPointToRay (Input.mousePosition);

		RaycastHit hit;
		// Returns null both when there is no instance and when the ray hits no collider.
		if(Physics.Raycast(ray, out hit))
		{
			return hit.transform.gameObject;
		}
		
		return null;
	}

	//Button Functions
	public void ShowGameMenu()
	{
		GameController.SwitchState (GameState.Game);
	}

	public void ShowMainMenu()
	{
		GameController.SwitchState (GameState.Menu);
	}

	public void ShowShopMenu()
	{
		GameController.SwitchState (GameState.Shop);
	}

	public void ShowPauseMenu()
	{
		GameController.SwitchState (GameState.Pause);
	}

	public void ShowFinishMenu()
	{
		GameController.SwitchState (GameState.Finish);
	}

	public void RestartGame()
	{
		GameController.SwitchState (GameState.Restart);
	}

	void Awake()
	{
		// A second instance only logs this message and keeps running; the static field still
		// points to the first.
		if(instantiate != null)
		{
			Debug.Log("ERROR: GUI Controller already exist.");
			return;
		}
		instantiate = this;
	}

	void OnEnable()
	{
		GameController.onSwitchState += switchState;
	}

	void OnDisable()
	{
		GameController.onSwitchState -= switchState;
	}

	void FixedUpdate()
	{
		updateLabels();
	}
}
