/*
 * Serializable container for an avatar and a list of labelled, tagged scene objects and assets set
 * in the inspector.
 */
using UnityEngine;

public class DataCollector : MonoBehaviour {

	[System.Serializable]
	public class Data {
		public string label;
		public string tag;
		public GameObject gameObject;
		public Material material;
		public Texture texture;
		public Mesh mesh;
	}

	public Avatar avatar;
	public Data[] data;
}
