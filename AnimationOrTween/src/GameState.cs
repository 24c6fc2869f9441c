using UnityEngine;

/**
 * @brief В этом файле содержаться все игровые состояния приложения
 */
public enum GameState
{
	/// <summary>
	/// States are sent through GameController.onSwitchState to generator and water.
	/// </summary>
	Menu, //!< Указывает, что игра находится в состоянии меню
	Shop, //!< Указывает, что игра находится в состоянии магазина
	Game, //!< Указывает, что игра находится в состоянии геймплея
	Pause, //!< Указывает, что игра находится в состоянии паузы
	/// <summary>
	/// Restart is handled as a game state that starts play again.
	/// </summary>
	Restart, //!< Указывает, что игра находится в состоянии рестарта 
	Finish //!< Указывает, что игра находится в состоянии окончания игры
}
