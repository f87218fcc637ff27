using System.IO;
using UnityEngine;

/// <summary>
/// The game's local file store: files sit directly under Application.persistentDataPath. Names
/// are taken with or without a leading "/".
/// </summary>
public class FileManager : BRIVONOR.Singleton<FileManager>
{

	public static string GetPath(string name)
	{
		return string.Format("{0}/{1}", Application.persistentDataPath, name.TrimStart('/'));
	}

	public static bool CheckFile(string name)
	{
		return File.Exists(GetPath(name));
	}

	/// <summary>
	/// isFullPath: name is already a full path (from GetPath).
	/// </summary>
	public void SaveBytes(string name, byte[] data, bool isFullPath = false)
	{
		File.WriteAllBytes(isFullPath ? name : GetPath(name), data);
	}

	/// <summary>
	/// Null when the file does not exist.
	/// </summary>
	public byte[] LoadBytes(string name)
	{
		if (!CheckFile(name))
			return null;
		return File.ReadAllBytes(GetPath(name));
	}

	public void Save(string name, string text)
	{
		File.WriteAllText(GetPath(name), text);
	}

	/// <summary>
	/// Null when the file does not exist.
	/// </summary>
	public string Load(string name)
	{
		if (!CheckFile(name))
			return null;
		return File.ReadAllText(GetPath(name));
	}

	public void Delete(string fullPath)
	{
		File.Delete(fullPath);
	}
}
