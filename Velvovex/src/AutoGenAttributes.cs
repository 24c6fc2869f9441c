/*
 * Defines two attribute families for reflection-driven configuration. The obsolete AutoGen*
 * attributes write a plugin's tagged properties and fields as hand-built JSON text, with a
 * container object holding one value object per member, and ApplyValues writes stored strings back
 * into those members. The AG* attributes build Hashtable schemas instead:
 * AGTypeAttribute.CompileType records the name, description and base type, then the enum or struct
 * subclass adds values or fields. It recurses into referenced AG types through the shared
 * compiledTypes dictionary. AGPluginAttribute produces a parameter entry, and AGValueAttribute
 * only carries a type name. Both families handle public properties first and then fields.
 */
using System.Collections;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System;

namespace Velvovex
{
	[System.Obsolete("Deprecated", false)]
	public abstract class AutoGenBasicAttribute : System.Attribute
	{
		private string name;
		public string Name { get { return name; } }
		string description;
		public AutoGenBasicAttribute(string name, string description)
		{
			this.name = name;
			this.description = description;
		}

		/// <summary>
		/// Each depth level is one tab. The object always ends with "}\n", which callers rely on
		/// when they insert commas.
		/// </summary>
		public string asJson(object obj, int depth)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append('\t', depth).Append("{\n");
			builder.Append('\t', depth+1).Append("\"name\":\n").Append('\t', depth+2).Append("\"").Append(name).Append("\",\n");
			builder.Append('\t', depth + 1).Append("\"description\":\n").Append('\t', depth + 2).Append("\"").Append(description).Append("\",\n");
			builder.Append(asJsonData(obj, depth + 1));
			builder.Append('\t', depth).Append("}\n");

			return builder.ToString();
		}
		/// <summary>
		/// The returned text goes between the description line and the closing brace, indented at
		/// the given depth.
		/// </summary>
		protected abstract string asJsonData(object obj, int depth);
	}

	[System.Obsolete("Deprecated", false)]
	[AttributeUsage(AttributeTargets.Class)]
	public class AutoGenContainerAttribute : AutoGenBasicAttribute
	{
		public AutoGenContainerAttribute(string name, string desciption) : base(name, desciption) {}
		/// <summary>
		/// Produces a "keys" array with one value object for each tagged public property, followed
		/// by one for each tagged field, including non-public instance fields.
		/// </summary>
		protected override string asJsonData(object obj, int depth)
		{
			if (obj == null)
				return "";
			StringBuilder builder = new StringBuilder();
			builder.Append('\t', depth).Append("\"keys\":\n");
			builder.Append('\t', depth).Append("[\n");
			depth++;
			int addedItems = 0;

			foreach (var prop in obj.GetType().GetProperties())
			{
				var attributes = prop.GetCustomAttributes(typeof(AutoGenValueAttribute), true);
				if (attributes.Length != 0)
				{
					// Each chunk ends "}\n" and is followed by ",\n", so the comma sits on its own
					// line.
					builder.Append(((AutoGenValueAttribute)attributes[0]).asJson(prop.GetValue(obj, new object[0]), depth)).Append(",\n");
					addedItems++;
				}
			}
			foreach (var field in obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
			{
				var attributes = field.GetCustomAttributes(typeof(AutoGenValueAttribute), true);
				if (attributes.Length != 0)
				{
					builder.Append(((AutoGenValueAttribute)attributes[0]).asJson(field.GetValue(obj), depth)).Append('\t', depth).Append(",\n");
					addedItems++;
				}
			}

			// Removes the comma from the final ",\n" and keeps its newline: "...}\n,\n" becomes
			// "...}\n\n".
			if (addedItems > 0)
				builder.Remove(builder.Length - 2, 1);
			
			depth--;
			builder.Append('\t', depth).Append("]\n");
			return builder.ToString();
		}

		/// <summary>
		/// Members are looked up in values by their attribute's Name. A member with no stored entry
		/// is logged as a warning and keeps its current value.
		/// </summary>
		public void ApplyValues(object obj, ArrayList values, AutoGenLog log)
		{
			foreach (var prop in obj.GetType().GetProperties())
			{
				var attributes = prop.GetCustomAttributes(typeof(AutoGenValueAttribute), true);
				if (attributes.Length != 0)
				{
					var value = findValueForProp(values, ((AutoGenValueAttribute)attributes[0]).Name);
					if (value == null)
						log.AppendWarning("Can't find prop for key " + ((AutoGenValueAttribute)attributes[0]).Name);
					else
					{
						// Values are stored as strings: enums parse their names, the rest go through
						// Convert.ChangeType; types without IConvertible throw and abort the load.
						prop.SetValue(obj, prop.PropertyType.IsEnum ? Enum.Parse(prop.PropertyType, value) : Convert.ChangeType(value, prop.PropertyType), new object[0]);
						log.Append("Apply value " + value + " to " + ((AutoGenValueAttribute)attributes[0]).Name);
					}
				}
			}
			foreach (var field in obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
			{
				var attributes = field.GetCustomAttributes(typeof(AutoGenValueAttribute), true);
				if (attributes.Length != 0)
				{
					var value = findValueForProp(values, ((AutoGenValueAttribute)attributes[0]).Name);
					if (value == null)
						log.AppendWarning("Can't find prop for key " + ((AutoGenValueAttribute)attributes[0]).Name);
					else
					{
						// Fields follow the same conversion rules as properties, with no index
						// arguments.
						field.SetValue(obj, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
						log.Append("Apply value " + value + " to " + ((AutoGenValueAttribute)attributes[0]).Name);
					}
				}
			}
		}

		/// <summary>
		/// Returns the string form of the first matching entry's "value" and skips entries without
		/// "name". A null "value" makes ToString throw.
		/// </summary>
		private string findValueForProp(ArrayList values, string propName)
		{
			for (int i = 0; i < values.Count; i++)
			{
				Hashtable prop = (Hashtable)values[i];
				if (prop.ContainsKey("name") && prop["name"].ToString() == propName)
					return prop["value"].ToString();
			}
			return null;
		}
	}

	[System.Obsolete("Deprecated", false)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class AutoGenValueAttribute : AutoGenBasicAttribute
	{
		public AutoGenValueAttribute(string name, string desciption) : base(name, desciption) { }
		protected override string asJsonData(object obj, int depth)
		{
			// A null member value is written as an empty string.
			if (obj == null)
				obj = "";
			
			StringBuilder builder = new StringBuilder();
			// Backslashes are doubled before quotes are escaped, so the backslashes added for
			// quotes are not doubled again: a"b\c becomes a\"b\\c.
			builder.Append('\t', depth).Append("\"value\":\n").Append('\t', depth + 1).Append("\"").Append(obj.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\",\n");
			// Records the runtime type name, for example Int32 for an int, or String for a null
			// member.
			builder.Append('\t', depth).Append("\"type\":\n").Append('\t', depth + 1).Append("\"").Append(obj.GetType().Name).Append("\"\n");
			return builder.ToString();
		}
	}

	public abstract class AGAttribute : Attribute
	{
		protected string name;
		protected string description;
		public string Name { get { return name; } }
		public string Description { get { return description; } }

		public AGAttribute(string name, string description = null)
		{
			this.name = name;
			this.description = description;
		}
	}

	public abstract class AGTypeAttribute : AGAttribute
	{
		/// <summary>
		/// This value is written under "basetype" in the compiled table.
		/// </summary>
		protected abstract string baseType { get; }

		public AGTypeAttribute(string name, string description = null) : base(name, description) { }

		/// <summary>
		/// Returns the same Hashtable it stores in compiledTypes under this attribute's name, so
		/// callers that assign the result store an identical entry.
		/// </summary>
		public Hashtable CompileType(Type type, Dictionary<string, Type> availableTypes, Dictionary<string, Hashtable> compiledTypes)
		{
			Hashtable result = new Hashtable();
			result["name"] = name;
			result["description"] = description;
			result["basetype"] = baseType;
			// Stored before its members are compiled, so a type that refers back to itself ends
			// the recursion.
			compiledTypes[name] = result;
			compileType(type, result, availableTypes, compiledTypes);
			return result;
		}
		protected abstract void compileType(Type type, Hashtable result, Dictionary<string, Type> availableTypes, Dictionary<string, Hashtable> compiledTypes);
			
	}

	[AttributeUsage(AttributeTargets.Enum)]
	public class AGEnumTypeAttribute : AGTypeAttribute
	{
		/// <summary>
		/// Both flags are copied into the output table unchanged, as "multy" and "mask".
		/// </summary>
		protected bool multyValue;
		protected bool masked;
		protected override string baseType { get { return "enum"; } }
		public AGEnumTypeAttribute(string name, string description = null, bool multy = false, bool masked = false) : base(name, description) { multyValue = multy; this.masked = masked; }

		protected override void compileType(Type type, Hashtable result, Dictionary<string, Type> availableTypes, Dictionary<string, Hashtable> compiledTypes)
		{
			result["multy"] = multyValue;
			result["mask"] = masked;
			ArrayList values = new ArrayList();
			string[] names = Enum.GetNames(type);
			Array valuesArray = Enum.GetValues(type);
			Type underlyingType = Enum.GetUnderlyingType(type);
			for (int i = 0; i < names.Length; i++)
			{
				Hashtable current = new Hashtable();
				current["name"] = names[i];
				// Converting to the underlying type stores the member as a number, not as its
				// name. A byte-backed member with value 2 becomes the byte 2.
				var value = System.Convert.ChangeType(valuesArray.GetValue(i), underlyingType);
				current["value"] = value;
				values.Add(current);
			}
			result["values"] = values;
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class AGStructTypeAttribute : AGTypeAttribute
	{
		protected override string baseType { get { return "struct"; } }

		public AGStructTypeAttribute(string name, string description = null) : base(name, description) { }

		/// <summary>
		/// Each tagged member becomes an entry with "name", "description" and "type". The type
		/// string comes from AGValueAttribute, not from the member's CLR type.
		/// </summary>
		protected override void compileType(Type type, Hashtable result, Dictionary<string, Type> availableTypes, Dictionary<string, Hashtable> compiledTypes)
		{
			ArrayList fields = new ArrayList();
			//Add properties
			foreach (var prop in type.GetProperties())
			{
				var attributes = prop.GetCustomAttributes(typeof(AGValueAttribute), true);
				if (attributes.Length != 0)
				{
					Hashtable value = new Hashtable();
					value["name"] = ((AGValueAttribute)attributes[0]).Name;
					value["description"] = ((AGValueAttribute)attributes[0]).Description;
					var propType = ((AGValueAttribute)attributes[0]).ObjectType;
					switch (propType)
					{
						// The four built-in type names need no schema entry of their own.
						case "string": case "int":	case "float": case "bool": break;
						default:
							// Compiles a referenced AG type once; CompileType stores it before its
							// members, so a cycle of types ends.
							if (!compiledTypes.ContainsKey(propType))
							{
								// Inside the switch, continue moves on to the next member. A type
								// name that matches no scanned AG type drops the member from
								// "fields" entirely.
								if (!availableTypes.ContainsKey(propType))
									continue;
								attributes = availableTypes[propType].GetCustomAttributes(typeof(AGTypeAttribute), true);
								compiledTypes[propType] = ((AGTypeAttribute)attributes[0]).CompileType(availableTypes[propType], availableTypes, compiledTypes);
							}
							break;
					}

					//Set type name
					value["type"] = propType;
					//Save to list
					fields.Add(value);
				}
			}
			//Add fields
			foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
			{
				var attributes = field.GetCustomAttributes(typeof(AGValueAttribute), true);
				if (attributes.Length != 0)
				{
					Hashtable value = new Hashtable();
					value["name"] = ((AGValueAttribute)attributes[0]).Name;
					value["description"] = ((AGValueAttribute)attributes[0]).Description;
					var propType = ((AGValueAttribute)attributes[0]).ObjectType;
					switch (propType)
					{
						case "string":
						case "int":
						case "float":
						case "bool":break;
						default:
							if (!compiledTypes.ContainsKey(propType))
							{
								if (!availableTypes.ContainsKey(propType))
									continue;
								attributes = availableTypes[propType].GetCustomAttributes(typeof(AGTypeAttribute), true);
								compiledTypes[propType] = ((AGTypeAttribute)attributes[0]).CompileType(availableTypes[propType], availableTypes, compiledTypes);
							}
							break;
					}

					//Set type name
					value["type"] = propType;
					//Save to list
					fields.Add(value);
				}
			}
			result["fields"] = fields;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AGPluginAttribute : AGAttribute
	{
		public AGPluginAttribute(string name, string description = null) : base(name, description) { }

		/// <summary>
		/// The "type" value names the compiled type entry describing the plugin's data, and "value"
		/// starts out as an empty string.
		/// </summary>
		public Hashtable CompilePlugin(string dataType, Type type)
		{
			Hashtable result = new Hashtable();
			result["name"] = name;
			result["description"] = description;
			result["type"] = dataType;
			result["value"] = "";
			return result;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class AGValueAttribute : AGAttribute
	{
		protected string type;
		public string ObjectType { get { return type; } }

		/// <summary>
		/// The type name comes before the member name, so the first argument is never the name.
		/// </summary>
		public AGValueAttribute(string type, string name, string description = null) : base(name, description) { this.type = type; }
	}
}
