// Stand-in for Windows Management Instrumentation (WMI): one instance of a class in the WMI_STORE file.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace System.Management
{
  public class ManagementObject : IDisposable
  {
    private readonly string className;
    private readonly int index;
    private JsonObject properties;

    internal ManagementObject(string className, int index, JsonObject properties)
    {
      this.className = className;
      this.index = index;
      this.properties = properties;
    }

    public PropertyDataCollection Properties => new PropertyDataCollection(this);

    public object this[string propertyName]
    {
      get => GetPropertyValue(propertyName);
      set => WmiStore.Set(properties, propertyName, JsonSerializer.SerializeToNode(value));
    }

    // Reads the instance again from the store, dropping changes not yet Put.
    public void Get()
    {
      properties = (JsonObject)WmiStore.Instances(WmiStore.Load(), className)[index].DeepClone();
    }

    public object GetPropertyValue(string propertyName)
    {
      JsonNode node = WmiStore.Find(properties, propertyName);
      switch (node?.GetValueKind())
      {
        case JsonValueKind.String: return node.GetValue<string>();
        // Every number comes back as decimal in this stub, unlike WMI, which gives the property's
        // CIM type such as UInt32 or UInt64.
        case JsonValueKind.Number: return node.GetValue<decimal>();
        case JsonValueKind.True:
        case JsonValueKind.False: return node.GetValue<bool>();
        // An undefined property gives null in this stub, unlike System.Management, which throws a
        // ManagementException.
        default: return null;
      }
    }

    // Writes the instance back; a volume cannot take a drive letter that another volume holds.
    public void Put()
    {
      JsonObject store = WmiStore.Load();
      JsonArray instances = WmiStore.Instances(store, className);
      if (className.Equals("Win32_Volume", StringComparison.OrdinalIgnoreCase) && GetPropertyValue("DriveLetter") is string letter)
      {
        for (int i = 0; i < instances.Count; i++)
        {
          if (i != index && WmiStore.Matches((JsonObject)instances[i], "DriveLetter", letter))
            throw new InvalidOperationException($"Drive letter {letter} is already in use");
        }
      }
      instances[index] = properties.DeepClone();
      WmiStore.Save(store);
    }

    // Win32_PowerPlan.Activate: this plan becomes the only active one.
    public object InvokeMethod(string methodName, object[] args)
    {
      // Any method other than Win32_PowerPlan.Activate throws NotSupportedException here, unlike
      // WMI, which runs any method the class defines.
      if (!className.Equals("Win32_PowerPlan", StringComparison.OrdinalIgnoreCase) || methodName != "Activate")
        throw new NotSupportedException($"{className}.{methodName}");
      JsonObject store = WmiStore.Load();
      JsonArray plans = WmiStore.Instances(store, className);
      for (int i = 0; i < plans.Count; i++)
        WmiStore.Set((JsonObject)plans[i], "IsActive", i == index);
      WmiStore.Save(store);
      return null;
    }

    // Holds nothing to release: the store is read and written whole on each call.
    public void Dispose() { }
  }

  public class PropertyDataCollection
  {
    private readonly ManagementObject owner;

    internal PropertyDataCollection(ManagementObject owner) { this.owner = owner; }

    public PropertyData this[string propertyName] => new PropertyData(owner.GetPropertyValue(propertyName));
  }

  public class PropertyData
  {
    internal PropertyData(object value) { Value = value; }

    public object Value { get; }
  }

  public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
  {
    private readonly List<ManagementObject> objects;

    internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

    public IEnumerator<ManagementObject> GetEnumerator() => objects.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose() { }
  }
}
