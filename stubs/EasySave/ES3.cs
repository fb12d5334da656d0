// Stand-in for Easy Save's ES3: every key kept in one JSON file, SaveFile.es3, in UnityEngine.Engine.DataFolder.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES3
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    static JsonObject cache;
    static string cachePath;
    static DateTime cacheTime;

    static string FilePath => Path.Combine(Engine.DataFolder, "SaveFile.es3");

    // Re-read when the folder or the file on disk changes.
    static JsonObject Read()
    {
        string path = FilePath;
        DateTime time = File.GetLastWriteTimeUtc(path);
        if (cache == null || path != cachePath || time != cacheTime)
        {
            cache = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
            cachePath = path;
            cacheTime = time;
        }
        return cache;
    }

    public static void Save<T>(string key, T value)
    {
        JsonObject data = Read();
        // Stores the bare JSON value, whereas Easy Save writes each key with its type alongside
        // the value, so files from one are not read by the other.
        data[key] = JsonSerializer.SerializeToNode(value, options);
        Directory.CreateDirectory(Engine.DataFolder);
        File.WriteAllText(cachePath, data.ToJsonString());
        cacheTime = File.GetLastWriteTimeUtc(cachePath);
    }

    public static T Load<T>(string key, T defaultValue)
    {
        return Read().TryGetPropertyValue(key, out JsonNode node) ? node.Deserialize<T>(options) : defaultValue;
    }

    public static bool KeyExists(string key) => Read().ContainsKey(key);

    public static void DeleteFile()
    {
        if (File.Exists(FilePath))
            File.Delete(FilePath);
    }
}
