/*
 * Declares the playback options for tweens and animations: direction, when to disable or enable
 * the target, and which input event starts playback.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse	= -1,
		Toggle	=  0,
		Forward =  1,
	}   

   	public enum DisableCondition
	{
		/// <summary>
		/// The values mirror the signs used by Direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable	    =  0, 
		DisableAfterForward =  1,
	}  

   	public enum EnableCondition
	{
		DoNothing			= 0,
		EnableThenPlay		= 1,
		IgnoreDisabledState = 2,
	}  

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
