/*
 * Declares a factory that builds an ILayoutConfigurationSerializer from four dependencies: message
 * output, path and XML helpers, the project manager adapter, and the layout configuration manager
 * that the serializer works for.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayoutConfigurationSerializerFactory
  {
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationSerializer Create(torneTec.ModelDesk.PlotManagerInterfaces.IMessageWrapperExt messageManager, torneTec.ModelDesk.PlotManagerInterfaces.ISerializationHelper serializationHelper, torneTec.ModelDesk.PlotManagerInterfaces.IMDLDProjectManagerAdapter projectManagerAdapter, torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationManager layoutConfigurationManager);
  }
}
