using UnityEngine;

public static class SaveData {

	private static bool showDamage;

	static SaveData() {
		// This cached value is never read; ShowDamage reads from storage every time.
		showDamage = Load<bool>("ShowDamage", true);
	}

	#region 玩家设置数据
	public static bool ShowDamage {
		get => Load<bool>("ShowDamage", true);
		set => Save<bool>("ShowDamage", value);
	}

	public static bool HighFps {
		get => Load<bool>("HighFps", true);
		set => Save<bool>("HighFps", value);
	}
	#endregion
	
	#region static system operation

	/// <summary>
	/// Delete save file(ES3) and all PlayerPrefs infos
	/// </summary>
	public static void DeleteAllSaved ()
	{
		ES3.DeleteFile ();
		// Clears both ES3 data and PlayerPrefs.
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Determines whether the settings key is set and loaded.
	/// </summary>
	/// <returns><c>true</c> if key exists; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public static bool KeyExists(string key) {
		return ES3.KeyExists(key);
	}

	/// <summary>
	/// Load the specified key and defaultValue.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static T Load<T>(string key, T defaultValue)
	{
		// if the value can be loaded out, then return loaded value, otherwise return defaultValue 
		// 如果读取到了，则返回读取到的值，否则返回默认值 
		return ES3.Load(key, defaultValue);;
	}

	/// <summary>
	/// Save the specified key and value.将指定的键和值保存到ES3文件
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void Save<T>(string key, T value)
	{
		// Save to ES3 file 保存到ES3文件中
		ES3.Save(key, value);
	}
	#endregion
}
