// Stand-in for the host program's service provider (torneTec.Common.ServiceProvider): the host's services by GUID.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace torneTec.Common.ServiceProvider
{
  /// <summary>The host's service provider, created as a COM class.</summary>
  [ComImport, Guid("5B0B2E4C-7F47-4C41-9D1F-1C0E6D2A9F11"), CoClass(typeof(ServiceProviderClass))]
  public interface ServiceProvider
  {
    object GetService(Guid serviceGuid);
  }

  /// <summary>Answers the services that the host registered under their GUID.</summary>
  public class ServiceProviderClass : ServiceProvider
  {
    private static readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();

    /// <summary>Registers a service of the host (the example and the tests do the host's part).</summary>
    public static void AddService(Guid serviceGuid, object service) { services[serviceGuid] = service; }

    public object GetService(Guid serviceGuid)
    {
      object service;
      services.TryGetValue(serviceGuid, out service);
      return service;
    }
  }
}
