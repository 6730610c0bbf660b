// Stand-in for Windows Management Instrumentation (WMI): the query and scope types the program builds.
namespace System.Management
{
  public class ManagementScope
  {
    // The store holds every WMI namespace in one file, so the path is not used.
    public ManagementScope(string path) { }
  }

  public class ObjectQuery
  {
    public ObjectQuery(string query) { QueryString = query; }

    public string QueryString { get; }
  }

  public class SelectQuery : ObjectQuery
  {
    public SelectQuery(string query) : base(query) { }
  }

  public class ManagementObjectSearcher : IDisposable
  {
    private readonly ObjectQuery query;

    public ManagementObjectSearcher(ObjectQuery query) { this.query = query; }

    public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(query) { }

    public ManagementObjectCollection Get() => WmiStore.Select(query.QueryString);

    // Holds nothing to release: the store is read and written whole on each call.
    public void Dispose() { }
  }

  public class ManagementClass
  {
    private readonly string className;

    public ManagementClass(string className) { this.className = className; }

    public ManagementObjectCollection GetInstances() => WmiStore.Select("SELECT * FROM " + className);
  }
}
