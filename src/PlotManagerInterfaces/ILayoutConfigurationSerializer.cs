/*
 * Declares reading a layout configuration from an XML file into an instance the caller supplies,
 * and writing one to a path with an explicit overwrite flag.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayoutConfigurationSerializer
  {
    bool DeserializeLayoutConfiguration(string xmlFileName, torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfiguration layoutConfiguration);
    bool SerializeLayoutConfiguration(torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfiguration layoutConfiguration, string filePathWithName, bool allowOverwrite);
  }
}
