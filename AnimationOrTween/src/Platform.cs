/*
 * Plays, stops and retimes every Animation on a platform together, so one speed set by SetSpeed
 * drives both playback and the duration GetTime reports.
 */
using UnityEngine;

public class Platform : MonoBehaviour 
{
    public Animation[] animations;
	private float animationSpeed = 1.0f;
	
	public float GetTime()
	{
		float time = 1f;
		
		for(int i=0; i<animations.Length; ++i)
		{
		    foreach (AnimationState state in animations[i])
		    {
			    // Only the last state's length is kept. For example, a 2 s clip at speed 0.5 gives
			    // 4 s, and no states leaves 1.
			    time = state.length / animationSpeed;
		    }
		}
		
	    return time;
	}
	
	public void SetSpeed(float speed)
	{
		animationSpeed = speed;
		for(int i=0; i<animations.Length; ++i)
		{
		    foreach (AnimationState state in animations[i])
		    {
			    state.speed = animationSpeed;
		    }
		}
	}
	
	public void PlayAnimation()
	{
		for(int i=0; i<animations.Length; ++i)
		    animations[i].Play();
	}
	
	public void StopAnimation()
	{
		for(int i=0; i<animations.Length; ++i)
		    animations[i].Stop();
	}
}
