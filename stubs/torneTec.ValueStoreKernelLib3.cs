// Stand-in for the host program's value store (torneTec.ValueStoreKernelLib3): a store of measured 8-byte values
// with a fixed capacity, as the plug-in's measurements, the MAT-file writer, the real-time reader and the plotters use it.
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

  /// <summary>
  /// A store of measured values. It keeps the last <see cref="MaximumNumberOfMeasuredItems"/> values appended since
  /// <see cref="Configure"/>. <see cref="NumberOfMeasuredItems"/> counts every value appended since then (it can exceed
  /// the capacity); <see cref="IndexOfFirstItem"/> is the number of the oldest value still kept. <see cref="TimeAxis"/>
  /// is the store of the values' time stamps. The store may be written and read from different threads.
  /// </summary>
  public class ValueStoreClass : IValueStore, IValueStoreFast
  {
    private readonly List<double> values = new List<double>();
    private int capacity = int.MaxValue;
    private int oldest;
    private int measured;

    /// <summary>Empties the store and sets its capacity (a capacity of 0 or less: unbounded).</summary>
    public void Configure(int dataFormat, int dimension, int numberOfValues)
    {
      lock (values)
      {
        capacity = numberOfValues > 0 ? numberOfValues : int.MaxValue;
        values.Clear();
        oldest = 0;
        measured = 0;
      }
    }

    public int IndexOfFirstItem { get { lock (values) { return measured - values.Count; } } }

    public int NumberOfMeasuredItems { get { lock (values) { return measured; } } }

    public int MaximumNumberOfMeasuredItems { get { return capacity; } }

    public object TimeAxis { get; set; }

    /// <summary>The kept values, oldest first, as an array of boxed doubles; null while the store is empty.</summary>
    public object Value
    {
      get
      {
        double[] kept = Kept();
        if (kept.Length == 0)
        {
          return null;
        }
        object[] result = new object[kept.Length];
        for (int i = 0; i < kept.Length; i++)
        {
          result[i] = kept[i];
        }
        return result;
      }
    }

    public void Append8ByteArray(int count, double[] data, int dataFormat)
    {
      lock (values)
      {
        for (int i = 0; i < count; i++)
        {
          if (values.Count < capacity)
          {
            values.Add(data[i]);
          }
          else
          {
            values[oldest] = data[i];
            oldest = (oldest + 1) % capacity;
          }
          measured++;
        }
      }
    }

    /// <summary>Copies up to <paramref name="count"/> kept values, from the <paramref name="startIndex"/>-th kept value on.</summary>
    public void Fill8ByteArray(int count, double[] buffer, int dataType, int startIndex)
    {
      double[] kept = Kept();
      Array.Copy(kept, startIndex, buffer, 0, Math.Min(count, kept.Length - startIndex));
    }

    private double[] Kept()
    {
      lock (values)
      {
        double[] kept = new double[values.Count];
        for (int i = 0; i < kept.Length; i++)
        {
          kept[i] = values[(oldest + i) % values.Count];
        }
        return kept;
      }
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
