using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Reads and writes JSON: data files from Resources and the save games in player prefs.
/// </summary>
public static class Serializer
{
    public static T DeserializeResource<T>(string resourcePath)
    {
        var asset = Resources.Load(resourcePath) as TextAsset;
        return DeserializeString<T>(asset.text);
    }

    public static T DeserializeString<T>(string serialized)
    {
        return new JsonReader().Read<T>(serialized);
    }

    public static string Serialize(object obj)
    {
        return new JsonWriter().Write(obj);
    }
}
