/*
 * Drives the player body: a left click on the ground launches a jump, trigger and collision
 * callbacks turn contacts into scoring, getting stuck, drowning or death, and GameController's
 * state event toggles whether input is accepted. The Animator integer Hit carries the zone that
 * struck the player, with -1 for none. Dying switches the game to Finish, whose event in turn
 * removes control; Menu and Restart call Reset to clear flags, cancel pending coroutines and
 * restore physics.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour {

	
	public enum State {
		Idle = 0,
		Jumping,
		Dead,
	}


	/// <summary>
	/// Height added per jump while stuck; jumps repeat until the body rises above the stuck point.
	/// </summary>
	private const float stuckJumpHeight = 0.5f;
	private const string audioPath = "Audio/";
	private const string jumpSoundPath = "jump";
	private const string collectSoundPath = "collect";
	private const string screamSoundPath = "scream_0";
	private const int screamSoundCount = 6;
	

	
	// Редуцируем синглтон
	private static PlayerController instantiate;
	
	
	
	
	// Параметры персонажа
	public State state;
	public float jumpForce;


	private Vector3 stuckPosition;


	// Sounds
	private AudioClip jumpSound;
	private AudioClip collectSound;
	private AudioClip[] screamSounds;
	private Animator mAnimator;
	private Rigidbody mRigidBody;
	private Collider mCollider;
	/// <summary>
	/// Real seconds since the last scored landing; see FixedUpdate and Ground.
	/// </summary>
	private float collideTimer;

	public bool isControlled;
	public bool isGrounded;
	public bool isStuck;
	public bool isDead;


	
	
	
	/* 
	 * 
	 * Стейт
	 * 
	 * 
	 */


	public void Restart() {
		Reset ();
		isControlled = true;
	}

	public void Reset() {
		isStuck = false;
		isDead = false;
		isGrounded = true;
		collideTimer = 0f;
		// A delayed hit still pending belongs to the run that is reset.
		StopAllCoroutines();
		mRigidBody.isKinematic = false;
		mRigidBody.detectCollisions = true;
		mAnimator.SetInteger("Hit", -1);
		mAnimator.SetTrigger("Reset");
	}

	/// <summary>
	/// Контакт с землей
	/// </summary>
	public void Ground() {
		isGrounded = true;
		mAnimator.SetTrigger ("Ground");
		// At most one point of score and distance per real second: a landing 0.6 s after the last
		// scored one scores nothing and leaves the timer running.
		if (collideTimer >= 1.0f) {
			collideTimer = 0f;
			if(GameController.state == GameState.Game) {
				GameController.AdjustScore();
				GameController.AdjustDistance();
			}
		}
	}

	/// <summary>
	/// Прыжок
	/// </summary>
	public void Jump() {
		if (isStuck) {
			mAnimator.SetTrigger ("Jump");
			Vector3 jumpPosition = mRigidBody.position; // копируем позицию в буффер чтобы изменить по 1 координате
			jumpPosition.y += stuckJumpHeight;
			mRigidBody.position = jumpPosition;
			// Example: stuck at y 2 with the body at 1.2, the first jump reaches 1.7 and stays
			// stuck, the second reaches 2.2 and frees the player, placing it at the stuck point
			// lifted by half its collider height; HitZone passes x and z as zero.
			if(stuckPosition.y < mRigidBody.position.y) {
				isStuck = false;
				jumpPosition = stuckPosition;
				jumpPosition.y += mCollider.bounds.size.y / 2;
				mRigidBody.position = jumpPosition;
				mAnimator.SetInteger("Hit", -1);
			}
		}
		else {
			// isGrounded stays false until the next collision calls Ground, which blocks input in
			// mid-air.
			isGrounded = false;
			mAnimator.SetTrigger ("Jump");
			mRigidBody.velocity = new Vector3 (0, jumpForce);
			AudioController.PlaySound(jumpSound);
		}
	}

	/// <summary>
	/// Попадание в ловушку
	/// </summary>
	public void Hit(Zone zone) {
		if (isDead) 
			return;
		mAnimator.SetInteger ("Hit", (int)zone);
		Dead ();
	}

	public void Stuck(Zone zone, Vector3 position) {
		if (isStuck) 
			return;
		Debug.Log ("Stuck");
		mAnimator.SetInteger ("Hit", (int)zone);
		stuckPosition = position;
		isStuck = true;
		// Random.Range with int arguments excludes the maximum, giving indexes 0 to 5 into the six
		// clips.
		int i = UnityEngine.Random.Range (0, screamSoundCount);
		AudioClip clip = screamSounds[i];
		AudioController.PlaySound (clip);
	}

	public void HitDelay(Zone zone, float delay) {
		mAnimator.SetTrigger ("Sweem");
		// Water freezes the body at once; death follows after the delay in scaled time unless the
		// player already died or Reset stopped the coroutine.
		mRigidBody.isKinematic = true;
		StartCoroutine (_HitDelay(zone, delay));
	}
	
	private IEnumerator _HitDelay(Zone zone, float delay) {
		
		yield return new WaitForSeconds(delay);

		if (!isDead) {
			mAnimator.SetInteger ("Hit", (int)zone);
			Dead ();
		}
	}
	
	public void Dead() {
		isDead = true;
		mRigidBody.isKinematic = true;
		// DISABLE colider
		mRigidBody.detectCollisions = false;
		GameController.SwitchState (GameState.Finish);
	}





	/* 
	 * 
	 * Внутренние функции
	 * 
	 * 
	 */

	/// <summary>
	/// Обработка ввода
	/// </summary>
	private void updateInput() {
		if (!isGrounded || !isControlled || isDead)
			return;

		switch (state) {
		case State.Idle:

			if (Input.GetMouseButtonDown(0)) {
				GameObject obj = GUIController.GetHoveredObject();
				// Clicks over a GUI object are ignored, so pressing buttons does not jump.
				if (obj != null) {
					return;
				}
				Jump();
			}
			
			break;
		}
	}
	
	private void updateTestInput() {
		if (!isGrounded || !isControlled || isDead)
			return;
		
		// Debug keys 1 to 3 kill the player with the bottom, middle or top zone.
		if (Input.GetKeyDown (KeyCode.Alpha1)) 
			Hit (Zone.Bottom);
		if (Input.GetKeyDown (KeyCode.Alpha2)) 
			Hit (Zone.Middle);
		if (Input.GetKeyDown (KeyCode.Alpha3)) 
			Hit (Zone.Top);
	}

	/// <summary>
	/// Инициализация звуков
	/// </summary>
	private void loadSounds() {
		jumpSound = Resources.Load(audioPath + jumpSoundPath, typeof(AudioClip)) as AudioClip;
		if (jumpSound == null) Debug.LogError(jumpSoundPath + " not loaded!");
		collectSound = Resources.Load(audioPath + collectSoundPath, typeof(AudioClip)) as AudioClip;
		if (collectSound == null) Debug.LogError(collectSoundPath + " not loaded!");
		screamSounds = new AudioClip[screamSoundCount];
		for (int i = 0; i < screamSoundCount; i++) {
			// Indexes are appended after "scream_0", so clip numbers run from 1 to
			// screamSoundCount; failed loads are logged and leave null entries.
			string path = audioPath + screamSoundPath + (i+1);
			screamSounds[i] = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			if (screamSounds[i] == null) Debug.LogError(path + " not loaded!");
		}
	}

	/// <summary>
	/// Обработка перещелчения игровых состояний
	/// </summary>
	/// <param name="_state">Новый стейт</param>
	private void switchState(GameState _state) {
		switch (_state) {
		case GameState.Menu:
			isControlled = false;
			Reset();
			break;
		case GameState.Game:
			isControlled = true;
			break;
		// GameController raises Restart and then Game, so this handler runs twice per restart.
		case GameState.Restart:
			isControlled = true;
			Reset();
			break;
		case GameState.Shop:
			isControlled = false;
			break;
		case GameState.Pause:
			isControlled = false;
			break;
		case GameState.Finish:
			isControlled = false;
			break;
		}
	}

	
	
	
	/* 
	 * 
	 * MonoBehaviour
	 * 
	 * 
	 */
	
	private void OnEnable() {
		// Only an enabled player follows game state changes.
		GameController.onSwitchState += switchState;
	}
	
	private void OnDisable() {
		GameController.onSwitchState -= switchState;
	}
	
	private void Awake() {
		mAnimator = GetComponent<Animator> ();
		mRigidBody = GetComponent<Rigidbody> ();
		mCollider = GetComponent<Collider> ();
	}

	private void Start() {
		loadSounds ();
	}
	
	private void Update() {
		updateInput();
		
		updateTestInput ();
	}
	
	private void FixedUpdate() {
		// The real time of each fixed step, so slow motion does not change the scoring rate.
		collideTimer += Time.fixedUnscaledDeltaTime;
	}
	
	private void OnTriggerEnter(Collider collision) {
		if (collision.CompareTag ("Objects")) {
			Resource resource = collision.gameObject.GetComponent<Resource>();
			// A collider tagged Objects must carry a Resource component.
			resource.Take();
			AudioController.PlaySound (collectSound);
		}
	}
	
	private void OnCollisionEnter(Collision collision) {
		// Every collision counts as a landing, whatever was hit.
		Ground();
	}
}
