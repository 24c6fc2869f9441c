/*
 * Runs the shop screen: it holds the current tab and item index, previews each item through
 * ShopController.SelectItem and shows the choose, buy or lock button with a matching description.
 * Next and previous wrap around the active list, buying refreshes the view, and opening or
 * starting the screen returns to the first level style. Free items found while browsing are marked
 * unlocked in the shop's shared arrays.
 */
using UnityEngine;

public class ShopUIController : MonoBehaviour {
	
	public enum Tab {
		Block = 0,
		Character = 1
	}

	// Редуцируем синглтон
	private static ShopUIController instantiate;
	
	// GUI Elements
	public Tab tab;
	public GameObject buyButton;
	public GameObject chooseButton;
	public GameObject lockButton;
	public GameObject popup;
	public GameObject shadow;
	public GameObject lockIco;
	public GameObject description;
	public UISprite charactersTapDisable;
	public UISprite levelsTapDisable;
	public UILabel popupLabel;
	public UILabel descriptionLabel;
	
	// Выбранный предмет
	private int index;
	
	
	
	
	
	/* 
	 * 
	 * Прототипы
	 * 
	 * 
	 */
	
	public void switchPopup() {
		// Each call flips the popup and sets its text for the active tab.
		popup.SetActive (!popup.activeSelf);
		switch (tab) {
		case Tab.Block :
			popupLabel.text = "NOT ENOUGH DISTANCE";
			break;
		case Tab.Character :
			popupLabel.text = "NOT ENOUGH MONEY";
			break;
		default:
			break;
		}
	}
	
	public void switchLevelsTab() {
		// Первичная загрузка данных используем по минимуму
		if (!ShopController.IsEnableItem(index, ShopController.Type.Character)) {
			index = 0;
			selectItem();
		}
		levelsTapDisable.alpha = 1.0f;
		charactersTapDisable.alpha = 0.0f;
		tab = Tab.Block;
		index = 0;
		selectItem ();
	}
	
	public void switchCharactersTab() {
		// Первичная загрузка данных используем по минимуму
		if (!ShopController.IsEnableItem(index, ShopController.Type.Block)) {
			index = 0;
			selectItem();
		}
		levelsTapDisable.alpha = 0.0f;
		charactersTapDisable.alpha = 1.0f;
		tab = Tab.Character;
		index = 0;
		selectItem ();
	}
	
	public void selectItem() {

		switch (tab) {
		case Tab.Block :

			ShopController.LevelItem[] levels = ShopController.getBlocks();
			ShopController.SelectItem(index, ShopController.Type.Block);
			// Первый блок - открыт по умолчанию
			if(levels[index].distance <= 0) {
				levels[index].isEnable = true;
			}
			// Если предмет доступен
			if(levels[index].isEnable) {
				// Показываем кнопку выбрать
				lockButton.SetActive(false);
				buyButton.SetActive(false);
				chooseButton.SetActive(true);
				lockIco.SetActive(false);
				shadow.SetActive(false);
				description.SetActive(true);
				descriptionLabel.text = string.Empty;
			}
			else{
				// Устанавливаем инфу
				lockIco.SetActive(true);
				shadow.SetActive(true);
				description.SetActive(true);
				lockButton.SetActive(false);
				buyButton.SetActive(false);
				chooseButton.SetActive(false);
				// Если не достаточно расстояние
				int distance = GameController.GetAllDistance();
				// Example: a total of 120 against 500 shows "NOT ENOUGH DISTANCE" with 120/500 and
				// the lock button; at 500 or more the buy button appears.
				if(distance < levels[index].distance) {
					lockIco.SetActive(true);
					shadow.SetActive(true);
					description.SetActive(true);
					lockButton.SetActive(true);
					descriptionLabel.text = "NOT ENOUGH DISTANCE\n" + distance.ToString() + "/" + levels[index].distance.ToString();
				}
				else{
					buyButton.SetActive(true);
					descriptionLabel.text = "UNLOCK THIS LOCATION";
				}
			}
			break;

		case Tab.Character :

			ShopController.CharacterItem[] characters = ShopController.getCharacters();
			ShopController.SelectItem(index, ShopController.Type.Character);
			// Первый персонаж - открыт по умолчанию
			if(characters[index].price == 0) {
				characters[index].isEnable = true;
			}
			// Если предмет доступен
			if(characters[index].isEnable) {
				// Показываем кнопку выбрать
				lockButton.SetActive(false);
				buyButton.SetActive(false);
				chooseButton.SetActive(true);
				lockIco.SetActive(false);
				shadow.SetActive(false);
				description.SetActive(true);
				descriptionLabel.text = string.Empty;
			}
			else{
				// Устанавливаем инфу
				lockButton.SetActive(false);
				buyButton.SetActive(false);
				chooseButton.SetActive(false);
				lockIco.SetActive(true);
				shadow.SetActive(true);
				description.SetActive(true);
				// Если не достаточно денег
				if(GameController.GetMoney() < characters[index].price) {
					descriptionLabel.text = "NOT ENOUGH MONEY, \n" + GameController.GetMoney().ToString() + "/" + characters[index].price.ToString();
					lockButton.SetActive(true);
				}
				else{
					descriptionLabel.text = "BUY FOR " + characters[index].price.ToString() + " MONEY";
					buyButton.SetActive(true);
				}
			}
			break;
		}
	}
	
	public void chooseItem() {
		switch (tab) {
		case Tab.Block :
			ShopController.ChooseItem(index, ShopController.Type.Block);
			break;
		case Tab.Character :
			ShopController.ChooseItem(index, ShopController.Type.Character);
			break;
		}
	}
	
	public void nextItem() {
		index++;
		// Wraps past the end: with 4 items, index 3 moves to 0.
		int size = tab == Tab.Block ? ShopController.getItemsCount (ShopController.Type.Block) : ShopController.getItemsCount (ShopController.Type.Character);
		if (index >= size)
			index = 0;
		selectItem ();
	}
	
	public void prevItem() {
		index--;
		int size = tab == Tab.Block ? ShopController.getItemsCount (ShopController.Type.Block) : ShopController.getItemsCount (ShopController.Type.Character);
		// With 4 items, index 0 moves back to 3.
		if (index < 0)
			index = size-1;
		selectItem ();
	}

	public void buyItem() {
		switch (tab) {
		case Tab.Block :
			ShopController.BuyItem(index, ShopController.Type.Block);
			break;
		case Tab.Character :
			ShopController.BuyItem(index, ShopController.Type.Character);
			break;
		}
		// Redraws the current item so the buttons reflect whether the purchase went through.
		selectItem ();
	}
	
	
	
	/* 
	 * 
	 * MonoBehaviour
	 * 
	 * 
	 */

	private void OnEnable() {
		// Первичная загрузка магазина
		switchLevelsTab ();
		// Reopening the shop always starts on the level tab at index 0; selectItem repeats the
		// selection made inside switchLevelsTab.
		selectItem ();
	}
	
	private void Awake() {
		// A second instance logs an error and leaves the first registered.
		if (instantiate != null) {
			Debug.LogError("ERROR: Shop controller already exist.");
			return;
		}
		instantiate = this;
	}
	
	private void Start() {
		switchLevelsTab ();
		selectItem ();
	}

}
