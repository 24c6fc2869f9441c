using UnityEngine;

namespace Velvovex
{
	/// <summary>
	/// Holds the plugins as child IEventListener components and tells them to save their settings.
	/// </summary>
	public class PluginsManager : MonoBehaviour
	{
		static PluginsManager instantiate;

		public static PluginsManager Instance { get { return instantiate; } }

		public void SaveSettings()
		{
			foreach (IEventListener plugin in GetComponentsInChildren<IEventListener>())
			{
				plugin.HandleEvent(PluginEvent.SaveSettings, this);
				if (plugin.UseSaveExternalData() && !plugin.SaveExternalData())
					Debug.LogError("Plugin " + plugin.GetType().Name + " failed to save external data");
			}
		}

		void Awake()
		{
			if (instantiate != null)
			{
				Debug.LogError("ERROR: Plugins manager already exist.");
				return;
			}
			instantiate = this;
		}
	}
}
