namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>
  /// The data type of a signal in the memory-mapped file of the Simulink simulation.
  /// </summary>
  public enum DataTypes
  {
    DOUBLE = 0,
    BOOLEAN = 1,
    ENUM = 2
  }
}
