/*
 * Removes its object after delay plus time seconds: a coroutine waits out delay, then schedules
 * Destroy to run after time.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour 
{
	public float delay = 0;
	public float time = 1f;
	
	IEnumerator destroy()
	{
		yield return new WaitForSeconds(delay);
		Destroy(gameObject, time);
	}
	
	void Start ()
	{
		StartCoroutine(destroy());
	}
}
