/*
 * Declares a factory that builds an IModelStructure from a structure file path and a
 * ModelTopologyType, with message output and serialization helpers passed in.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IModelStructureFactory
  {
    torneTec.ModelDesk.PlotManagerInterfaces.IModelStructure Create(string structureFilePath, torneTec.ModelDesk.PlotManagerInterfaces.ModelTopologyType modelTopologyType, torneTec.ModelDesk.PlotManagerInterfaces.IMessageWrapperExt messageWrapper, torneTec.ModelDesk.PlotManagerInterfaces.ISerializationHelper serializationHelper);
  }
}
