// Stand-in for the Unity engine, not the engine itself: the engine's components and assets that the
// scripts use. Nothing is drawn, played or simulated: cameras only map points, bodies only hold
// their values, and a sound prints its name in place of the sound device.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject obj in GameObject.all)
					if (obj.activeInHierarchy && obj.CompareTag("MainCamera"))
						return obj.GetComponent<Camera>();
				return null;
			}
		}

		float width { get { return orthographicSize * Screen.width * rect.width / (Screen.height * rect.height); } }

		// Orthographic, looking along z.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 offset = position - transform.position;
			return new Vector3((rect.x + (offset.x / width + 1f) / 2f * rect.width) * Screen.width,
				(rect.y + (offset.y / orthographicSize + 1f) / 2f * rect.height) * Screen.height, offset.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = transform.position;
			origin.x += ((position.x / Screen.width - rect.x) / rect.width * 2f - 1f) * width;
			origin.y += ((position.y / Screen.height - rect.y) / rect.height * 2f - 1f) * orthographicSize;
			return new Ray(origin, Vector3.forward);
		}
	}

	public static class Physics
	{
		// The nearest active box that the ray passes through.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			hitInfo.distance = float.MaxValue;
			foreach (GameObject obj in GameObject.all)
			{
				BoxCollider box = obj.GetComponent<BoxCollider>();
				if (box == null || !obj.activeInHierarchy)
					continue;
				Bounds bounds = box.bounds;
				float near = 0f, far = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float min = (bounds.center[i] - bounds.size[i] / 2f - ray.origin[i]) / ray.direction[i];
					float max = (bounds.center[i] + bounds.size[i] / 2f - ray.origin[i]) / ray.direction[i];
					if (float.IsNaN(min) || float.IsNaN(max))
						near = float.MaxValue;
					near = Math.Max(near, Math.Min(min, max));
					far = Math.Min(far, Math.Max(min, max));
				}
				if (near <= far && near < hitInfo.distance)
				{
					hitInfo.collider = box;
					hitInfo.distance = near;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public abstract class Collider : Component
	{
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class Collision
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool detectCollisions = true;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> integers;
		string trigger;

		public void SetInteger(string name, int value)
		{
			if (integers == null)
				integers = new Dictionary<string, int>();
			integers[name] = value;
		}

		public void SetTrigger(string name)
		{
			trigger = name;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float length;
		public float speed = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		AnimationState[] states = new AnimationState[0];
		public bool isPlaying;

		public void AddClip(AnimationClip clip, string newName)
		{
			Array.Resize(ref states, states.Length + 1);
			states[states.Length - 1] = new AnimationState { length = clip.length };
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public IEnumerator GetEnumerator()
		{
			return states.GetEnumerator();
		}
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("Sound: " + clip.name);
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Avatar : Object
	{
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material material;
		public Mesh sharedMesh;
	}
}
