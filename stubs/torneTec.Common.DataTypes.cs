// Stand-in for the host program's torneTec.Common.DataTypes (declarations the plug-in uses).
using System;
using System.Collections.Generic;

namespace torneTec.Common.DataTypes
{
  public interface IStrings : System.Collections.IEnumerable
  {
    void Add(string addToList);
    int Count { get; }
    string this[int index] { get; }
  }

  public interface ILongs : System.Collections.IEnumerable
  {
    void Add(int value);
    int Count { get; }
    int this[int index] { get; }
  }

  public interface IUnknowns : System.Collections.IEnumerable
  {
    void Add(object value);
    int Count { get; }
    object this[int index] { get; }
  }
}
