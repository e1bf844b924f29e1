// Stand-in for the third-party CSMatIO library (MATLAB MAT-file reading and writing), which no
// package registry serves. Written from the plug-in's call sites and the public description of the
// MATLAB Level 5 MAT-file format: a 128-byte header, then data elements, each an 8-byte tag (type,
// byte count) or a 4-byte "small element" tag, padded to 8 bytes. A variable is an miMATRIX element
// holding array flags, dimensions, name and the class-specific data; miCOMPRESSED wraps one
// zlib-compressed element. Little-endian files only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using torneTec.CSMatIO.Types;

namespace torneTec.CSMatIO.Io
{
	static class MatFormat
	{
		// Data element types
		public const int miINT8 = 1, miUINT8 = 2, miINT16 = 3, miUINT16 = 4, miINT32 = 5, miUINT32 = 6,
			miSINGLE = 7, miDOUBLE = 9, miINT64 = 12, miUINT64 = 13, miMATRIX = 14, miCOMPRESSED = 15,
			miUTF8 = 16, miUTF16 = 17;

		// Array classes
		public const int mxSTRUCT_CLASS = 2, mxCHAR_CLASS = 4, mxDOUBLE_CLASS = 6, mxINT32_CLASS = 12;

		public const int ComplexFlag = 0x08;

		public static int Align8(int position) => (position + 7) & ~7;
	}

	/// <summary>Writes the given arrays to a Level 5 MAT file as soon as it is constructed.</summary>
	public class MatFileWriter
	{
		/// <param name="fileName">The file to create or overwrite.</param>
		/// <param name="data">The top-level variables, written under their names.</param>
		/// <param name="compress">Whether each variable is written as a zlib-compressed element.</param>
		public MatFileWriter(string fileName, List<MLArray> data, bool compress)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException(nameof(fileName));
			}
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}
			using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			using (BinaryWriter output = new BinaryWriter(file))
			{
				WriteHeader(output);
				foreach (MLArray array in data)
				{
					if (array == null)
					{
						throw new ArgumentException("A top-level variable is null.", nameof(data));
					}
					byte[] element = MatrixElement(array, array.Name);
					if (compress)
					{
						byte[] compressed = Zlib(element);
						output.Write(MatFormat.miCOMPRESSED);
						output.Write(compressed.Length);
						output.Write(compressed);
					}
					else
					{
						output.Write(element);
					}
				}
			}
		}

		static void WriteHeader(BinaryWriter output)
		{
			string text = "MATLAB 5.0 MAT-file, Platform: " + Environment.OSVersion.Platform + ", Created on: "
				+ DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
			byte[] header = new byte[116];
			for (int i = 0; i < header.Length; i++)
			{
				header[i] = i < text.Length ? (byte)text[i] : (byte)' ';
			}
			output.Write(header);
			output.Write(new byte[8]);       // subsystem data offset: none
			output.Write((short)0x0100);     // version
			output.Write((byte)'I');         // endian indicator "MI" written little-endian
			output.Write((byte)'M');
		}

		// A complete miMATRIX element (tag included). A null array becomes an miMATRIX element with no
		// content, the format's form of an empty matrix.
		static byte[] MatrixElement(MLArray array, string name)
		{
			MemoryStream body = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(body);
			if (array != null)
			{
				int arrayClass;
				if (array is MLDouble)
				{
					arrayClass = MatFormat.mxDOUBLE_CLASS;
				}
				else if (array is MLInt32)
				{
					arrayClass = MatFormat.mxINT32_CLASS;
				}
				else if (array is MLChar)
				{
					arrayClass = MatFormat.mxCHAR_CLASS;
				}
				else if (array is MLStructure)
				{
					arrayClass = MatFormat.mxSTRUCT_CLASS;
				}
				else
				{
					// Only double, int32, char and struct arrays can be written in this stub; the
					// CSMatIO library also writes other array classes, such as cell, single and
					// sparse arrays.
					throw new NotSupportedException("Arrays of type " + array.GetType().Name + " cannot be written.");
				}

				byte[] flags = new byte[8];
				flags[0] = (byte)arrayClass; // flags byte (complex/global/logical) and nzmax stay 0
				WriteElement(writer, MatFormat.miUINT32, flags);
				WriteElement(writer, MatFormat.miINT32, ToBytes(array.Dimensions));
				WriteElement(writer, MatFormat.miINT8, Encoding.UTF8.GetBytes(name ?? string.Empty));

				if (array is MLDouble doubles)
				{
					byte[] bytes = new byte[doubles.Values.Length * 8];
					Buffer.BlockCopy(doubles.Values, 0, bytes, 0, bytes.Length);
					WriteElement(writer, MatFormat.miDOUBLE, bytes);
				}
				else if (array is MLInt32 ints)
				{
					WriteElement(writer, MatFormat.miINT32, ToBytes(ints.Values));
				}
				else if (array is MLChar chars)
				{
					byte[] bytes = new byte[chars.Chars.Length * 2];
					Buffer.BlockCopy(chars.Chars, 0, bytes, 0, bytes.Length);
					WriteElement(writer, MatFormat.miUINT16, bytes);
				}
				else
				{
					MLStructure structure = (MLStructure)array;
					IList<string> keys = structure.FieldNames;
					byte[][] names = new byte[keys.Count][];
					int nameLength = 32;
					for (int i = 0; i < keys.Count; i++)
					{
						names[i] = Encoding.UTF8.GetBytes(keys[i]);
						nameLength = Math.Max(nameLength, names[i].Length + 1);
					}
					byte[] nameBlock = new byte[keys.Count * nameLength];
					for (int i = 0; i < keys.Count; i++)
					{
						Array.Copy(names[i], 0, nameBlock, i * nameLength, names[i].Length);
					}
					WriteElement(writer, MatFormat.miINT32, BitConverter.GetBytes(nameLength));
					WriteElement(writer, MatFormat.miINT8, nameBlock);
					for (int index = 0; index < structure.ElementCount; index++)
					{
						foreach (string key in keys)
						{
							writer.Write(MatrixElement(structure[key, index], string.Empty));
						}
					}
				}
			}
			writer.Flush();

			byte[] result = new byte[8 + body.Length];
			BitConverter.GetBytes(MatFormat.miMATRIX).CopyTo(result, 0);
			BitConverter.GetBytes((int)body.Length).CopyTo(result, 4);
			body.ToArray().CopyTo(result, 8);
			return result;
		}

		// Writes one data element: up to 4 bytes in the small element format, otherwise tag, data and
		// padding to a multiple of 8 bytes.
		static void WriteElement(BinaryWriter writer, int type, byte[] data)
		{
			if (data.Length > 0 && data.Length <= 4)
			{
				writer.Write(type | (data.Length << 16));
				writer.Write(data);
				writer.Write(new byte[4 - data.Length]);
			}
			else
			{
				writer.Write(type);
				writer.Write(data.Length);
				writer.Write(data);
				writer.Write(new byte[MatFormat.Align8(data.Length) - data.Length]);
			}
		}

		static byte[] ToBytes(int[] values)
		{
			byte[] bytes = new byte[values.Length * 4];
			Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
			return bytes;
		}

		// zlib stream: 2-byte header, deflate data, Adler-32 checksum (big-endian).
		static byte[] Zlib(byte[] data)
		{
			MemoryStream output = new MemoryStream();
			output.WriteByte(0x78);
			output.WriteByte(0x9C);
			using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
			{
				deflate.Write(data, 0, data.Length);
			}
			uint a = 1, b = 0;
			foreach (byte value in data)
			{
				a = (a + value) % 65521;
				b = (b + a) % 65521;
			}
			uint adler = (b << 16) | a;
			output.WriteByte((byte)(adler >> 24));
			output.WriteByte((byte)(adler >> 16));
			output.WriteByte((byte)(adler >> 8));
			output.WriteByte((byte)adler);
			return output.ToArray();
		}
	}

	/// <summary>Reads all variables of a Level 5 MAT file as soon as it is constructed.</summary>
	public class MatFileReader
	{
		struct Element
		{
			public int Type, Offset, Size;
		}

		/// <param name="fileName">The MAT file to read.</param>
		public MatFileReader(string fileName)
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			if (bytes.Length < 128)
			{
				throw new InvalidDataException("The file is too short for a MAT file.");
			}
			if (bytes[126] == 'M' && bytes[127] == 'I')
			{
				throw new NotSupportedException("Big-endian MAT files are not supported.");
			}
			if (bytes[126] != 'I' || bytes[127] != 'M' || BitConverter.ToInt16(bytes, 124) != 0x0100)
			{
				throw new InvalidDataException("The file is not a Level 5 MAT file.");
			}

			Data = new List<MLArray>();
			int position = 128;
			while (position + 8 <= bytes.Length)
			{
				Element element = ReadElement(bytes, ref position);
				if (element.Type == MatFormat.miCOMPRESSED)
				{
					byte[] inflated = Inflate(bytes, element);
					int innerPosition = 0;
					Element inner = ReadElement(inflated, ref innerPosition);
					if (inner.Type == MatFormat.miMATRIX)
					{
						Data.Add(ReadMatrix(inflated, inner, null));
					}
				}
				else if (element.Type == MatFormat.miMATRIX)
				{
					Data.Add(ReadMatrix(bytes, element, null));
				}
			}
		}

		/// <summary>The top-level variables in file order.</summary>
		public List<MLArray> Data { get; }

		// Reads the tag at position and moves position past the element and its padding.
		static Element ReadElement(byte[] buffer, ref int position)
		{
			if (position + 8 > buffer.Length)
			{
				throw new InvalidDataException("Unexpected end of MAT data.");
			}
			uint tag = BitConverter.ToUInt32(buffer, position);
			Element element;
			if ((tag >> 16) != 0)
			{
				element.Type = (int)(tag & 0xFFFF);
				element.Size = (int)(tag >> 16);
				element.Offset = position + 4;
				position += 8;
			}
			else
			{
				element.Type = (int)tag;
				element.Size = BitConverter.ToInt32(buffer, position + 4);
				element.Offset = position + 8;
				if (element.Size < 0 || element.Offset + element.Size > buffer.Length)
				{
					throw new InvalidDataException("A MAT data element runs past the end of the data.");
				}
				position = element.Offset + element.Size;
				if (element.Type != MatFormat.miCOMPRESSED)
				{
					position = Math.Min(MatFormat.Align8(position), buffer.Length);
				}
			}
			return element;
		}

		static byte[] Inflate(byte[] buffer, Element element)
		{
			using (MemoryStream input = new MemoryStream(buffer, element.Offset + 2, element.Size - 2))
			using (DeflateStream inflate = new DeflateStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				inflate.CopyTo(output);
				return output.ToArray();
			}
		}

		// Reads an miMATRIX element; fieldName, when given, replaces the (empty) stored name.
		// An element without content is an empty matrix and gives null.
		static MLArray ReadMatrix(byte[] buffer, Element matrix, string fieldName)
		{
			if (matrix.Size == 0)
			{
				return null;
			}
			int position = matrix.Offset;
			Element flags = ReadElement(buffer, ref position);
			int arrayClass = buffer[flags.Offset];
			if ((buffer[flags.Offset + 1] & MatFormat.ComplexFlag) != 0)
			{
				// Complex arrays are rejected in this stub, whereas CSMatIO reads complex numeric
				// arrays, keeping their imaginary parts.
				throw new NotSupportedException("Complex MAT arrays are not supported.");
			}
			int[] dimensions = ToInts(ReadNumbers(buffer, ReadElement(buffer, ref position)));
			Element nameElement = ReadElement(buffer, ref position);
			string name = fieldName ?? Encoding.UTF8.GetString(buffer, nameElement.Offset, nameElement.Size).TrimEnd('\0');

			switch (arrayClass)
			{
				case MatFormat.mxDOUBLE_CLASS:
					return new MLDouble(name, dimensions, ReadNumbers(buffer, ReadElement(buffer, ref position)));

				case MatFormat.mxINT32_CLASS:
					return new MLInt32(name, dimensions, ToInts(ReadNumbers(buffer, ReadElement(buffer, ref position))));

				case MatFormat.mxCHAR_CLASS:
					return new MLChar(name, dimensions, ReadChars(buffer, ReadElement(buffer, ref position)));

				case MatFormat.mxSTRUCT_CLASS:
					int nameLength = ToInts(ReadNumbers(buffer, ReadElement(buffer, ref position)))[0];
					Element namesElement = ReadElement(buffer, ref position);
					int fieldCount = nameLength > 0 ? namesElement.Size / nameLength : 0;
					string[] keys = new string[fieldCount];
					for (int i = 0; i < fieldCount; i++)
					{
						int start = namesElement.Offset + i * nameLength;
						int end = start;
						while (end < start + nameLength && buffer[end] != 0)
						{
							end++;
						}
						keys[i] = Encoding.UTF8.GetString(buffer, start, end - start);
					}
					MLStructure structure = new MLStructure(name, dimensions);
					for (int index = 0; index < structure.ElementCount; index++)
					{
						foreach (string key in keys)
						{
							Element field = ReadElement(buffer, ref position);
							if (field.Type != MatFormat.miMATRIX)
							{
								throw new InvalidDataException("A struct field is not an miMATRIX element.");
							}
							structure[key, index] = ReadMatrix(buffer, field, key);
						}
					}
					return structure;

				default:
					// Only the double, int32, char and struct classes are read in this stub; the
					// CSMatIO library also reads other classes, such as cell and single arrays.
					throw new NotSupportedException("MAT array class " + arrayClass + " is not supported.");
			}
		}

		// Numeric data of any stored type, widened to double (MATLAB may store values in a smaller type).
		static double[] ReadNumbers(byte[] buffer, Element element)
		{
			int width;
			switch (element.Type)
			{
				case MatFormat.miINT8: case MatFormat.miUINT8: width = 1; break;
				case MatFormat.miINT16: case MatFormat.miUINT16: width = 2; break;
				case MatFormat.miINT32: case MatFormat.miUINT32: case MatFormat.miSINGLE: width = 4; break;
				case MatFormat.miDOUBLE: case MatFormat.miINT64: case MatFormat.miUINT64: width = 8; break;
				default: throw new InvalidDataException("MAT data type " + element.Type + " is not numeric.");
			}
			double[] values = new double[element.Size / width];
			for (int i = 0; i < values.Length; i++)
			{
				int at = element.Offset + i * width;
				switch (element.Type)
				{
					case MatFormat.miINT8: values[i] = (sbyte)buffer[at]; break;
					case MatFormat.miUINT8: values[i] = buffer[at]; break;
					case MatFormat.miINT16: values[i] = BitConverter.ToInt16(buffer, at); break;
					case MatFormat.miUINT16: values[i] = BitConverter.ToUInt16(buffer, at); break;
					case MatFormat.miINT32: values[i] = BitConverter.ToInt32(buffer, at); break;
					case MatFormat.miUINT32: values[i] = BitConverter.ToUInt32(buffer, at); break;
					case MatFormat.miSINGLE: values[i] = BitConverter.ToSingle(buffer, at); break;
					case MatFormat.miDOUBLE: values[i] = BitConverter.ToDouble(buffer, at); break;
					case MatFormat.miINT64: values[i] = BitConverter.ToInt64(buffer, at); break;
					case MatFormat.miUINT64: values[i] = BitConverter.ToUInt64(buffer, at); break;
				}
			}
			return values;
		}

		static int[] ToInts(double[] values)
		{
			int[] result = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = (int)values[i];
			}
			return result;
		}

		static char[] ReadChars(byte[] buffer, Element element)
		{
			switch (element.Type)
			{
				case MatFormat.miUTF8:
					return Encoding.UTF8.GetChars(buffer, element.Offset, element.Size);
				case MatFormat.miUINT16:
				case MatFormat.miUTF16:
					char[] units = new char[element.Size / 2];
					Buffer.BlockCopy(buffer, element.Offset, units, 0, units.Length * 2);
					return units;
				default:
					double[] codes = ReadNumbers(buffer, element);
					char[] chars = new char[codes.Length];
					for (int i = 0; i < codes.Length; i++)
					{
						chars[i] = (char)codes[i];
					}
					return chars;
			}
		}
	}
}
