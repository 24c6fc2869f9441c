/*
 * Writes a JSON file holding the tagged values of a set of plugins, reads it back into the live
 * plugins, and builds a separate schema document from attribute-marked types. GenerateAutoGenFile
 * serializes each plugin that carries AutoGenContainerAttribute into a "plugins" array and writes
 * it to AUTOGEN_FILE. LoadAutoGenFile reads that same path, matches entries by name to the
 * listener components under PluginsManager.Instance, applies their "keys", and then saves the
 * manager's settings. AUTOGEN_GENERATOR scans all loaded assemblies and produces a document with
 * "autogen_version", "version", "types" and "params", which is the shape AUTOGEN parses and
 * resolves dotted parameter paths against. Both file methods report to an AutoGenLog, turn any
 * exception into a false return, and unbind the log in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using UnityEngine;

namespace Velvovex
{
	public static class AutoGen
	{
		/// <summary>
		/// The path is relative to the process working directory, and writing and loading share it.
		/// </summary>
		public const string AUTOGEN_FILE = "Assets/Editor/PluginsManager/AutoGen.json";

		/// <summary>
		/// Returns true once the file is written. A list with no supported plugins still produces a
		/// file whose "plugins" array is empty.
		/// </summary>
		public static bool GenerateAutoGenFile(List<IEventListener> plugins)
		{
			AutoGenLog log = AutoGenLog.CreateLogInstance("AutoGen.txt", "AUTOGEN", true);
			try
			{
				// For this constant the result is "Assets/Editor/PluginsManager".
				string dir = Path.GetDirectoryName(AUTOGEN_FILE);
				if (!Directory.Exists(dir))
				{
					log.Append("Create directory for AutoGen.json");
					Directory.CreateDirectory(dir);
				}
				log.Append("Add common data");
				StringBuilder builder = new StringBuilder();
				builder.Append("{\n");
				builder.Append('\t', 1).Append("\"plugins\":\n");
				builder.Append('\t', 1).Append("[\n");
				int addedPlugins = 0;
				for (int i = 0; i < plugins.Count; i++)
				{
					// With inherit set to false, only an attribute declared on the plugin's own
					// class counts, and only the first instance is used.
					var attributes = plugins[i].GetType().GetCustomAttributes(typeof(AutoGenContainerAttribute), false);
					if (attributes.Length > 0)
					{
						var attribute = (AutoGenContainerAttribute)attributes[0];
						log.Append("Add plugin " + attribute.Name);
						// A comma closes the previous plugin object, before its newline.
						if (addedPlugins++ > 0)
							builder.Insert(builder.Length - 1, ",");
						// At depth 2 the object is indented two tabs and ends with "}\n". The
						// comma insertion for the next plugin relies on that final newline: "}\n"
						// becomes "},\n".
						builder.Append(attribute.asJson(plugins[i], 2));
					}
					else
					{
						Debug.LogWarning("Plugin " + plugins[i].GetType().Name + " not supported autogen functional");
						log.Append("Plugin " + plugins[i].GetType().Name + " not supported autogen functional");
					}
				}
				builder.Append('\t', 1).Append("]\n");
				builder.Append("}");
				log.Append("Save data");
				// Any existing file at the path is replaced.
				File.WriteAllText(AUTOGEN_FILE, builder.ToString());
				Debug.Log("Autogen complete");
				log.Append("Complete");
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("Autogen failed");
				log.AppendError("Failed. " + e.Message);
				Debug.LogException(e);
				return false;
			}
			finally
			{
				log.Unbind();
				log = null;
			}
		}

		/// <summary>
		/// A null logFile falls back to "AutoGenLoad.txt". Returns false when the file is missing
		/// or when any parse, cast or conversion throws.
		/// </summary>
		public static bool LoadAutoGenFile(string logFile = null)
		{
			AutoGenLog log = AutoGenLog.CreateLogInstance(logFile == null ? "AutoGenLoad.txt" : logFile, "AUTOGEN", false);
			try
			{
				log.Append("Check AutoGen file");
				if (File.Exists(AUTOGEN_FILE))
				{
					log.Append("File exists. Parse.");
					string JSON = File.ReadAllText(AUTOGEN_FILE);
					Hashtable hash = PMJSONExtensions.ObjectFromJson(JSON);

					// Entries are matched to these components by name, not by position. File
					// entries with no matching component are ignored.
					List<IEventListener> plugins = new List<IEventListener>(PluginsManager.Instance.GetComponentsInChildren<IEventListener>());
					// Without a "plugins" key no plugin is configured, but settings are still
					// saved and true is returned.
					if (hash.ContainsKey("plugins"))
					{
						ArrayList pluginsData = (ArrayList)hash["plugins"];
						for (int i = 0; i < plugins.Count; i++)
						{
							var attributes = plugins[i].GetType().GetCustomAttributes(typeof(AutoGenContainerAttribute), false);
							if (attributes.Length > 0)
							{
								AutoGenContainerAttribute pluginInfo = (AutoGenContainerAttribute)attributes[0];
								ArrayList pluginProps = null;
								log.Append("Find autogen props for plugin " + pluginInfo.Name);
								for (int j = 0; j < pluginsData.Count; j++)
								{
									// The first entry with a matching "name" wins. An entry
									// lacking "name" makes ToString throw, and the catch below
									// ends the whole load.
									if (((Hashtable)pluginsData[j])["name"].ToString() == pluginInfo.Name)
									{
										pluginProps = (ArrayList)((Hashtable)pluginsData[j])["keys"];
										break;
									}
								}
								if (pluginProps != null)
								{
									log.Append("Apply props for plugin " + pluginInfo.Name);
									pluginInfo.ApplyValues(plugins[i], pluginProps, log);
									log.Append("Plugin " + pluginInfo.Name + " configured. Check next plugin.");
								}
								else
								{
									log.AppendWarning("Can't find props for plugin " + pluginInfo.Name);
									Debug.LogWarning("Can't find props for plugin " + pluginInfo.Name);
								}
							}
							else
							{
								Debug.LogWarning("Plugin " + plugins[i].GetType().Name + " not support autogen functions");
								log.Append("Plugin " + plugins[i].GetType().Name + " not support autogen functions");
							}
						}
					}
					log.Append("Generate Android Manifest");
					// Runs after every component has been handled, including when none matched.
					PluginsManager.Instance.SaveSettings();
					log.Append("Success");
					Debug.Log("Autogen complete");
					return true;
				}
				else
				{
					Debug.LogError("AutoGen file not found. Cancel.");
					log.AppendError("AutoGen file not found. Cancel.");
					return false;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("Autogen failed");
				log.AppendError("Failed. " + e.Message);
				Debug.LogException(e);
				return false;
			}
			finally
			{
				log.Unbind();
			}
		}
	}

	/// <summary>
	/// Read-only view of a JSON document shaped like AUTOGEN_GENERATOR's output. The text is parsed
	/// once here, and every getter reads the parsed table.
	/// </summary>
	public sealed class AUTOGEN
	{
		private Hashtable _json;

		public AUTOGEN(string autogenJSON)
		{
			this._json = PMJSONExtensions.ObjectFromJson(autogenJSON);
		}

		/// <summary>
		/// Unboxing throws when the key is missing or the stored number is not an int.
		/// </summary>
		public int AutogenVersion { get { return (int)_json["autogen_version"]; } }
		public int DataVersion { get { return (int)_json["version"]; } }

		#region Parse Params
		/// <summary>
		/// Resolves a path one segment per call. The first segment is matched against each entry's
		/// "name", and the remainder is resolved recursively in that entry's "value" list. For
		/// example, "audio.tracks[1].volume" finds "audio", then element 1 of the "tracks" value,
		/// then "volume" inside it. Returns null for an empty path or when no name matches.
		/// </summary>
		private Hashtable getParam(string paramName, ArrayList paramList)
		{
			if (string.IsNullOrEmpty(paramName)) return null;

			// A count of 2 keeps everything after the first dot together: "a.b.c" splits into "a"
			// and "b.c".
			string[] nextNames = paramName.Split(new char[]{'.'}, 2);
			if (nextNames.Length == 0 || nextNames[0] == null || nextNames[0].Trim() == "") return null;

			bool isLast = nextNames.Length == 1;
			string paramNameTrimmed = nextNames[0];

			bool isIndexed = false;
			int paramIndex = 0;
			// "items[3]" yields the name "items" and the index 3. int.Parse throws on a
			// non-numeric index.
			int index = nextNames[0].IndexOf('[');
			if (index != -1)
			{
				isIndexed = true;
				paramNameTrimmed = nextNames[0].Substring(0, index);
				nextNames[0] = nextNames[0].Substring(index + 1, nextNames[0].Length - index - 1);
				index = nextNames[0].IndexOf("]");
				nextNames[0] = nextNames[0].Substring(0, index);
				paramIndex = int.Parse(nextNames[0]);
			}

            for (int i = 0; i < paramList.Count; i++)
				if ((string)((Hashtable)paramList[i])["name"] == paramNameTrimmed)
				{
					if (isLast)
					{
						if (isIndexed)
						{
							// Wraps the element under "value" so callers read the same key as they
							// do for a plain entry.
							Hashtable result = new Hashtable();
							result.Add("value", ((ArrayList)((Hashtable)paramList[i])["value"])[paramIndex]);
							return result;
						}
						else return (Hashtable)paramList[i];
					}
					else
					{
						if (isIndexed)
						{
							// Here the indexed element must itself be a list of named entries for
							// the next segment to match.
							return getParam(nextNames[1], (ArrayList)(((ArrayList)((Hashtable)paramList[i])["value"])[paramIndex]));
						}
						else return getParam(nextNames[1], (ArrayList)((Hashtable)paramList[i])["value"]);
					}
				}
			return null;
		}
		#endregion

		#region Parameters Getters
		/// <summary>
		/// defaultValue is returned only when the path does not resolve. A resolved entry whose
		/// value is null yields null.
		/// </summary>
		public object GetObject(string paramName, object defaultValue = null)
		{
			Hashtable result = getParam(paramName, (ArrayList)_json["params"]);
			if (result != null)
			{
				return result["value"];
			}
			return defaultValue; 
		}
		public string GetString(string paramName, string defaultValue = null)
		{
			return (string)GetObject(paramName, defaultValue);
		}
		public int GetInt(string paramName, int defaultValue = 0)
		{
			// The unboxing cast throws when the stored value has another type, for example a float
			// read through GetInt.
			return (int)GetObject(paramName, defaultValue);
		}
		public float GetFloat(string paramName, float defaultValue = 0)
		{
			// A whole number is stored as int.
			object value = GetObject(paramName, defaultValue);
			// A stored 3 comes back as an int and converts to 3f. A stored 2.5 is unboxed as
			// float.
			return value is int ? (int)value : (float)value;
		}
		public bool GetBool(string paramName, bool defaultValue = false)
		{
			return (bool)GetObject(paramName, defaultValue);
		}
		#endregion
	}

	public static class AUTOGEN_GENERATOR
	{
		/// <summary>
		/// Runs in three stages: scan assemblies, compile the plugin types and their referenced
		/// types into tables, then serialize a single document.
		/// </summary>
		public static string Generate()
		{
			/* Search for AGTypes */
			var assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			System.Type[] types;
			object[] attributes;
			Dictionary<string, System.Type> availableTypes = new Dictionary<string, System.Type>(); //Все структуры, перечисления
			Dictionary<string, System.Type> availablePlugins = new Dictionary<string, System.Type>(); //Плагины 
			//Ищем подходящие объекты
			for (int i = 0; i < assemblies.Length; i++)
			{
				// Nothing here catches an assembly whose types fail to load, so that exception
				// leaves Generate.
				types = assemblies[i].GetTypes();
				for (int j = 0; j < types.Length; j++)
				{
					// Inherited attributes count, and when two types register the same name, the
					// last one scanned is kept.
					attributes = types[j].GetCustomAttributes(typeof(AGTypeAttribute), true);
					if (attributes != null && attributes.Length > 0)
					{ 
						availableTypes[((AGTypeAttribute)attributes[0]).Name] = types[j];
						// A plugin attribute is recognised only on a type that also has an AG type
						// attribute.
						attributes = types[j].GetCustomAttributes(typeof(AGPluginAttribute), true);
						if (attributes != null && attributes.Length > 0)
						{
							availablePlugins[((AGPluginAttribute)attributes[0]).Name] = types[j];
						}
					}
				}
			}
			Dictionary<string, Hashtable> compiledTypes = new Dictionary<string, Hashtable>();
			Dictionary<string, Hashtable> compiledPlugins = new Dictionary<string, Hashtable>();
			string typeName;
			foreach (var item in availablePlugins)
			{
				attributes = item.Value.GetCustomAttributes(typeof(AGTypeAttribute), true);
				typeName = ((AGTypeAttribute)attributes[0]).Name;
				// Compiling a plugin's type can also add the AG types its members reference to
				// compiledTypes.
				compiledTypes[typeName] = ((AGTypeAttribute)attributes[0]).CompileType(item.Value, availableTypes, compiledTypes);
				attributes = item.Value.GetCustomAttributes(typeof(AGPluginAttribute), true);
				compiledPlugins[item.Key] = ((AGPluginAttribute)attributes[0]).CompilePlugin(typeName, item.Value);
			}

			#region Compile
			Hashtable result = new Hashtable();
			result["autogen_version"] = 1;
			result["version"] = 1;
			ArrayList typeList = new ArrayList();
			// Each compiled type appears once, including those pulled in only by reference.
			foreach (var item in compiledTypes)
				typeList.Add(item.Value);

			ArrayList plugins = new ArrayList();
			foreach (var item in compiledPlugins)
				plugins.Add(item.Value);

			result["types"] = typeList;
			// Plugin entries form "params", the list AUTOGEN.getParam searches by "name".
			result["params"] = plugins;
			return PMJSONExtensions.toJsonObject(result);
			#endregion
		}
	}
}
