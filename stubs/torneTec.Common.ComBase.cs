// Stand-in for the host program's torneTec.Common.ComBase: the COM-style collections of strings, longs and objects.
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.ComBase
{
  /// <summary>A list of strings as the host's COM interfaces pass it.</summary>
  public class StringsClass : IStrings
  {
    private readonly List<string> items = new List<string>();
    public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public void Add(string addToList) { items.Add(addToList); }
    public int Count { get { return items.Count; } }
    public string this[int index] { get { return items[index]; } }
  }

  /// <summary>A list of integers as the host's COM interfaces pass it.</summary>
  public class LongsClass : ILongs
  {
    private readonly List<int> items = new List<int>();
    public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public void Add(int value) { items.Add(value); }
    public int Count { get { return items.Count; } }
    public int this[int index] { get { return items[index]; } }
  }

  /// <summary>A list of objects as the host's COM interfaces pass it.</summary>
  public class UnknownsClass : IUnknowns
  {
    private readonly List<object> items = new List<object>();
    public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public void Add(object value) { items.Add(value); }
    public int Count { get { return items.Count; } }
    public object this[int index] { get { return items[index]; } }
  }
}
