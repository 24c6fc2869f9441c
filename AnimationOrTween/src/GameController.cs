/*
 * Keeps one run's counters and the saved bests in a single registered instance reached through
 * static methods, which do nothing or return -1 before one is registered. SwitchState raises
 * onSwitchState for listeners such as the player and the shop, then applies the matching time
 * scale, reset or save. Bests, money and total distance live in PlayerPrefs: load restores them on
 * Menu or Restart, and save writes them on Finish.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {



	public delegate void ESwitchState(GameState _state);
	public static event ESwitchState onSwitchState;
	

	private const float bonusTime = 3.0f;
	private const float slowmoForce = 0.5f;



	// Редуцируем синглтон
	private static GameController instantiate;



	public static GameState state;
	
	private int money;
	private int distance;
	private int bestDistance;
	private int allDistance;
	private int score;
	private int bestScore;







	/* 
	 * 
	 * Прототипы
	 * 
	 * 
	 */

	public static void AdjustMoney(int value = 1) {
		if (instantiate == null) 
			return;
		instantiate.money += value;
	}

	public static void AdjustDistance(int value = 1) {
		if (instantiate == null) 
			return;
		// Distance counts toward both this run and the lifetime total; the total reaches
		// PlayerPrefs only in FinishGame, so a reset before then reloads the stored value.
		instantiate.distance += value;
		instantiate.allDistance += value;
	}

	public static void AdjustScore(int value = 1) {
		if (instantiate == null) 
			return;
		instantiate.score += value;
	}

	public static int GetMoney() {
		if (instantiate == null) 
			return -1;
		return instantiate.money;
	}

	public static int GetDistance() {
		if (instantiate == null) 
			return -1;
		return instantiate.distance;
	}
	
	public static int GetBestDistance() {
		if (instantiate == null) 
			return -1;
		return instantiate.bestDistance;
	}
	
	public static int GetAllDistance() {
		if (instantiate == null) 
			return -1;
		return instantiate.allDistance;
	}

	public static int GetScore() {
		if (instantiate == null) 
			return -1;
		return instantiate.score;
	}
	
	public static int GetBestScore() {
		if (instantiate == null) 
			return -1;
		return instantiate.bestScore;
	}

	public static void StartBonus() {
		if (instantiate == null) 
			return;
		instantiate.startBonus();
	}
	
	private void startBonus() {
		StartCoroutine(_startBonus());
	}
	
	/// <summary>
	/// Slow motion lasts bonusTime in scaled time, so at 0.5 speed the 3 seconds take about 6 real
	/// seconds.
	/// </summary>
	private IEnumerator _startBonus() {
		
		// ADD SLOWMO
		Time.timeScale = slowmoForce;
		
		yield return new WaitForSeconds(bonusTime);
		
		// DISABLE SLOWMO
		Time.timeScale = 1.0f;
	}























	/* 
	 * 
	 * Stage
	 * 
	 * 
	 */
	
	
	public static void SwitchState(GameState _state) {
		if (instantiate == null) 
			return;

 		// Listeners run before state is assigned, so during the event GameController.state still
 		// holds the previous state; they must use the argument.
 		if (onSwitchState != null)
			onSwitchState (_state);
		state = _state;

		switch (state) {
		case GameState.Menu:
			instantiate.ResetGame ();
			break;
		case GameState.Restart:
			// Listeners receive Restart, then Game from the nested call below, and state ends as
			// Game.
			instantiate.ResetGame ();
			// Restart starts play again.
			SwitchState (GameState.Game);
			break;
		case GameState.Shop:

			break;
		case GameState.Game:
			instantiate.ResumeGame ();
			break;
		case GameState.Pause:
			instantiate.PauseGame ();
			break;
		case GameState.Finish:
			instantiate.FinishGame ();
			break;
		}
	}

	private void load() {
		allDistance = PlayerPrefs.GetInt ("allDistance");
		bestDistance = PlayerPrefs.GetInt ("distance");
		bestScore = PlayerPrefs.GetInt ("score");
		money = PlayerPrefs.GetInt ("money");
	}

	private void save() {
		PlayerPrefs.SetInt ("allDistance", allDistance);
		PlayerPrefs.SetInt ("distance", bestDistance);
		PlayerPrefs.SetInt ("score", bestScore);
		PlayerPrefs.SetInt ("money", money);
	}

	public void ResetGame() {
		score = 0;
		distance = 0;
		load ();
	}

	public void StartGame() {
		Time.timeScale = 1;
	}

	public void PauseGame() {
		Time.timeScale = 0;
	}

	public void ResumeGame() {
		Time.timeScale = 1;
	}

	/// <summary>
	/// Bests only rise; money and the total distance are saved alongside them.
	/// </summary>
	public void FinishGame() {
		if (bestScore < score)
			bestScore = score;
		if (bestDistance < distance)
			bestDistance = distance;
		save ();
	}





	
	/* 
	 * 
	 * MonoBehaviour
	 * 
	 * 
	 */

	private void Awake() {
		// A second controller logs an error and leaves the first registered; the static calls keep
		// using the first.
		if (instantiate != null) {
			Debug.LogError("ERROR: Game controller already exist.");
			return;
		}
		instantiate = this;
	}
	
	private void Start() {
		SwitchState(GameState.Menu);
	}


}
