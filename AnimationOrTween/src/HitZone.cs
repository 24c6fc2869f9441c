/*
 * Trigger box that reports contacts to the player: damage zones make it stuck at the zone's
 * height, and water kills it after half a second.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class HitZone : MonoBehaviour {


	public Zone zone;
	[SerializeField]
	private PlayerController player;
	

	private void OnTriggerEnter(Collider collider) {
		if (collider.CompareTag("DamageZone")) {
			Vector3 position = new Vector3(0, collider.transform.position.y, 0);
			player.Stuck(zone, position);
		}
		if (collider.CompareTag("Water")) {
			player.HitDelay(zone, 0.5f);
		}
	}
}
