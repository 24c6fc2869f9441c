// Example: plays the caller of the settings code. A PluginsManager object with two plugins and one
// listener that has no AutoGen container: it saves AutoGen.json, changes the values, loads the file
// back and prints the schema.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Velvovex;

// Counts the SaveSettings events that reach it.
public class ExampleListener : IEventListener
{
	public int saves;

	public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
	{
		if (eventType == PluginEvent.SaveSettings)
			saves++;
	}

	public override void DrawContent() { }
	public override void InitPluginKeys() { }
}

[AutoGenContainer("Sound", "Sound settings")]
[AGStructType("SoundSettings", "Sound settings")]
[AGPlugin("Sound", "Sound settings")]
public class SoundPlugin : ExampleListener
{
	[AutoGenValue("volume", "Master volume")]
	[AGValue("float", "volume", "Master volume")]
	public float volume;
	[AutoGenValue("muted", "Starts muted")]
	[AGValue("bool", "muted", "Starts muted")]
	public bool muted;
	[AutoGenValue("channel", "Output channel")]
	[AGValue("string", "channel", "Output channel")]
	public string Channel { get; set; }
}

[AutoGenContainer("Storage", "Saved games")]
[AGStructType("StorageSettings", "Saved games")]
[AGPlugin("Storage", "Saved games")]
public class StoragePlugin : ExampleListener
{
	[AutoGenValue("folder", "Folder of the saves")]
	[AGValue("string", "folder", "Folder of the saves")]
	public string folder;
	[AutoGenValue("slots", "Number of save slots")]
	[AGValue("int", "slots", "Number of save slots")]
	public int slots;
	[AutoGenValue("compress", "Compress the saves")]
	[AGValue("bool", "compress", "Compress the saves")]
	public bool compress;

	public override bool UseSaveExternalData() { return true; }
}

public class LoggerListener : ExampleListener
{
}

public static class Program
{
	public static T AddPlugin<T>(GameObject manager) where T : IEventListener
	{
		GameObject plugin = new GameObject(typeof(T).Name);
		plugin.transform.parent = manager.transform;
		return plugin.AddComponent<T>();
	}

	static void Main()
	{
		GameObject manager = new GameObject("PluginsManager");
		manager.AddComponent<PluginsManager>();
		SoundPlugin sound = AddPlugin<SoundPlugin>(manager);
		StoragePlugin storage = AddPlugin<StoragePlugin>(manager);
		AddPlugin<LoggerListener>(manager);
		sound.volume = 0.8f;
		sound.Channel = "stereo";
		storage.folder = "saves";
		storage.slots = 3;
		storage.compress = true;

		Console.WriteLine("Save:");
		AutoGen.GenerateAutoGenFile(new List<IEventListener>(manager.GetComponentsInChildren<IEventListener>()));
		Console.WriteLine(File.ReadAllText(AutoGen.AUTOGEN_FILE));

		sound.volume = 0f;
		sound.muted = true;
		sound.Channel = "mono";
		storage.folder = "";
		storage.slots = 0;
		storage.compress = false;
		Console.WriteLine("Load:");
		AutoGen.LoadAutoGenFile();
		Console.WriteLine("Sound: volume " + sound.volume + ", muted " + sound.muted + ", channel " + sound.Channel + ", saves " + sound.saves);
		Console.WriteLine("Storage: folder " + storage.folder + ", slots " + storage.slots + ", compress " + storage.compress + ", saves " + storage.saves);

		Console.WriteLine("Schema:");
		Console.WriteLine(AUTOGEN_GENERATOR.Generate());
	}
}
