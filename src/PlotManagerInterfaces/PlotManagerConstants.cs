namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>
  /// Constants that the plug-in's parts share.
  /// </summary>
  public static class PlotManagerConstants
  {
    /// <summary>
    /// The pattern a capture's name must match to be a MATLAB variable name: a letter, then up to
    /// 62 letters, digits or underscores.
    /// </summary>
    public const string MTypeVarNameRegex = "^[A-Za-z][A-Za-z0-9_]{0,62}$";

    /// <summary>
    /// The number of values that the value store of a signal keeps (the signal buffer size of the
    /// active configuration).
    /// </summary>
    public static int VALUESTORE_SIZE = 1000000;
  }
}
