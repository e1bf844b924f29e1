/*
 * Writes a recorded measurement into a MAT file and reads such a file back into an IMeasurement.
 * The file holds one structure named after the file, with Info, X (time axes), Y (signals),
 * Description and, optionally, UserData fields. X is handled before Y on both paths, because the X
 * step fills two instance dictionaries (axis positions and sort offsets) that the Y step reads for
 * each signal's XIndex and sample rotation. Serialize and Deserialize reset those dictionaries
 * first, so one instance must finish a call before starting another. CheckConsistency accepts only
 * the field layout that Serialize produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ValueStoreKernelLib3;

namespace torneTec.ModelDesk.PlotManager.Serialization
{

	/// <summary>
	/// The <see cref="MATFileSerializer"/> class provides mechanisms to serialize and deserialize a measurement to/from a MAT file.
	/// </summary>
	public class MATFileSerializer
	{
		#region Members

		/// <summary>
		/// Maps each time axis signal to its zero-based position in the X structure array.
		/// CreateXStruct or ExtractXAxisInformation fills it, and GetXAxisIndexOfTimeSignal and
		/// ExtractYAxisInformation read it.
		/// </summary>
		Dictionary<ISignal, int> axisIndexes;

		// The sort index of each time axis, by the axis's zero-based position.
		Dictionary<int, int> axisSortIndexes;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes the <see cref="MATFileSerializer"/>.
		/// </summary>
		public MATFileSerializer()
		{ }

		#endregion

		#region Public Events

		/// <summary>
		/// The <see cref="OnBeforeSerializing"/> event is fired just before the serialized data is written to the MAT file.<br/>
		/// This allows to save custom data in the MAT file.
		/// </summary>
		public event EventHandler<ISaveResultsEventArgs> OnBeforeSerializing;

		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Serializes a measurement into a MAT file.
		/// </summary>
		/// <param name="timebufferList">A list containing all time axes of the measurement.</param>
		/// <param name="signalList">A list containing all signals of the measurement.</param>
		/// <param name="timeValueStores">Value stores for the time buffer list.</param>
		/// <param name="dataValueStores">Value stores for the signal list.</param>
		/// <param name="file">The name of the MAT file.</param>
		/// <param name="path">The path, in which the file will be saved.</param>
		/// <param name="startTime">Startime of recording.</param>
		/// <param name="stopTime">Stoptime of recording.</param>
		public bool Serialize(List<ISignal> timebufferList, List<ISignal> signalList, List<ValueStoreClass> timeValueStores, List<ValueStoreClass> dataValueStores, string file, string path,
			DateTime startTime, DateTime stopTime, IMDLDProjectManagerAdapter projectManagerAdapter, IMDLDParametrizationAdapter parametrizationAdapter, IMessageWrapperExt messageWrapper)
		{
			// The structure name comes from this FileInfo, while the output path is built from
			// path and file separately below. For example, "run1.mat" gives a main structure named
			// "run1".
			FileInfo fileInfo = new FileInfo(file);
			try
			{
				List<MLArray> mlArrayList = new List<MLArray>();
				// Both dictionaries are rebuilt on every call, so entries from an earlier
				// Serialize or Deserialize never leak into this one.
				axisIndexes = new Dictionary<ISignal, int>();
				axisSortIndexes = new Dictionary<int, int>();
				string fileName = Path.GetFileNameWithoutExtension(fileInfo.FullName);

				// Create main structure
				MLStructure mainStruct = new MLStructure(fileName, new int[] { 1, 1 });
				// Carries the last axis's offset out of CreateXStruct. CreateYStruct then replaces
				// it with each signal's own axis offset, so this value does not decide any
				// rotation.
				int sortIndex = 0;

				// Serialize into info, x axis, and y axis structure array
				mainStruct["Info", 0] = CreateInfoStruct();
				// The X struct must be built before the Y struct: it fills axisIndexes and
				// axisSortIndexes, both read while writing the signals.
				mainStruct["X", 0] = CreateXStruct(timebufferList, timeValueStores, ref sortIndex);
				mainStruct["Y", 0] = CreateYStruct(signalList, dataValueStores, sortIndex);

				// Description is set without an element index, unlike the fields above.
				mainStruct["Description"] = CreateDescriptionStruct(startTime, stopTime, projectManagerAdapter, parametrizationAdapter);

				// Handlers may add MLStructure items to UserData before the file is written. Each
				// item is stored under its own Name inside a single UserData field.
				SaveResultsEventArgs saveResultsEventArgs = new SaveResultsEventArgs(file);
				OnBeforeSerializing?.Invoke(this, saveResultsEventArgs);
				// UserData is added only when a handler supplied something, so the main structure
				// has either four or five fields, the two layouts CheckConsistency accepts.
				if (saveResultsEventArgs.UserData.Count > 0)
				{
					MLStructure userDataStructure = new MLStructure("UserData", new int[] { 1, 1 });
					foreach (MLStructure mlStructure in saveResultsEventArgs.UserData)
					{
						userDataStructure[mlStructure.Name] = mlStructure;
					}
					mainStruct["UserData"] = userDataStructure;
				}
				mlArrayList.Add(mainStruct);
				// Creates the target directory if it is missing, so a fresh output folder does not
				// make the write fail.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				// The file is written by constructing the writer, and no reference to it is kept.
				new MatFileWriter(path + Path.DirectorySeparatorChar + file, mlArrayList, true);
			}
			catch (Exception exception)
			{
				// Any exception, from building the structures, a handler or the write, is reported
				// with the file name and exception details, and the method returns false instead
				// of throwing.
				messageWrapper.Submit(new IDS_CREATE_MEASUREMENT_FAILED(fileInfo.Name));
				messageWrapper.Submit(new IDS_OUT_OF_MEMORY());
				messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(
					exception.GetType().FullName,
					exception.Source,
					exception.Message));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fills the Info field with fixed values: revision 2.1, measurement ID 0 and an X offset
		/// of 0.0.
		/// </summary>
		MLStructure CreateInfoStruct()
		{
			// Fill info struct and add it to the main struct
			MLStructure infoStruct = new MLStructure("Info", new int[] { 1, 1 });
			infoStruct["RevisionMajor", 0] = new MLInt32(string.Empty, new int[] { 2 }, 1);
			infoStruct["RevisionMinor", 0] = new MLInt32(string.Empty, new int[] { 1 }, 1);
			infoStruct["MeasurementID", 0] = new MLInt32(string.Empty, new int[] { 0 }, 1);
			infoStruct["XOffset", 0] = new MLDouble(string.Empty, new double[] { 0.0 }, 1);
			return infoStruct;
		}

		/// <summary>
		/// Returns null when either list is null or their counts differ. A null axis or store at a
		/// position leaves that element unset and keeps the axis out of axisIndexes, so signals on
		/// it get XIndex 1.
		/// </summary>
		MLStructure CreateXStruct(List<ISignal> timebufferList, List<ValueStoreClass> timeValueStores, ref int sortIndex)
		{
			// Fill x struct and add it to the main struct
			MLStructure xStruct = null;

			// both should have the same count since we iterate over them later
			if (timebufferList is not null && timeValueStores is not null && (timebufferList.Count == timeValueStores.Count))
			{
				// The structure array is 1 by N, one column per time axis.
				xStruct = new MLStructure("X", new int[] { 1, timeValueStores.Count });
				// fill a structure array with values from a list of ISignals
				for (int i = 0; i < timebufferList.Count; i++)
				{
					ISignal timeBuffer = timebufferList[i];
					ValueStoreClass valueStore = timeValueStores[i];

					if (timeBuffer is not null && valueStore is not null)
					{
						string name = timeBuffer.FullPath;
						// An axis whose store has no data comes back as a single 0.0. With an
						// empty array the scan below does not run, and sortIndex stays 0.
						double[] array = GetDoubleArray(valueStore);
						// Reset for each axis so that one axis's offset never carries into the
						// next.
						sortIndex = 0;
						for (int j = 0; j < array.Length; j++)
						{
							// The index of the smallest value is tracked before sorting, for each
							// time axis on its own. Example: an axis [3, 4, 1, 2] gives sortIndex 2.
							if (array[j] < array[sortIndex])
							{
								sortIndex = j;
							}
						}
						axisSortIndexes[i] = sortIndex;
						// Sorting the time axis changes the sample order. Signal data is therefore
						// rotated by its axis's sortIndex in CreateYStruct so its samples stay aligned
						// with the sorted time values; this only holds when the recorded time axis is
						// a rotation of an ascending series, as in a ring buffer.
						Array.Sort(array);
						xStruct["Name", i] = new MLChar("Name", name);
						// Every axis is tagged as a double array. The reader still reads axis data
						// as doubles whatever this tag says.
						xStruct["Type", i] = new MLInt32("Type", new int[] { (int)StructElemType.siDoubleArray }, 1);
						xStruct["Data", i] = new MLDouble("Data", array, 1);
						xStruct["Unit", i] = new MLChar("Unit", timeBuffer.Unit);
						xStruct["Raster", i] = new MLChar("Raster", timeBuffer.Raster);
						// Records the zero-based position that GetXAxisIndexOfTimeSignal turns
						// into the one-based XIndex.
						axisIndexes.Add(timeBuffer, i);
					}
				}
			}
			return xStruct;
		}

		/// <summary>
		/// Requires matching, non-null lists, otherwise returns null. The sortIndex parameter is
		/// overwritten for every signal.
		/// </summary>
		MLStructure CreateYStruct(List<ISignal> signalList, List<ValueStoreClass> dataValueStores, int sortIndex)
		{
			MLStructure yStruct = null;

			// both should have the same count since we iterate over them later
			if (signalList is not null && dataValueStores is not null && signalList.Count == dataValueStores.Count)
			{
				// One column per signal. Null entries leave their column unfilled.
				yStruct = new MLStructure("Y", new int[] { 1, signalList.Count });

				// fill a structure array with values from a list of ISignals
				for (int index = 0; index < signalList.Count; index++)
				{
					ISignal signal = signalList[index];
					ValueStoreClass valueStore = dataValueStores[index];
					if (signal is not null && valueStore is not null)
					{
						double[] array = GetDoubleArray(valueStore);
						// Each signal follows the rotation of the time axis that its XIndex names.
						axisSortIndexes.TryGetValue(GetXAxisIndexOfTimeSignal(signal.TimeAxisSignal) - 1, out sortIndex);
						// Rotates left by sortIndex. With axis [3, 4, 1, 2] (sortIndex 2) and
						// signal [a, b, c, d], before is [a, b] and after is [c, d], giving [c, d,
						// a, b], which lines up with [1, 2, 3, 4].
						if (sortIndex > 0)
						{
							double[] before = array.Take(sortIndex).ToArray();
							double[] after = array.Skip(sortIndex).Take(array.Length - sortIndex).ToArray();
							array = after.Concat(before).ToArray();
						}
						yStruct["Name", index] = new MLChar("Name", signal.FullPath);
						yStruct["Type", index] = new MLInt32("Type", new int[] { (int)StructElemType.siDoubleArray }, 1);
						yStruct["Data", index] = new MLDouble("Data", array, 1);
						yStruct["Unit", index] = new MLChar("Unit", signal.Unit);
						yStruct["Raster", index] = new MLChar("Raster", signal.Raster);
						yStruct["Device", index] = new MLChar("Device", signal.Device);
						// XIndex is one-based: the axis at position 0 is written as 1.
						// ExtractYAxisInformation subtracts one again.
						yStruct["XIndex", index] = new MLInt32("XIndex", new int[] { GetXAxisIndexOfTimeSignal(signal.TimeAxisSignal) }, 1);
						yStruct["DownSampling", index] = new MLInt32("DownSampling", new int[] { signal.Downsampling }, 1);
						yStruct["Description", index] = new MLChar("Description", signal.Description);
						yStruct["DisplayIdentifier", index] = new MLChar("DisplayIdentifier", signal.DiplayIdentifier);
						// Path repeats FullPath. On reading, this field, not Name, builds the
						// signal's full path.
						yStruct["Path", index] = new MLChar("Path", signal.FullPath);
						yStruct["Flags", index] = new MLInt32("Flags", new int[] { signal.Flags }, 1);
						yStruct["Min", index] = new MLDouble("Min", new double[] { signal.MinHard }, 1);
						yStruct["Max", index] = new MLDouble("Max", new double[] { signal.MaxHard }, 1);
						yStruct["MinWeak", index] = new MLDouble("MinWeak", new double[] { signal.MinWeak }, 1);
						yStruct["MaxWeak", index] = new MLDouble("MaxWeak", new double[] { signal.MaxWeak }, 1);
					}
				}
			}
			return yStruct;
		}

		/// <summary>
		/// The General sub-structure is always written. It records the current OS user, the start
		/// time as "dd-MM-yyyy HH:mm:ss" and the origin string.
		/// </summary>
		MLStructure CreateDescriptionStruct(DateTime startTime, DateTime stopTime,
			IMDLDProjectManagerAdapter projectManagerAdapter, IMDLDParametrizationAdapter parametrizationAdapter)
		{
			//Create description general struct and add it to the main struct
			MLStructure descriptionStruct = new MLStructure("Description", new int[] { 1, 1 });
			MLStructure generalStruct = new MLStructure("General", new int[] { 1, 1 });
			string userName = Environment.UserName;
			generalStruct["User"] = new MLChar("User", userName);
			string dateTime = startTime.ToString("dd-MM-yyyy HH:mm:ss");
			generalStruct["DateTime"] = new MLChar("DateTime", dateTime);
			generalStruct["Origin"] = new MLChar("Origin", "ModelDesk");
			descriptionStruct["General"] = generalStruct;

			//Create description modeldesk struct and add it to the main struct
			MLStructure modelDeskStruct = new MLStructure("ModelDesk", new int[] { 1, 1 });
			// The ModelDesk sub-structure is added only when both adapters are present. Without
			// them, the file's Description has General alone.
			if (projectManagerAdapter is not null && parametrizationAdapter is not null)
			{
				modelDeskStruct["Version"] = new MLChar("Version", projectManagerAdapter.GetProductVersion());
				modelDeskStruct["SimulationModel"] = new MLChar("SimulationModel", parametrizationAdapter.ModelName);
				// Only the file name of each active content path is stored, for example
				// "C:\x\Road1.rd" becomes "Road1.rd".
				modelDeskStruct["Road"] = new MLChar("Road", Path.GetFileName(projectManagerAdapter.GetActiveContent(ExperimentContentType.Road)));
				modelDeskStruct["Maneuver"] = new MLChar("Maneuver", Path.GetFileName(projectManagerAdapter.GetActiveContent(ExperimentContentType.Maneuver)));
				modelDeskStruct["TrafficScenario"] = new MLChar("TrafficScenario", Path.GetFileName(projectManagerAdapter.GetActiveContent(ExperimentContentType.Scenario)));
				modelDeskStruct["ParameterSet"] = new MLChar("ParameterSet", Path.GetFileName(projectManagerAdapter.GetActiveContent(ExperimentContentType.ParamSet)));
				descriptionStruct["ModelDesk"] = modelDeskStruct;
			}
			return descriptionStruct;
		}

		/// <summary>
		/// Same as the three-argument overload but discards any UserData found.
		/// </summary>
		public IMeasurement Deserialize(string fullPath, IMeasurement measurement)
		{
			return this.Deserialize(fullPath, measurement, out _);
		}

		public IMeasurement Deserialize(string fullPath, IMeasurement measurement, out MLStructure userData)
		{
			userData = null;

			// With a null measurement nothing is read and null is returned. userData is set to
			// null before any other step, so it is never left unassigned.
			if (measurement is not null)
			{
				axisIndexes = new Dictionary<ISignal, int>();
				axisSortIndexes = new Dictionary<int, int>();
				List<MLArray> mlArrayList = new MatFileReader(fullPath).Data;
				// Returns the main structure's fields only when the layout matches, otherwise
				// null, and then the measurement is returned unchanged.
				List<MLArray> mlAllFields = CheckConsistency(ref mlArrayList);
				if (mlAllFields is not null)
				{
					int sortIndex = 0;
					// Fields are taken by position, which CheckConsistency has already tied to
					// Info, X, Y, Description and UserData. Info at position 0 is not read.
					MLStructure timeAxesArray = (MLStructure)mlAllFields[1];
					// Time axes must be extracted first: this fills axisIndexes and
					// axisSortIndexes, which ExtractYAxisInformation uses to link and rotate each
					// signal.
					ExtractXAxisInformation(timeAxesArray, measurement, ref sortIndex);
					MLStructure valueAxisArray = (MLStructure)mlAllFields[2];
					ExtractYAxisInformation(valueAxisArray, measurement, sortIndex);
					MLStructure descriptionArray = (MLStructure)mlAllFields[3];
					ExtractDescriptionInformation(descriptionArray, measurement);
					if (mlAllFields.Count == 5)
					{
						// A fifth field is handed back only when it is named UserData, otherwise
						// userData is reset to null.
						userData = (MLStructure)mlAllFields[4];
						if (!userData.Name.Equals("UserData"))
						{
							userData = null;
						}
					}
				}
			}
			return measurement;
		}

		/// <summary>
		/// Answers whether a file has the expected layout. Any exception while reading or casting
		/// yields false rather than propagating.
		/// </summary>
		public bool CheckConsistency(string filePath)
		{
			bool consistent = false;
			try
			{
				if (filePath is not null)
				{
					MatFileReader matFileReader = new MatFileReader(filePath);
					if (matFileReader is not null)
					{
						List<MLArray> mlArrayList = matFileReader.Data;
						if (mlArrayList is not null)
						{
							List<MLArray> mlAllFields = CheckConsistency(ref mlArrayList);
							if (mlAllFields is not null)
							{
								consistent = true;
							}
						}
					}
				}
			}
			catch (Exception)
			{ }
			return consistent;
		}

		List<MLArray> CheckConsistency(ref List<MLArray> ml_ArrayList)
		{
			List<MLArray> mlAllFields = null;
			// Exactly one top-level variable must be present. A file with extra variables is
			// rejected.
			if (ml_ArrayList is not null && ml_ArrayList.Count == 1)
			{
				// The explicit cast throws if that variable is not a structure. Deserialize lets
				// this propagate, while the public CheckConsistency catches it.
				MLStructure mlMainStructure = (MLStructure)ml_ArrayList[0];
				if (mlMainStructure is not null && mlMainStructure.AllFields is not null)
				{
					if(mlMainStructure.AllFields.Count == 4)
					{
						// Checks field names first, then the structure's key list as a second
						// source of the same names. Either match accepts the layout.
						if (mlMainStructure.AllFields[0].Name.CompareTo("Info") == 0
							&& mlMainStructure.AllFields[1].Name.CompareTo("X") == 0
							&& mlMainStructure.AllFields[2].Name.CompareTo("Y") == 0
							&& mlMainStructure.AllFields[3].Name.CompareTo("Description") == 0)
						{
							mlAllFields = mlMainStructure.AllFields;
						}
						else if (mlMainStructure._keys[0].CompareTo("Info") == 0
							&& mlMainStructure._keys[1].CompareTo("X") == 0
							&& mlMainStructure._keys[2].CompareTo("Y") == 0
							&& mlMainStructure._keys[3].CompareTo("Description") == 0)
						{
							mlAllFields = mlMainStructure.AllFields;
						}
					}
					else if (mlMainStructure.AllFields.Count == 5)
					{
						if (mlMainStructure.AllFields[0].Name.CompareTo("Info") == 0
							&& mlMainStructure.AllFields[1].Name.CompareTo("X") == 0
							&& mlMainStructure.AllFields[2].Name.CompareTo("Y") == 0
							&& mlMainStructure.AllFields[3].Name.CompareTo("Description") == 0
							&& mlMainStructure.AllFields[4].Name.CompareTo("UserData") == 0)
						{
							mlAllFields = mlMainStructure.AllFields;
						}
						else if (mlMainStructure._keys[0].CompareTo("Info") == 0
							&& mlMainStructure._keys[1].CompareTo("X") == 0
							&& mlMainStructure._keys[2].CompareTo("Y") == 0
							&& mlMainStructure._keys[3].CompareTo("Description") == 0
							&& mlMainStructure._keys[4].CompareTo("UserData") == 0)
						{
							mlAllFields = mlMainStructure.AllFields;
						}
					}
				}
			}
			return mlAllFields;
		}

		void ExtractXAxisInformation(MLStructure timeAxesArray, IMeasurement measurement, ref int sortIndex)
		{
			// Needs a two-dimensional structure array. N gives the number of columns, one per time
			// axis.
			if (timeAxesArray is not null && measurement is not null && timeAxesArray.Dimensions is not null && timeAxesArray.Dimensions.Length == 2)
			{
				int count = timeAxesArray.N;

				for (int index = 0; index < count; index++)
				{
					try
					{
                        // Fields are read by key position (0 Name, 1 Type, 2 Data, 3 Unit, 4
                        // Raster), the order CreateXStruct writes them in, without checking their
                        // names.
                        char[] name = ((MLChar)timeAxesArray[timeAxesArray._keys[0], index]).ExportChar();
                        string signalName = new string(name);

						int elementType = ((MLInt32)timeAxesArray[timeAxesArray._keys[1], index]).GetArray()[0][0];

						double[] doubleArray = ((MLDouble)timeAxesArray[timeAxesArray._keys[2], index]).GetArray()[0];

						char[] unit = ((MLChar)timeAxesArray[timeAxesArray._keys[3], index]).ExportChar();
						string unitString = new string(unit);

						char[] raster = ((MLChar)timeAxesArray[timeAxesArray._keys[4], index]).ExportChar();
						string rasterString = new string(raster);

						ISignal timeSignal = new Signal(signalName, measurement.MeasurementID)
						{
							Raster = rasterString,
							Unit = unitString,
							// Every collector's time axis is named TIMEBUFFER and the measurement keys
							// its time stores by full path, so the position keeps the axes apart.
							FullPath = measurement.Name + "." + signalName + (index > 0 ? "." + index : string.Empty),
							ContainsRecordedData = true,
							NumberOfValues = doubleArray.Length
						};
						// Same offset scan as on writing. Axes written by this class are already
						// ascending, so they give 0 here and their signals are not rotated again.
						sortIndex = 0;
						for (int j = 0; j < doubleArray.Length; j++)
						{
							if (doubleArray[j] < doubleArray[sortIndex])
							{
								sortIndex = j;
							}
						}
						axisSortIndexes[index] = sortIndex;
						Array.Sort(doubleArray);
						// The axis is sorted before being stored, so the measurement's time store
						// always holds ascending values.
						measurement.AppendDataToTimeValueStore(timeSignal, doubleArray);
						// Links the new signal to its column so that a signal's XIndex can be
						// resolved to this axis.
						axisIndexes.Add(timeSignal, index);
					}
					catch (NullReferenceException)
					{ }
				}
			}
		}

		void ExtractYAxisInformation(MLStructure valueAxisArray, IMeasurement measurement, int sortIndex)
		{
			if (valueAxisArray is not null && measurement is not null && valueAxisArray.Dimensions is not null && valueAxisArray.Dimensions.Length == 2)
			{
				int count = valueAxisArray.N;
				// Signals are gathered into a new collection that replaces the measurement's
				// collection after the loop, even when some entries were skipped.
				SignalCollection signalCollection = new SignalCollection(measurement.Name);

				for (int index = 0; index < count; index++)
				{
					try
					{
						// Key positions 0 to 15 follow the order CreateYStruct writes: Name, Type,
						// Data, Unit, Raster, Device, XIndex, DownSampling, Description,
						// DisplayIdentifier, Path, Flags, Min, Max, MinWeak, MaxWeak.
						char[] name = ((MLChar)valueAxisArray[valueAxisArray._keys[0], index]).ExportChar();
						string signalName = new string(name);

						int elementType = ((MLInt32)valueAxisArray[valueAxisArray._keys[1], index]).GetArray()[0][0];

						var doubleArraySource = new List<double>();
						// Double and Int32 data are both turned into doubles. Any other type tag
						// leaves the signal with no values.
						switch (elementType)
						{
							case (int)StructElemType.siDoubleArray:
								double[][] doubleArray = ((MLDouble)valueAxisArray[valueAxisArray._keys[2], index]).GetArray();
								foreach (var item in doubleArray[0])
								{
									doubleArraySource.Add(item);
								}
								break;

							case (int)StructElemType.siInt32Array:
								int[][] intArray = ((MLInt32)valueAxisArray[valueAxisArray._keys[2], index]).GetArray();
								foreach (var item in intArray[0])
								{
									doubleArraySource.Add(item);
								}
								break;
						}
						var signalValues = doubleArraySource.ToArray();

						char[] unit = ((MLChar)valueAxisArray[valueAxisArray._keys[3], index]).ExportChar();
						string unitString = new string(unit);

						char[] raster = ((MLChar)valueAxisArray[valueAxisArray._keys[4], index]).ExportChar();
						string rasterString = new string(raster);

						char[] deviceName = ((MLChar)valueAxisArray[valueAxisArray._keys[5], index]).ExportChar();
						string deviceNameString = new string(deviceName);

						int elementIndex = ((MLInt32)valueAxisArray[valueAxisArray._keys[6], index]).GetArray()[0][0];

						int downSampling = ((MLInt32)valueAxisArray[valueAxisArray._keys[7], index]).GetArray()[0][0];

						char[] description = ((MLChar)valueAxisArray[valueAxisArray._keys[8], index]).ExportChar();
						string descriptionString = new string(description);

						char[] displayIdentifier = ((MLChar)valueAxisArray[valueAxisArray._keys[9], index]).ExportChar();
						string displayIdentifierString = new string(displayIdentifier);

						char[] path = ((MLChar)valueAxisArray[valueAxisArray._keys[10], index]).ExportChar();
						string pathString = new string(path);

						int flags = ((MLInt32)valueAxisArray[valueAxisArray._keys[11], index]).GetArray()[0][0];

						double min = ((MLDouble)valueAxisArray[valueAxisArray._keys[12], index]).GetArray()[0][0];

						double max = ((MLDouble)valueAxisArray[valueAxisArray._keys[13], index]).GetArray()[0][0];

						double minWeak = ((MLDouble)valueAxisArray[valueAxisArray._keys[14], index]).GetArray()[0][0];

						double maxWeak = ((MLDouble)valueAxisArray[valueAxisArray._keys[15], index]).GetArray()[0][0];

						ISignal valueSignal = new Signal(signalName, measurement.MeasurementID);
						// Keeps the signal's column position in the file.
						valueSignal.InitialArrayPosition = index;
						valueSignal.Raster = rasterString;
						valueSignal.Unit = unitString;
						valueSignal.FullPath = measurement.Name + "." + pathString;
						valueSignal.MinHard = min;
						valueSignal.MaxHard = max;
						valueSignal.MinWeak = minWeak;
						valueSignal.MaxWeak = maxWeak;
						valueSignal.Description = descriptionString;
						valueSignal.Flags = flags;
						valueSignal.ContainsRecordedData = true;
						valueSignal.NumberOfValues = signalValues.Length;

						// Turns the one-based XIndex into the zero-based axis position used by
						// both dictionaries. For example, XIndex 1 becomes 0.
						elementIndex--;
						axisSortIndexes.TryGetValue(elementIndex, out sortIndex);
						// The time axis is linked only when that position was read successfully
						// and the measurement exposes enough X axis signals, otherwise the signal
						// keeps no time axis.
						if (axisIndexes.ContainsValue(elementIndex) && measurement.XAxisSignals is not null && measurement.XAxisSignals.Count > elementIndex)
						{
							valueSignal.TimeAxisSignal = measurement.XAxisSignals[elementIndex];
						}
						signalCollection.Add(valueSignal);
						// Same left rotation as on writing, by the offset of the signal's axis, or
						// by 0 when the axis is unknown.
						if (sortIndex > 0)
						{
							double[] before = signalValues.Take(sortIndex).ToArray();
							double[] after = signalValues.Skip(sortIndex).Take(signalValues.Length - sortIndex).ToArray();
							signalValues = after.Concat(before).ToArray();
						}
						measurement.AppendDataToValueStore(valueSignal, signalValues);
					}
					catch (NullReferenceException)
					{ }
				}
				measurement.SignalCollection = signalCollection;
			}
		}

		void ExtractDescriptionInformation(MLStructure descriptionArray, IMeasurement measurement)
		{
			if (descriptionArray is not null && measurement is not null)
			{
				// Only the ModelDesk sub-structure is read into the measurement's conditions.
				// General and any other fields are skipped.
				foreach (MLArray ml_Element in descriptionArray.AllFields)
				{
					if (ml_Element.Name.CompareTo("ModelDesk") == 0)
					{
						foreach (MLArray ml_SubElement in ((MLStructure)ml_Element).AllFields)
						{
							MLChar strValue = ml_SubElement as MLChar;
							// Sub-fields with other names are ignored.
							switch (ml_SubElement.Name)
							{
								case "Version":
									measurement.MeasurementCondition.ProductVersion = new string(strValue.ExportChar());
									break;

								case "SimulationModel":
									measurement.MeasurementCondition.SimulationModel = new string(strValue.ExportChar());
									break;

								case "Road":
									measurement.MeasurementCondition.Road = new string(strValue.ExportChar());
									break;

								case "Maneuver":
									measurement.MeasurementCondition.Maneuver = new string(strValue.ExportChar());
									break;

								case "TrafficScenario":
									measurement.MeasurementCondition.TrafficScenario = new string(strValue.ExportChar());
									break;

								case "ParameterSet":
									measurement.MeasurementCondition.ParameterSet = new string(strValue.ExportChar());
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies a value store into a new double array. When the store has no value or does not
		/// implement IValueStoreFast, the result is a single 0.0.
		/// </summary>
		double[] GetDoubleArray(ValueStoreClass valueStore)
		{
			double[] valueArray;

			IValueStoreFast ivsf = valueStore as IValueStoreFast;
			if (valueStore.Value is not null && ivsf is not null)
			{
				// Reads at most the store's maximum count, for example 1000 of 1200 measured
				// items.
				int numberOfMeasuredItems = Math.Min(valueStore.NumberOfMeasuredItems, valueStore.MaximumNumberOfMeasuredItems);
				valueArray = new double[numberOfMeasuredItems];
				ivsf.Fill8ByteArray(numberOfMeasuredItems, valueArray, (int)DataObjectTypes.Double, 0);
			}
			else
			{
				valueArray = new double[1];
			}
			return valueArray;
		}

		/// <summary>
		/// Seconds between the given time and the Unix epoch converted to local time, so the result
		/// depends on the machine's time zone.
		/// </summary>
		double ConvertDateTimeToTimestamp(DateTime value)
		{
			TimeSpan span = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
			return span.TotalSeconds;
		}

		/// <summary>
		/// Returns the one-based position of a time axis. A null or unknown axis gives 1, the same
		/// as the axis at position 0.
		/// </summary>
		int GetXAxisIndexOfTimeSignal(ISignal timeAxisSignal)
		{
			int indexSignal = 0;
			if (axisIndexes is not null && timeAxisSignal is not null && axisIndexes.ContainsKey(timeAxisSignal))
			{
				axisIndexes.TryGetValue(timeAxisSignal, out indexSignal);
			}
			return indexSignal + 1;
		}

		#endregion
	}
}
