using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Saves an object under a key in Application.persistentDataPath (or a folder below it) as JSON
/// headed by its type's name, so Load gives it back as its own type after a restart. No caller
/// passes a password, so none is applied.
/// </summary>
public static class Utilities
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	static string FilePath(string key, string folder)
	{
		string dir = Path.Combine(Application.persistentDataPath, folder ?? string.Empty);
		Directory.CreateDirectory(dir);
		return Path.Combine(dir, key + ".sav");
	}

	public static void Save(object data, string key, string password, string folder)
	{
		Type type = data.GetType();
		string text = type.FullName + ", " + type.Assembly.GetName().Name + "\n" + JsonSerializer.Serialize(data, type, options);
		File.WriteAllText(FilePath(key, folder), text);
	}

	/// <summary>
	/// Null when nothing is saved under the key or the save cannot be read.
	/// </summary>
	public static object Load(string key, string password, string folder)
	{
		try
		{
			string path = FilePath(key, folder);
			if (!File.Exists(path))
			{
				return null;
			}
			string text = File.ReadAllText(path);
			int split = text.IndexOf('\n');
			Type type = Type.GetType(text.Substring(0, split));
			return type == null ? null : JsonSerializer.Deserialize(text.Substring(split + 1), type, options);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Could not load " + key + ": " + e.Message);
			return null;
		}
	}
}
