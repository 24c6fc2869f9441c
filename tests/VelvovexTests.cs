/*
 * These tests declare small types tagged with the generator's attributes — an enum, a struct, a
 * self-referencing class and a plugin — and use them to test AutoGen. They check that plugin
 * values are saved to a JSON file, that loading restores them and counts saves, that
 * AUTOGEN_GENERATOR.Generate yields a type schema, and that AUTOGEN reads values by dotted and
 * indexed paths. The constructor builds a manager holding three plugins, sets known values and
 * writes the file, so each test begins with that saved state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Velvovex;
using Xunit;

[AGEnumType("Quality", "Texture quality")]
public enum TestQuality { Low = 1, High = 4 }

[AGStructType("Limits")]
public struct TestLimits
{
	[AGValue("int", "max")]
	public int max;
}

// A type that refers back to itself.
[AGStructType("Node")]
public class TestNode
{
	[AGValue("Node", "next")]
	public TestNode next;
}

[AGStructType("GraphicsSettings")]
[AGPlugin("Graphics", "Graphics settings")]
public class TestGraphics
{
	[AGValue("Quality", "quality")]
	public TestQuality quality;
	[AGValue("Limits", "limits")]
	public TestLimits limits;
	[AGValue("Node", "node")]
	public TestNode node;
}

/// <summary>
/// Added only in the enum test, so the constructor's file holds just two plugins.
/// </summary>
[AutoGenContainer("Video", "Video settings")]
public class VideoPlugin : ExampleListener
{
	[AutoGenValue("quality", "Texture quality")]
	public TestQuality quality;
}

public class VelvovexTests
{
	GameObject manager;
	SoundPlugin sound;
	StoragePlugin storage;

	/// <summary>
	/// The logger is added without values; the save test expects it to be reported as not
	/// supported, not written.
	/// </summary>
	public VelvovexTests()
	{
		Engine.Clear();
		manager = new GameObject("PluginsManager");
		manager.AddComponent<PluginsManager>();
		sound = Program.AddPlugin<SoundPlugin>(manager);
		storage = Program.AddPlugin<StoragePlugin>(manager);
		Program.AddPlugin<LoggerListener>(manager);
		sound.volume = 0.5f;
		sound.Channel = "stereo";
		storage.folder = "saves";
		storage.slots = 3;
		Assert.True(AutoGen.GenerateAutoGenFile(new List<IEventListener>(manager.GetComponentsInChildren<IEventListener>())));
	}

	/// <summary>
	/// Returns the first item whose "name" matches, or null. Indexing a null result throws, which
	/// fails the calling test.
	/// </summary>
	static Hashtable find(ArrayList list, string name)
	{
		foreach (Hashtable item in list)
			if ((string)item["name"] == name)
				return item;
		return null;
	}

	[Fact]
	public void SaveWritesEachPluginsValues()
	{
		ArrayList plugins = (ArrayList)PMJSONExtensions.ObjectFromJson(File.ReadAllText(AutoGen.AUTOGEN_FILE))["plugins"];
		// Three listeners are present, but only Sound and Storage are written.
		Assert.Equal(2, plugins.Count);
		ArrayList keys = (ArrayList)find(plugins, "Sound")["keys"];
		Assert.Equal("0.5", find(keys, "volume")["value"]);
		// Float values are recorded under the .NET type name Single.
		Assert.Equal("Single", find(keys, "volume")["type"]);
		Assert.Equal("stereo", find(keys, "channel")["value"]);
		Assert.Equal("3", find((ArrayList)find(plugins, "Storage")["keys"], "slots")["value"]);
		Assert.Contains("LoggerListener not supported", File.ReadAllText("AutoGen.txt"));
	}

	[Fact]
	public void LoadRestoresTheValuesAndSavesSettings()
	{
		// Each value is changed after saving, so every one must come back from the file. Each
		// plugin's save counter rises to 1 on load.
		sound.volume = 0f;
		sound.muted = true;
		sound.Channel = "mono";
		storage.slots = 0;
		Assert.True(AutoGen.LoadAutoGenFile());
		Assert.Equal(0.5f, sound.volume);
		Assert.False(sound.muted);
		Assert.Equal("stereo", sound.Channel);
		Assert.Equal(3, storage.slots);
		Assert.Equal(1, sound.saves);
		Assert.Equal(1, storage.saves);
	}

	[Fact]
	public void LoadReadsBackEnumsNullStringsAndQuotes()
	{
		VideoPlugin video = Program.AddPlugin<VideoPlugin>(manager);
		video.quality = TestQuality.High;
		storage.folder = null;
		sound.Channel = "C:\\out \"left\"";
		Assert.True(AutoGen.GenerateAutoGenFile(new List<IEventListener>(manager.GetComponentsInChildren<IEventListener>())));
		video.quality = TestQuality.Low;
		storage.slots = 0;
		sound.Channel = "mono";
		Assert.True(AutoGen.LoadAutoGenFile());
		Assert.Equal(TestQuality.High, video.quality);
		// A null string is saved and then loaded back as an empty string.
		Assert.Equal("", storage.folder);
		Assert.Equal(3, storage.slots);
		// Backslashes and quotes in a string survive the JSON round trip.
		Assert.Equal("C:\\out \"left\"", sound.Channel);
	}

	[Fact]
	public void LoadWithoutTheFileFailsAndLogsAnError()
	{
		File.Delete(AutoGen.AUTOGEN_FILE);
		File.Delete("load.txt");
		Assert.False(AutoGen.LoadAutoGenFile("load.txt"));
		Assert.Contains("ERROR: AutoGen file not found", File.ReadAllText("load.txt"));
		// A failed load must not count a save.
		Assert.Equal(0, sound.saves);
	}

	[Fact]
	public void SchemaHoldsTypesEnumValuesNestedStructsAndPlugins()
	{
		Hashtable schema = PMJSONExtensions.ObjectFromJson(AUTOGEN_GENERATOR.Generate());
		ArrayList types = (ArrayList)schema["types"];
		ArrayList fields = (ArrayList)find(types, "GraphicsSettings")["fields"];
		Assert.Equal("Quality", find(fields, "quality")["type"]);
		Assert.Equal("Limits", find(fields, "limits")["type"]);
		Hashtable quality = find(types, "Quality");
		Assert.Equal("enum", quality["basetype"]);
		Assert.Equal(4, find((ArrayList)quality["values"], "High")["value"]);
		Assert.Equal("int", find((ArrayList)find(types, "Limits")["fields"], "max")["type"]);
		Assert.Equal("Node", find((ArrayList)find(types, "Node")["fields"], "next")["type"]);
		Hashtable plugin = find((ArrayList)schema["params"], "Graphics");
		Assert.Equal("GraphicsSettings", plugin["type"]);
		Assert.Equal("Graphics settings", plugin["description"]);
		Assert.Equal(1, new AUTOGEN(AUTOGEN_GENERATOR.Generate()).AutogenVersion);
	}

	[Fact]
	public void ReadFindsDottedAndIndexedPaths()
	{
		// Params nest as name/value lists, and an array value is indexed with [n].
		AUTOGEN data = new AUTOGEN("{\"autogen_version\": 1, \"version\": 2, \"params\": [{\"name\": \"screen\", \"value\": [" +
			"{\"name\": \"width\", \"value\": 800}, {\"name\": \"scale\", \"value\": 1.5}, " +
			"{\"name\": \"modes\", \"value\": [\"low\", \"high\"]}, {\"name\": \"areas\", \"value\": [[{\"name\": \"top\", \"value\": 20}]]}]}]}");
		Assert.Equal(2, data.DataVersion);
		Assert.Equal(800, data.GetInt("screen.width"));
		Assert.Equal(1.5f, data.GetFloat("screen.scale"));
		// An int value can be read back as a float.
		Assert.Equal(800f, data.GetFloat("screen.width"));
		Assert.Equal("high", data.GetString("screen.modes[1]"));
		Assert.Equal(20, data.GetInt("screen.areas[0].top"));
		// A missing path gives the default passed in.
		Assert.Equal(5, data.GetInt("screen.height", 5));
		// An empty path segment finds nothing and gives the default.
		Assert.Equal("none", data.GetString("screen..width", "none"));
	}
}
