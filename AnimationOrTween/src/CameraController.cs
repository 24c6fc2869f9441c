/*
 * Eases the camera's height toward a target each frame, keeping the vertical gap it had at Start.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour {
	Transform mTransform;
	
	public Transform target;
	public float speed;
	public float heightOffset;
	
	public void SetTarget(Transform _target)
	{
		target = _target;
	}
		//We're making the target's position-y as our y-position
	void updatePosition()
	{
		Vector3 height = mTransform.position;
		height.y = target.position.y + heightOffset;
		// Covers deltaTime*speed of the remaining gap per frame; for example, speed 5 at a 0.02s
		// frame closes 10% of the gap.
		mTransform.position = Vector3.Lerp(mTransform.position, height, Time.deltaTime * speed);
	}
	
	void Awake ()
	{
		mTransform = GetComponent<Transform> ();
	}
	
	void Start ()
	{
		// This replaces any heightOffset set in the inspector.
		heightOffset = mTransform.position.y - target.position.y;
	}
	
	void Update ()
	{
		updatePosition ();
	}
}
