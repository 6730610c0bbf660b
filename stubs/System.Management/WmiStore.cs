// Stand-in for Windows Management Instrumentation (WMI): the repository of instances is the JSON file
// that the environment variable WMI_STORE names; each top-level key is a WMI class holding an array
// of instances, each an object of properties.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace System.Management
{
  internal static class WmiStore
  {
    private static string FilePath =>
      Environment.GetEnvironmentVariable("WMI_STORE") ?? throw new InvalidOperationException("WMI_STORE is not set");

    internal static JsonObject Load() => (JsonObject)JsonNode.Parse(File.ReadAllText(FilePath));

    internal static void Save(JsonObject store) =>
      File.WriteAllText(FilePath, store.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));

    // Class and property names match without regard to case, as in WMI.
    private static string Key(JsonObject o, string name) =>
      o.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));

    internal static JsonNode Find(JsonObject o, string name) => Key(o, name) is string k ? o[k] : null;

    // WQL compares strings without regard to case.
    internal static bool Matches(JsonObject o, string name, string value) =>
      string.Equals(Find(o, name)?.ToString(), value, StringComparison.OrdinalIgnoreCase);

    internal static void Set(JsonObject o, string name, JsonNode value) => o[Key(o, name) ?? name] = value;

    internal static JsonArray Instances(JsonObject store, string className) =>
      Find(store, className) as JsonArray ?? new JsonArray();

    // The one form of WQL the program writes: SELECT * FROM <class> [WHERE <property> = '<value>'].
    internal static ManagementObjectCollection Select(string query)
    {
      Match m = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'([^']*)')?\s*$",
        RegexOptions.IgnoreCase);
      if (!m.Success)
        throw new ArgumentException("Query not supported: " + query);
      string className = m.Groups[1].Value;
      JsonArray instances = Instances(Load(), className);
      var found = new List<ManagementObject>();
      for (int i = 0; i < instances.Count; i++)
      {
        var properties = (JsonObject)instances[i];
        if (!m.Groups[2].Success || Matches(properties, m.Groups[2].Value, m.Groups[3].Value))
          found.Add(new ManagementObject(className, i, properties));
      }
      return new ManagementObjectCollection(found);
    }
  }
}
