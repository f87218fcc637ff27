using System;
using System.Collections.Generic;

/// <summary>
/// extensions for MiniJson
/// </summary>
public static class MiniJsonExtensions{
    /// <summary>
    /// Convert dictionary into json data
    /// </summary>
    /// <returns>Stringfied Json</returns>
    public static string toJson(this Dictionary<string, object> obj)
    {
        // MiniJSON writes nested dictionaries, lists, strings, numbers and bools; the result is a
        // single JSON text.
        return MiniJSON.Json.Serialize(obj);
    }

    /// <summary>
    /// Convert json data into List
    /// </summary>
    /// <returns>List</returns>
    public static List<object> listFromJson(this string json)
    {
        // The cast throws InvalidCastException when the top-level JSON value is not an array.
        return (List<object>)MiniJSON.Json.Deserialize(json);
    }

    /// <summary>
    /// Convert json data into Dictionary
    /// </summary>
    /// <returns>Dictionary<string, object></returns>
    public static Dictionary<string, object> dictionaryFromJson(this string json)
    {
        // The cast throws InvalidCastException when the top-level JSON value is not an object.
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
    }
}
