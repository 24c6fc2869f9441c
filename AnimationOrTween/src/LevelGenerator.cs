using UnityEngine;

/// <summary>
/// Builds the level from fixed-size ring buffers of blocks, walls and pickups, recycling slots as
/// play advances and following game state changes.
/// </summary>
public class LevelGenerator : MonoBehaviour 
{
	private const int blocksCount = 50; //!< количество объектов ландшафта
	private const int blockUpdate = 3; //!< количество обновлений для отображения объекта
	private const int objectsCount = 20; //!< количество бонусов
	private const int objectsUpdate = 1; //!< количество обновлений для отображения бонуса
	private const int wallsCount = 20; //!< количество объектов стен
	private const int wallsUpdate = 5; //!< количество обновлений для отображения объекта стены
	private const float bonusDropRate = 0.05f; //!< вероятность появления бонуса
	private const float cointDropRate = 0.5f; //!< вероятность появления денег
	
	/// <summary>
	/// Holds the first instance created; later instances log an error in Awake and never replace
	/// it.
	/// </summary>
	private static LevelGenerator instantiate;
	
	public CameraController cameraController; //!< ссылка на скрипт контроллера камеры
	public GameObject platformPrefab; //!< ссылка на префаб платформы
	public GameObject playerPrefab; //!< ссылка на префаб игрока
	public GameObject cointPrefab; //!< ссылка на префаб бонуса монет
	public GameObject bonusPrefab; //!< ссылка на префаб случайного бонуса
	public GameObject[] blockPrefabs; //!< ссылки на префабы объектов сцены
	public GameObject[] wallsPrefabs; //!< ссылки на префабы стен
	public Water water; //!< ссылка скрипт воды
	
	public float offsetPlayerHeight; //!< высота спавна игрока
	public float offsetObjectHeight; //!< отступ от предыдущего бонуса
	public float deltaObjectHeight; //!< промежуток между бонусами
	
	public float offsetWallHeight; //!< отступ от предыдущей стены
	public float deltaWallHeight; //!< промежуток между стенами
	
	public float offsetBlockHeight; //!< отступ от предыдущего объекта
	public float deltaBlockHeight; //!< промежуток между объектами
	
	[SerializeField]
	private Vector2 speedRange; //!< диапозон возможных скоростей анимации
	
	private GameObject platformObject; //!< ссылка на объект платформы
	private GameObject playerObject; //!< ссылка на объект игрока
	private GameObject[] objects; //!< массив бонусов
	private GameObject[] blocks; //!< массив объекты ландшафта
	private GameObject[] walls; //!< массив стен
	
	private float currentObjectHeight; //!< позиция следующего бонуса
	private float currentBlockHeight; //!< позиция следующего объекта
	private float currentWallHeight; //!< позиция следующей стены
	
	private int updateCount; //!< текущее количество обновлений
	private int objectIndex; //!< текущий индекс массива бонусов
	private int updateIndex; //!< текущий индекс обновления объектов
	private int blockIndex; //!< текущий индекс массива объектов
	private int wallIndex; //!< текущий индекс массива стен
	
	public float updateBlockTime; //!< время обновления объектов
	private float updateBlockTimer; //!< таймер обновления объектов
	
	private bool isGenerate; //!< вылючение/выключение генерации объектов
	
	public void SwitchPlatform(GameObject platform)
	{
		SetPlatformPrefab(platform);
		ResetPlatform();
	}
	
	public void SetPlatformPrefab(GameObject platform)
	{
		platformPrefab = platform;
	}
	
	public void SwitchPlayer(GameObject player)
	{
		SetPlayerPrefab(player);
		ResetPlayer();
	}
	
	public void SetPlayerPrefab(GameObject player)
	{
		playerPrefab = player;
	}
	
	public void SwitchWallObjects(GameObject[] wallObjects)
	{
		SetWallObjects(wallObjects);
		ResetWalls();
	}
	
	public void SetWallObjects(GameObject[] wallObjects)
	{
		// Writes to the registered instance, not this one; does nothing until some Awake has run.
		if(instantiate == null)
		    return;
		instantiate.wallsPrefabs = wallObjects;
	}

	public void SwitchBlockObjects(GameObject[] blockObjects)
	{
		SetBlockObjects(blockObjects);
		ResetBlocks();
	}
	
	public void SetBlockObjects(GameObject[] blockObjects)
	{
		if(instantiate == null)
		    return;
		instantiate.blockPrefabs = blockObjects;
	}
	
	/**
	 * @brief Рестарт генерации мира
	 */
	private void Restart()
	{
		// Reset recreates the player object, so the PlayerController must be fetched afterwards
		// from the new instance.
		Reset();
		PlayerController playerController = playerObject.GetComponent<PlayerController>();
		playerController.Restart();
	}
	
	/**
	 * @brief Сброс уровня на начальные значения
	 */
	private void Reset()
	{
		// Counters restart at zero so the first blockUpdate ticks again only animate blocks before
		// any are recycled.
		updateCount = 0;
		updateIndex = 0;
		updateBlockTimer = 0.0f;
		
		ResetBlocks();
		ResetWalls();
		ResetWater();
		ResetPlayer();
		ResetPlatform();
		ResetObjects();
	}
	
	/**
	 * @brief Сброс бонусов
	 */
	private void ResetObjects()
	{
		objectIndex = 0;
		// Reset starts at offsetObjectHeight and steps by deltaObjectHeight, as later generation
		// does.
		currentObjectHeight = offsetObjectHeight;
		if(objects == null)
		    objects = new GameObject[objectsCount];

		for(int i=0; i<objectsCount; ++i)
		{
			if(objects[i] != null)
				Destroy(objects[i]);
			// GenerateObject may return null (no drop), leaving an empty slot that GenerateObjects
			// will fill later.
			objects[i] = GenerateObject();
			
			if(objects[i] != null)
			    objects[i].transform.position = new Vector3(0.0f, currentObjectHeight, 0.0f);
			
			currentObjectHeight += deltaObjectHeight;
		}
	}
	
	/**
	 * @brief Сброс платформы
	 */
	private void ResetPlatform()
	{
		if(platformObject != null)
			Destroy(platformObject);
		
		Vector3 pos = Vector3.zero;
		platformObject = Instantiate(platformPrefab, pos, platformPrefab.transform.rotation) as GameObject;
	}
	
	/**
	 * @brief Сброс игрока
	 */
	private void ResetPlayer()
	{
		if(playerObject != null)
			Destroy(playerObject);
		
		Vector3 pos = new Vector3(0.0f, offsetPlayerHeight, 0.0f);
		playerObject = Instantiate(playerPrefab, pos, playerPrefab.transform.rotation) as GameObject;
		cameraController.SetTarget(playerObject.transform);
	}
	
	/**
	 * @brief Сброс воды
	 */
	private void ResetWater()
	{
		water.reset();
	}
	
	/**
	 * @brief Сброс объектов ландшафта
	 */
	private void ResetBlocks()
	{
		blockIndex = 0;
		currentBlockHeight = offsetBlockHeight;
		if(blocks == null)
		    blocks = new GameObject[blocksCount];
		
		for(int i=0; i<blocksCount; ++i)
		{
			if(blocks[i] != null)
				Destroy(blocks[i]);
			
			// Random.Range with int bounds excludes the upper bound, so index is always valid; an
			// empty blockPrefabs array throws here.
			int index = UnityEngine.Random.Range(0, blockPrefabs.Length);
			blocks[i] = Instantiate(blockPrefabs[index]) as GameObject;
			Platform platform = blocks[i].GetComponent<Platform>();
			// Blocks stay still until UpdateBlocks reaches them in order.
			platform.StopAnimation();
			
			blocks[i].transform.position = new Vector3(0.0f, currentBlockHeight, 0.0f);
			
			float speed = Random.Range(speedRange.x, speedRange.y);
			platform.SetSpeed(speed);
			// Example: offset 2, delta 3 gives heights 2, 5, 8 and so on for the 50 blocks.
			currentBlockHeight += deltaBlockHeight;
		}
	}
		
	/**
	 * @brief Сброс объектов стен
	 */
	private void ResetWalls()
	{
		wallIndex = 0;
		currentWallHeight = offsetWallHeight;
		if(walls == null)
		    walls = new GameObject[wallsCount];
		for(int i=0; i<wallsCount; ++i)
		{
			if(walls[i] != null)
				Destroy(walls[i]);
			// Unlike GenerateWalls, there is no empty-array guard here.
			int index = UnityEngine.Random.Range(0, wallsPrefabs.Length);
			walls[i] = Instantiate(wallsPrefabs[index]) as GameObject;
			walls[i].transform.position = new Vector3(0.0f, currentWallHeight, 0.0f);
			currentWallHeight += deltaWallHeight;
		}
	}
	
	/**
	 * @brief Генерация стен
	 */
	private void GenerateWalls()
	{
		if(!isGenerate)
			return;
		if(wallsPrefabs.Length <= 0)
			return;
		
		Vector3 pos = new Vector3(0.0f, currentWallHeight, 0.0f);
		
		// Walls are reused rather than recreated: the oldest slot is moved to the top of the
		// column.
		walls[wallIndex].transform.position = pos;
		walls[wallIndex].SetActive(true);
		currentWallHeight += deltaWallHeight;
		
		wallIndex++;
		if(wallIndex >= wallsCount)
			wallIndex = 0;
	}
	
	/**
	 * @brief Обновление объектов
	 */
	private void UpdateBlocks()
	{
		if(!isGenerate)
			return;
		updateBlockTimer += Time.deltaTime;

		// The interval is replaced by the animation length of the block just started, so the next
		// block starts when this one finishes.
		if(updateBlockTimer >= updateBlockTime)
		{
			updateBlockTimer = 0.0f;
			
			Platform platform = blocks[updateIndex].GetComponent<Platform>();
			platform.PlayAnimation();
			updateBlockTime = platform.GetTime();
			
			// Water chases the height of the block being animated, keeping it one step behind the
			// climb.
			water.setHeight(blocks[updateIndex].transform.position.y);
			
			// The block recycled is blockUpdate slots behind the one being animated, so recycled
			// blocks are ones already passed.
			if(updateCount >= blockUpdate)
				GenerateBlocks();
			if(updateCount >= objectsUpdate)
				GenerateObjects();
			// Walls advance every wallsUpdate ticks; the updateCount > 0 check skips tick zero,
			// where 0 % 5 would also match.
			if(updateCount > 0 && updateCount % wallsUpdate == 0)
				GenerateWalls();
			
			updateCount++;
			updateIndex++;
			if(updateIndex >= blocksCount)
				updateIndex = 0;
		}
	}
	
	/**
	 * @brief Генерация бонуса
	 */
	private GameObject GenerateBonus()
	{
		float value = UnityEngine.Random.value;
		// Bonus is tried first; with rates 0.05 and 0.5, a slot gets a bonus about 5% of the time
		// and coins about 47.5% (0.95 × 0.5).
		if(value <= bonusDropRate)
		{
			Vector3 pos = new Vector3(0.0f, currentObjectHeight, 0.0f);
			return Instantiate(bonusPrefab, pos, bonusPrefab.transform.rotation) as GameObject;
		}
		return null;
	}
	
	/**
	 * @brief Генерация монет
	 */
	private GameObject GenerateCoints()
	{
		float value = UnityEngine.Random.value;
		if(value <= cointDropRate)
		{
			Vector3 pos = new Vector3(0.0f, currentObjectHeight, 0.0f);
			return Instantiate(cointPrefab, pos, cointPrefab.transform.rotation) as GameObject;
		}
		return null;
	}
	
	/**
	 * @brief Генерация бонуса
	 */
	private GameObject GenerateObject()
	{
		GameObject item = GenerateBonus();
		if(item == null)
			item = GenerateCoints();
		
		return item;
	}
	
	/**
	 * @brief Генерация бонусов
	 */
	private void GenerateObjects()
	{
		if(!isGenerate)
			return;
		// A slot is refilled only once its pickup is gone (taken and destroyed); otherwise the
		// index and height do not advance.
		if(objects[objectIndex] == null)
		{
			// The new pickup spawns at currentObjectHeight before it is advanced by
			// deltaObjectHeight.
			objects[objectIndex] = GenerateObject();
			
			currentObjectHeight += deltaObjectHeight;
			
			objectIndex++;
			if(objectIndex >= objectsCount)
				objectIndex = 0;
		}
	}
	
	/**
	 * @brief Генерация объектов ландшафта
	 */
	private void GenerateBlocks()
	{
		if(!isGenerate)
			return;
		if(blockPrefabs.Length <= 0)
			return;
		// The recycled slot's old block is destroyed and a fresh random prefab takes its place at
		// the top.
		if(blocks[blockIndex] != null)
			Destroy(blocks[blockIndex]);
		
		int index = UnityEngine.Random.Range(0, blockPrefabs.Length);
		blocks[blockIndex] = Instantiate(blockPrefabs[index]) as GameObject;
		Platform platform = blocks[blockIndex].GetComponent<Platform>();
		platform.StopAnimation();
		
		Vector3 pos = new Vector3(0.0f, currentBlockHeight, 0.0f);
		blocks[blockIndex].transform.position = pos;
		
		float speed = Random.Range(speedRange.x, speedRange.y);
		platform.SetSpeed(speed);
		currentBlockHeight += deltaBlockHeight;
		
		blockIndex++;
		if(blockIndex >= blocksCount)
			blockIndex = 0;
	}
	
	/**
	 * @brief Подписка на состояние игры
	 */
	private void switchState(GameState _state)
	{
		switch(_state)
		{
		    case GameState.Menu:
			    isGenerate = false;
			    // Entering the menu rebuilds the whole level so the next game starts from the
			    // initial layout.
			    Reset();
		    break;
		    case GameState.Game:
			    isGenerate = true;
		    break;
		    case GameState.Restart:
			    isGenerate = true;
			    // isGenerate is set first; Restart itself rebuilds the level regardless.
			    Restart();
		    break;
		    case GameState.Shop:
			    isGenerate = false;
		    break;
		    case GameState.Pause:
			    isGenerate = false;
		    break;
		    case GameState.Finish:
			    isGenerate = false;
		    break;
		}
	}
	
	
	void OnEnable()
	{
		// Subscription mirrors OnDisable so a disabled generator receives no state changes.
		GameController.onSwitchState += switchState;
	}
	
	void OnDisable()
	{
		GameController.onSwitchState -= switchState;
	}
	
	/**
	 * @brief Установка singleton-класса
	 */
	void Awake()
	{
		if(instantiate != null)
		{
			Debug.Log("ERROR: Level generator already exist");
			return;
		}
		instantiate = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Start runs after all Awake calls, so Water has its start position before reset is
		// called.
		Reset();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateBlocks();
	}
}
