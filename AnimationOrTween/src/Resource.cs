using UnityEngine;

/// <summary>
/// The collider is required so pickups can be detected by the player.
/// </summary>
[RequireComponent (typeof(BoxCollider))]
public class Resource : MonoBehaviour 
{
	/**
	 * @brief Тип ресурса
	 */
	public enum ResourceType
	{
		Money,
		Bonus
	}
	
	public ResourceType resourceType; //!< Тип ресурса
	
	[SerializeField]
	private GameObject destroyObject;
	[SerializeField]
	private GameObject destroyFX;
	
	/**
	 * @brief Включение бонуса
	 */
	public void Take()
	{
		switch(resourceType)
		{
			case ResourceType.Bonus:
			    GameController.StartBonus();
		    break;
		    case ResourceType.Money:
			    GameController.AdjustMoney(1);
		    break;
		}

		// The effect uses destroyObject's transform, so it needs both.
		if(destroyFX != null && destroyObject != null)
		    Instantiate(destroyFX, destroyObject.transform.position, destroyObject.transform.rotation);
		
		if(destroyObject != null)
	        Destroy(destroyObject);
	}
}
