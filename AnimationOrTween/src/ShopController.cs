/*
 * Holds the purchasable characters and level styles and persists their unlocked flags in
 * PlayerPrefs under keys character_N and block_N. Characters are rebuilt at Start from the prefab
 * names, priced in steps of 300, then loaded and applied. Static methods serve the shop UI:
 * SelectItem previews an item through the level generator, ChooseItem applies it and returns to
 * Menu, and BuyItem unlocks it by total distance for levels or by money for characters. The static
 * calls go through the one registered instance and do nothing or return a default when none
 * exists.
 */
using UnityEngine;
using System;



public class ShopController : MonoBehaviour {

	public enum Type {
		Character = 0,
		Block = 1,
	}



	[System.Serializable]
	public class CharacterItem {
		public string label;
		public int price;
		public bool isEnable;
		public GameObject prefab;
	}
	[System.Serializable]
	public class LevelItem {
		public string label;
		public int distance;
		public bool isEnable;
		public GameObject startPlatform;
		public GameObject[] walls;
		public GameObject[] blocks;
	}


	private const int moneyDelta = 300;
	
	
	
	// Редуцируем синглтон
	private static ShopController instantiate;
	
	// Ссылка на менеджер уровня
	public LevelGenerator level;
	
	public string[] names;
	
	public LevelItem[] blockItems;
	public CharacterItem[] characterItems;







	/* 
	 * 
	 * Прототипы
	 * 
	 * 
	 */

	public static bool IsEnableItem(int _index, Type _type) {
		if (instantiate == null) 
			return false;

		switch (_type) {
		case Type.Block :
			// An index at or past the end reports the item as locked.
			if (_index >= instantiate.blockItems.Length)
				return false;
			return instantiate.blockItems[_index].isEnable;
		case Type.Character :
			if (_index >= instantiate.characterItems.Length)
				return false;
			return instantiate.characterItems[_index].isEnable;
		default:
			return false;
		}
	}

	public static void SelectItem(int _index, Type _type) {
		if (instantiate == null) 
			return;
		switch (_type) {
		case Type.Block:
			instantiate.level.SwitchWallObjects(instantiate.blockItems[_index].walls);
			instantiate.level.SwitchBlockObjects(instantiate.blockItems[_index].blocks);
			instantiate.level.SwitchPlatform(instantiate.blockItems[_index].startPlatform);
			break;
		case Type.Character:
			instantiate.level.SwitchPlayer(instantiate.characterItems[_index].prefab);
			break;
		}
	}

	public static void ChooseItem(int _index, Type _type) {
		if (instantiate == null) 
			return;
		switch (_type) {
		case Type.Block:
			// A locked choice falls back to index 0 before anything is applied.
			if(!instantiate.blockItems[_index].isEnable)
				_index = 0;
			instantiate.level.SetWallObjects(instantiate.blockItems[_index].walls);
			instantiate.level.SetBlockObjects(instantiate.blockItems[_index].blocks);
			instantiate.level.SetPlatformPrefab(instantiate.blockItems[_index].startPlatform);
			// Returning to Menu resets the run and reloads the counters from PlayerPrefs.
			GameController.SwitchState(GameState.Menu);
			break;
		case Type.Character:
			if(!instantiate.characterItems[_index].isEnable)
				_index = 0;
			instantiate.level.SetPlayerPrefab(instantiate.characterItems[_index].prefab);
			GameController.SwitchState(GameState.Menu);
			break;
		}
	}

	public static void BuyItem(int _index, Type _type) {
		if (instantiate == null) 
			return;
		int money = GameController.GetMoney ();
		int distance = GameController.GetAllDistance ();
		switch (_type) {
		case Type.Block:
			if(instantiate.blockItems[_index].isEnable)
				return;
			
			// Levels cost nothing: only the lifetime distance is compared, so 450 against a 500
			// requirement keeps the level locked.
			if(instantiate.blockItems[_index].distance > distance)
				return;
			instantiate.blockItems[_index].isEnable = true;
			instantiate.saveData();
			break;
		case Type.Character:
			if(instantiate.characterItems[_index].isEnable)
				return;

			if(instantiate.characterItems[_index].price > money)
				return;
			// The money left is saved with the unlock, since Menu reloads money from PlayerPrefs.
			GameController.AdjustMoney(-instantiate.characterItems[_index].price);
			PlayerPrefs.SetInt("money", GameController.GetMoney());
			instantiate.characterItems[_index].isEnable = true;
			instantiate.saveData();
			break;
		}
	}


	/// <summary>
	/// Returns -1 when no shop is registered or the type is unknown.
	/// </summary>
	public static int getItemsCount(Type _type) {
		if (instantiate == null) 
			return -1;
		switch (_type) {
		case Type.Block:
			return instantiate.blockItems.Length;
		case Type.Character:
			return instantiate.characterItems.Length;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Lists only character indexes, in ascending order; an empty array means every character is
	/// unlocked.
	/// </summary>
	public static int[] getLockedIndexes() {
		if (instantiate == null) 
			return null;
		int[] array;
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int> ();
		for (int i = 0; i < instantiate.characterItems.Length; i++) {
			if(instantiate.characterItems[i].isEnable)
				continue;
			list.Add(i);
		}
		array = new int[list.Count];
		list.CopyTo (array);
		return array;
	}

	public static CharacterItem[] getCharacters() {
		if (instantiate == null) 
			return null;
		// Returns the live array, so callers that change isEnable change the shop's own items.
		return instantiate.characterItems;
	}

	/// <summary>
	/// First locked character in list order, or null when all are unlocked.
	/// </summary>
	public static CharacterItem getLockedCharacter() {
		if (instantiate == null) 
			return null;
		foreach (CharacterItem ci in instantiate.characterItems) {
			if(!ci.isEnable)
				return ci;
		}
		return null;
	}

	/// <summary>
	/// The same lookup over the level styles.
	/// </summary>
	public static LevelItem getLockedBlock() {
		if (instantiate == null) 
			return null;
		foreach (LevelItem li in instantiate.blockItems) {
			if(!li.isEnable)
				return li;
		}
		return null;
	}
	
	public static LevelItem[] getBlocks() {
		if (instantiate == null) 
			return null;
		return instantiate.blockItems;
	}


	/* 
	 * 
	 * Stage
	 * 
	 * 
	 */
	
	
	/// <summary>
	/// Загрузка данных
	/// </summary>
	public void loadData() {
		for (int i = 0; i < characterItems.Length; i++) {
			// A free item is unlocked without consulting PlayerPrefs.
			if(characterItems[i].price <= 0) {
				characterItems[i].isEnable = true;
			}
			else {
				string key = "character_" + i;
				// Первая загрузка
				if(!PlayerPrefs.HasKey(key)) {
					Debug.Log("Item: " + key + " Not Saved.");
					PlayerPrefs.SetInt(key, 0); // disable
				}
				int enable = PlayerPrefs.GetInt(key);
				characterItems[i].isEnable = Convert.ToBoolean(enable);
			}
		}
		for (int i = 0; i < blockItems.Length; i++) {
			if(blockItems[i].distance <= 0) {
				blockItems[i].isEnable = true;
			}
			else {
				string key = "block_" + i;
				// A missing block key reads as 0, leaving the level locked until bought.
				int enable = PlayerPrefs.GetInt(key);
				blockItems[i].isEnable = Convert.ToBoolean(enable);
			}
		}
		// Flushes the character keys written for first-time items.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Сохранение данных
	/// </summary>
	public void saveData() {
		// Every flag is written, including those of free items, so a key exists for each index.
		for (int i = 0; i < characterItems.Length; i++) {
			string key = "character_" + i;
			int enable = Convert.ToInt32(characterItems[i].isEnable);
			PlayerPrefs.SetInt(key, enable);
		}
		for (int i = 0; i < blockItems.Length; i++) {
			string key = "block_" + i;
			int enable = Convert.ToInt32(blockItems[i].isEnable);
			PlayerPrefs.SetInt(key, enable);
		}
		PlayerPrefs.Save ();
	}

	private void loadCharacters() {
		// Replaces the array filled by loadData in Awake, so the unlock flags are loaded again
		// below for the new items.
		characterItems = new CharacterItem[names.Length];
		// Example: names a, b, c with b missing give a price 0 and c price 300, since the step is
		// added only after a successful load.
		int delta = 0;
		for (int i = 0; i < names.Length; i++) {
			GameObject item = Resources.Load("Prefabs/" + names[i], typeof(GameObject)) as GameObject;
			// A failed load is logged, gets no price and is left out of the items below.
			if(item == null) {
				Debug.Log ("Character '" + names[i] + "' not loaded!");
				continue;
			}
			characterItems[i] = new CharacterItem();
			characterItems[i].label = names[i];
			characterItems[i].prefab = item;
			characterItems[i].price = delta;
			delta += moneyDelta;
		}
		// Compacting removes the gaps, so later items shift down and their PlayerPrefs keys follow
		// the new indexes.
		characterItems = Array.FindAll(characterItems, ci => ci != null);
		loadData ();
		// Item 0 is previewed and applied at startup; ChooseItem also switches the game to Menu.
		SelectItem (0, Type.Character);
		ChooseItem (0, Type.Character);
	}

	private void onSwitchState(GameState _state) {
		switch (_state) {


		}
	}



	/* 
	 * 
	 * MonoBehaviour
	 * 
	 * 
	 */
	
	private void OnEnable() {
		// A second shop logs an error and does not subscribe; the registered one subscribes again
		// when it is re-enabled.
		if (instantiate != null && instantiate != this) {
			Debug.LogError("ERROR: Shop controller already exist.");
			return;
		}
		instantiate = this;
		GameController.onSwitchState += onSwitchState;
	}
	
	private void OnDisable() {
		GameController.onSwitchState -= onSwitchState;
	}

	/// <summary>
	/// Runs before OnEnable registers the instance, on the inspector-filled arrays.
	/// </summary>
	private void Awake() {
		loadData ();
	}
	
	private void Start() {
		loadCharacters ();
	}

}
