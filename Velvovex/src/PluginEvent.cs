namespace Velvovex
{
	/// <summary>
	/// Events that PluginsManager sends to its plugins through HandleEvent.
	/// </summary>
	public enum PluginEvent
	{
		SaveSettings,
	}
}
