using torneTec.Common.Configuration;
using torneTec.Common.ServiceProvider;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
  /// <summary>
  /// Provider for configuration
  /// </summary>
  public static class ConfigurationProvider
  {
    /// <summary>
    /// Gets the configuration accessor.
    /// </summary>
    public static IEnvironmentAccessor EnvironmentAccessor
    {
      get
      {
        // A new provider is created on each read. The result is null when the service is not an
        // IEnvironmentAccessor.
        ServiceProviderClass serviceProvider = new ServiceProviderClass();
        return serviceProvider.GetService(typeof(IEnvironmentAccessor).GUID) as IEnvironmentAccessor;
      }
    }
  }
}
