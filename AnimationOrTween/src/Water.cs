using UnityEngine;

/**
 * @brief Класс управляет анимацией и движением воды
 */
public class Water : MonoBehaviour 
{
	private Transform mTransform; //!< ссылка на объект воды
	private Vector3 mStartPosition; //!< изначальная позиция объекта воды
	[SerializeField]
	private float height; //!< высота к которой двигается вода
	[SerializeField]
	private float rotateSpeed; //!< скорость анимации
	[SerializeField]
	private float moveSpeed; //!< скорость движения
	private bool isMove; //!< включено/выключено движение объекта
	
	/**
	 * @brief Установка позиции объекта в вертикальной плоскости
	 */
	public void setHeight(float _height)
	{
		height = _height;
	}
	
	/**
	 * @brief Сброс изменений объекта
	 */
	public void reset()
	{
		// Target height is reset too, or move would pull the water back to its old target.
		height = mStartPosition.y;
		mTransform.position = mStartPosition;
	}
	
	/**
	 * @brief Вращение объекта
	 */
	public void rotate()
	{
		mTransform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
	}
	
	/**
	 * @brief Движение объекта
	 */
	public void move()
	{
		if(!isMove)
			return;

	    Vector3 pos = new Vector3(0.0f, height, 0.0f);
		// Lerp by deltaTime × moveSpeed moves a fraction of the remaining distance each step, so
		// the water eases in and slows near the target.
		mTransform.position = Vector3.Lerp(mTransform.position, pos, Time.deltaTime * moveSpeed);
	}
	
	/**
	 * @brief Подписка на состояние игры
	 */
	private void switchState(GameState _state)
	{
		switch(_state)
		{
		    case GameState.Menu:
			    isMove = false;
		    break;
		    case GameState.Game:
		    // Restart falls through to Game so the water keeps rising after a restart.
		    case GameState.Restart:
			    isMove = true;
		    break;
		    case GameState.Shop:
			    isMove = false;
		    break;
		    case GameState.Pause:
			    isMove = false;
		    break;
		    case GameState.Finish:
			    isMove = false;
		    break;
		}
	}
	
	
	void OnEnable()
	{
		GameController.onSwitchState += switchState;
	}
	
	void OnDisable()
	{
		GameController.onSwitchState -= switchState;
	}
	
	void Awake()
	{
		mTransform = GetComponent<Transform>();
		// The start position is captured once, so reset always returns to the placement in the
		// scene.
		mStartPosition = mTransform.position;
		reset();
	}
	
	/// <summary>
	/// Runs in FixedUpdate, so Time.deltaTime here is the fixed step.
	/// </summary>
	void FixedUpdate () 
	{
		rotate();
		move();
	}
}
