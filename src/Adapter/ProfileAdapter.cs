/*
 * Builds a configuration file path by appending the "ConfigFiles" value from the
 * "PlotManager\Config" settings section to the installation set path. Without an environment
 * accessor the result is empty, and without that setting only the installation path is returned.
 */
using System;

using torneTec.Common.Configuration;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.Properties;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary> 
    /// Provides access to the Profile Store based on torneTec.Common.Configuration. 
    /// </summary> 
    public class ProfileAdapter : IDisposable
    {
        /// <summary> 
        /// Constructor 
        /// </summary> 
        public ProfileAdapter()
        {
        }

        /// <summary>
        /// Get the XSD file path for the input 
        /// </summary>      
        public string GetXSDFilePath()
        {
            string path = string.Empty;

            if (ServiceProviderAdapter.EnvironmentAccessor != null)
            {
                string setting = string.Empty;
                IReadSettings readSettings = ServiceProviderAdapter.EnvironmentAccessor.ReadSettings;

                // The setting is read only when it is set, so a missing entry leaves setting
                // empty.
                if (readSettings != null && readSettings.IsSet("PlotManager\\Config", "ConfigFiles"))
                {
                    setting = readSettings.ReadString("PlotManager\\Config", "ConfigFiles", string.Empty);
                }

                path = ServiceProviderAdapter.EnvironmentAccessor.InstallationSetPath;
                // The two strings are joined directly with no separator inserted, so any separator
                // must already be part of one of them.
                path += setting;
            }
            return path;
        }

        /// <summary>
        /// No resources are held, so nothing is released.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
