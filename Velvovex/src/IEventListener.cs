/*
 * Base class for plugin components: declares the event, drawing and key-setup members that
 * subclasses implement, and holds a Unity-serialized list of keys.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velvovex
{
	public abstract class IEventListener : MonoBehaviour
	{
		[SerializeField][HideInInspector]
		protected List<string> pluginKeys;
		/// <summary>
		/// The getter replaces a null list with an empty one, including after null is assigned.
		/// </summary>
		public List<string> PluginKeys { 
			get
			{
				if (pluginKeys == null)
				{
					pluginKeys = new List<string>();
				}
				return pluginKeys;
			}
			set{ pluginKeys = value;}
		}

		public abstract void HandleEvent(PluginEvent eventType, PluginsManager manager);
		public virtual bool UseSaveExternalData() { return false; }
		public virtual bool SaveExternalData() { return true; }
		public abstract void DrawContent();
		public abstract void InitPluginKeys();
	}
}
