// Stand-in for the host program's torneTec.ValueStoreKernelLib3 (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ValueStoreKernelLib3
{
  public interface IValueStore
  {
    void Configure(int dataFormat, int dimension, int numberOfValues);
    int IndexOfFirstItem { get; }
    int NumberOfMeasuredItems { get; }
    int MaximumNumberOfMeasuredItems { get; }
    object TimeAxis { get; set; }
    object Value { get; }
  }

  public interface IValueStoreFast
  {
    void Append8ByteArray(int count, double[] data, int dataFormat);
    void Fill8ByteArray(int count, double[] buffer, int dataType, int startIndex);
  }

  /// <summary>A store of measured values: a ring of the last MaximumNumberOfMeasuredItems values.</summary>
  public class ValueStoreClass : IValueStore, IValueStoreFast
  {
    private readonly List<double> values = new List<double>();
    private int maximum = int.MaxValue;
    public void Configure(int dataFormat, int dimension, int numberOfValues) { maximum = numberOfValues > 0 ? numberOfValues : int.MaxValue; values.Clear(); }
    public int IndexOfFirstItem { get; private set; }
    public int NumberOfMeasuredItems { get { return values.Count; } }
    public int MaximumNumberOfMeasuredItems { get { return maximum; } }
    public object TimeAxis { get; set; }
    public object Value { get { return values.ToArray(); } }
    public void Append8ByteArray(int count, double[] data, int dataFormat)
    {
      for (int i = 0; i < count; i++) values.Add(data[i]);
      int surplus = values.Count - maximum;
      if (surplus > 0) { values.RemoveRange(0, surplus); IndexOfFirstItem += surplus; }
    }
    public void Fill8ByteArray(int count, double[] buffer, int dataType, int startIndex)
    {
      values.CopyTo(startIndex, buffer, 0, count);
    }
  }

  /// <summary>The format of a value store's values (passed as int to Configure and Append8ByteArray).</summary>
  public enum DSDataFormat
  {
    /// <summary>Binary 64-bit floating point.</summary>
    DSBinFloat64Format = 0
  }

  /// <summary>The data type of values read from a value store (passed as int to Fill8ByteArray).</summary>
  public enum DataObjectTypes
  {
    Double = 0
  }
}
