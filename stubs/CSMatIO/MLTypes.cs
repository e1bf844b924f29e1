// Stand-in for the third-party CSMatIO library (MATLAB MAT-file reading and writing), which no
// package registry serves. Written from the plug-in's call sites and the public description of the
// MATLAB Level 5 MAT-file format; it covers only the array kinds the plug-in uses: double, int32,
// char and struct arrays. Data are kept column-major, as in the file.
using System;
using System.Collections.Generic;

namespace torneTec.CSMatIO.Types
{
	/// <summary>Base of all MATLAB arrays: a name and a list of dimensions (at least two).</summary>
	public abstract class MLArray
	{
		readonly int[] dimensions;

		internal MLArray(string name, int[] dimensions)
		{
			if (dimensions == null)
			{
				throw new ArgumentNullException(nameof(dimensions));
			}
			if (dimensions.Length < 2)
			{
				throw new ArgumentException("A MATLAB array has at least two dimensions.", nameof(dimensions));
			}
			foreach (int dimension in dimensions)
			{
				if (dimension < 0)
				{
					throw new ArgumentException("Dimensions must not be negative.", nameof(dimensions));
				}
			}
			Name = name ?? string.Empty;
			this.dimensions = (int[])dimensions.Clone();
		}

		/// <summary>The variable name, or for an array read from a struct field, the field name.</summary>
		public string Name { get; internal set; }

		/// <summary>A copy of the dimensions (rows, columns, ...).</summary>
		public int[] Dimensions => (int[])dimensions.Clone();

		/// <summary>The number of columns; for more than two dimensions, the product of all but the first.</summary>
		public int N
		{
			get
			{
				int n = 1;
				for (int i = 1; i < dimensions.Length; i++)
				{
					n *= dimensions[i];
				}
				return n;
			}
		}

		internal int M => dimensions[0];

		internal int ElementCount => M * N;

		internal static void CheckLength(int length, int[] dimensions)
		{
			int count = 1;
			foreach (int dimension in dimensions)
			{
				count *= dimension;
			}
			if (count != length)
			{
				throw new ArgumentException("The number of values does not match the dimensions.");
			}
		}

		internal static int[] DimensionsFor(int length, int m)
		{
			if (m <= 0)
			{
				throw new ArgumentException("The number of rows must be positive.", nameof(m));
			}
			if (length % m != 0)
			{
				throw new ArgumentException("The number of values is not a multiple of the number of rows.", nameof(m));
			}
			return new int[] { m, length / m };
		}
	}

	/// <summary>A real double array (mxDOUBLE_CLASS).</summary>
	public class MLDouble : MLArray
	{
		internal readonly double[] Values;

		/// <summary>Creates an m-row array from column-major values.</summary>
		public MLDouble(string name, double[] values, int m)
			: base(name, DimensionsFor(values?.Length ?? throw new ArgumentNullException(nameof(values)), m))
		{
			Values = (double[])values.Clone();
		}

		internal MLDouble(string name, int[] dimensions, double[] values)
			: base(name, dimensions)
		{
			CheckLength(values.Length, dimensions);
			Values = values;
		}

		/// <summary>The values as [row][column].</summary>
		public double[][] GetArray()
		{
			int m = M, n = N;
			double[][] result = new double[m][];
			for (int i = 0; i < m; i++)
			{
				result[i] = new double[n];
				for (int j = 0; j < n; j++)
				{
					result[i][j] = Values[i + j * m];
				}
			}
			return result;
		}
	}

	/// <summary>An int32 array (mxINT32_CLASS).</summary>
	public class MLInt32 : MLArray
	{
		internal readonly int[] Values;

		/// <summary>Creates an m-row array from column-major values.</summary>
		public MLInt32(string name, int[] values, int m)
			: base(name, DimensionsFor(values?.Length ?? throw new ArgumentNullException(nameof(values)), m))
		{
			Values = (int[])values.Clone();
		}

		internal MLInt32(string name, int[] dimensions, int[] values)
			: base(name, dimensions)
		{
			CheckLength(values.Length, dimensions);
			Values = values;
		}

		/// <summary>The values as [row][column].</summary>
		public int[][] GetArray()
		{
			int m = M, n = N;
			int[][] result = new int[m][];
			for (int i = 0; i < m; i++)
			{
				result[i] = new int[n];
				for (int j = 0; j < n; j++)
				{
					result[i][j] = Values[i + j * m];
				}
			}
			return result;
		}
	}

	/// <summary>A character array (mxCHAR_CLASS).</summary>
	public class MLChar : MLArray
	{
		internal readonly char[] Chars;

		/// <summary>Creates a 1-by-n character array from a string; null or "" give a 0-by-0 array.</summary>
		public MLChar(string name, string value)
			: base(name, string.IsNullOrEmpty(value) ? new int[] { 0, 0 } : new int[] { 1, value.Length })
		{
			Chars = (value ?? string.Empty).ToCharArray();
		}

		internal MLChar(string name, int[] dimensions, char[] chars)
			: base(name, dimensions)
		{
			CheckLength(chars.Length, dimensions);
			Chars = chars;
		}

		/// <summary>The characters, row after row (for a 1-by-n array, the string).</summary>
		public char[] ExportChar()
		{
			int m = M, n = N;
			char[] result = new char[m * n];
			for (int i = 0; i < m; i++)
			{
				for (int j = 0; j < n; j++)
				{
					result[i * n + j] = Chars[i + j * m];
				}
			}
			return result;
		}
	}

	/// <summary>
	/// A struct array (mxSTRUCT_CLASS). Fields keep the order in which they were first set; a field
	/// that is not set for an element has the value null and is written as an empty matrix.
	/// </summary>
	public class MLStructure : MLArray
	{
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, MLArray>[] elements;

		public MLStructure(string name, int[] dimensions)
			: base(name, dimensions)
		{
			elements = new Dictionary<string, MLArray>[ElementCount];
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i] = new Dictionary<string, MLArray>();
			}
		}

		/// <summary>The value of field <paramref name="name"/> of element <paramref name="index"/> (column-major), or null.</summary>
		public MLArray this[string name, int index]
		{
			get
			{
				elements[index].TryGetValue(name, out MLArray value);
				return value;
			}
			set
			{
				if (name == null)
				{
					throw new ArgumentNullException(nameof(name));
				}
				Dictionary<string, MLArray> element = elements[index];
				if (!keys.Contains(name))
				{
					keys.Add(name);
				}
				element[name] = value;
			}
		}

		/// <summary>The value of field <paramref name="name"/> of the first element.</summary>
		public MLArray this[string name]
		{
			get { return this[name, 0]; }
			set { this[name, 0] = value; }
		}

		/// <summary>The set field values, element after element, each in field order.</summary>
		public List<MLArray> AllFields
		{
			get
			{
				List<MLArray> result = new List<MLArray>();
				foreach (Dictionary<string, MLArray> element in elements)
				{
					foreach (string key in keys)
					{
						if (element.TryGetValue(key, out MLArray value) && value != null)
						{
							result.Add(value);
						}
					}
				}
				return result;
			}
		}

		/// <summary>A copy of the field names in field order.</summary>
		public List<string> _keys => new List<string>(keys);

		internal IList<string> FieldNames => keys;
	}
}
