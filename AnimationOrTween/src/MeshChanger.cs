using UnityEngine;

/**
 * @brief Класс предназначен для смены материала и меша игрока
 */
public class MeshChanger : MonoBehaviour
{
	/// <summary>
	/// Swaps the player's look without replacing the object.
	/// </summary>
	public SkinnedMeshRenderer meshRenderer;
	
	public void SetMaterial(Material material)
	{
		meshRenderer.material = material;
	}
	
	public void SetMesh(Mesh mesh)
	{
		meshRenderer.sharedMesh = mesh;
	}
}
