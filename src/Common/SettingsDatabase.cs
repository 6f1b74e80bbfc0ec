using Newtonsoft.Json;

namespace DalleRo.Common;

/// <summary>
/// One JSON file per name under the user's application data folder. Type names are kept, so a
/// list of effect settings loads back as the effects it held.
/// </summary>
public static class SettingsDatabase
{
    static readonly JsonSerializerSettings JsonSettings = new()
    {
        TypeNameHandling = TypeNameHandling.Auto,
        Formatting = Formatting.Indented,
    };

    static string FilePath(string name) =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "DalleRo", name + ".json");

    public static void Save(object value, string name)
    {
        var path = FilePath(name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonConvert.SerializeObject(value, JsonSettings));
    }

    public static T Load<T>(string name) where T : new()
    {
        var path = FilePath(name);
        if (!File.Exists(path))
        {
            return new T();
        }
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), JsonSettings) ?? new T();
    }
}
