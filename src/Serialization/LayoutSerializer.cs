/*
 * Reads a layout file and returns the signals that its instruments are connected to. Deserialize
 * creates the layout info for the file and appends each signal from LoadConnections that is not
 * already listed. LoadConnections first opens the simulation measurements through
 * OpenMeasurements. It then splits the file into a list of streams according to the format version
 * stored at its start, and reads variable records from the second stream, resolving each one to a
 * signal through the measurement manager. Finally it passes the state it recorded to
 * CloseMeasurements. Read and parse errors are submitted to the message manager, and the signals
 * gathered so far are still returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.Common.VariableAccessLib;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ModelDesk.PlotManager.ProjectSupport;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.Visualization.Layouter;

namespace torneTec.ModelDesk.PlotManager.Serialization
{
    /// <summary>
    /// Holds only static members and keeps no state between calls, so each Deserialize call opens
    /// and closes measurements on its own.
    /// </summary>
    public class LayoutSerializer
    {
        /// <summary>
        /// Chunk size in bytes (4 × 1024 × 1024) for copying version-5 stream payloads. For
        /// example, a 10,000,000-byte payload is copied as two 4,194,304-byte chunks and a final
        /// 1,611,392-byte chunk.
        /// </summary>
        const int MAXBUFFER = 4194304;
        public static IDSLayoutInfo Deserialize(string file, IMeasurementManager measurementManager, IMessageWrapperExt messageManager)
        {
            LayoutInfoImpl layoutInfo = new LayoutInfoImpl(file);
            List<IDSSignal> connectionData = LoadConnections(file, measurementManager, messageManager);
            //Connections from the layout file
            foreach (IDSSignal signal in connectionData)
            {
                // A signal counts as already present only when both its full path and its
                // signal-collector path match, so the same path under a different collector is
                // added again.
                if (!layoutInfo.Signals.Any(p => p.FullPath.Equals(signal.FullPath) && p.SignalCollectorRTPath.Equals(signal.SignalCollectorRTPath)))
                {
                    layoutInfo.Signals.Add(signal);
                }
            }
            return layoutInfo;
        }

        /// <summary>
        /// Measurements must be open before reading, because resolving each variable needs
        /// GetSignal and GetMeasurementByID to find them. They are closed after reading, even when
        /// the file name is empty.
        /// </summary>
        private static List<IDSSignal> LoadConnections(string fileName, IMeasurementManager measurementManager, torneTec.ModelDesk.PlotManagerInterfaces.IMessageWrapperExt messageManager)
        {
            List<IDSSignal> connectionData = new List<IDSSignal>();
            IList<IMeasurement> toBeClosedMeasurements = new List<IMeasurement>();
            // The returned flag records whether simulation measurements already existed, and the
            // list collects only the measurements opened here, so that CloseMeasurements can undo
            // exactly what this call changed.
            bool closeOnlyMeasurements = OpenMeasurements(measurementManager, toBeClosedMeasurements);
            if (!string.IsNullOrEmpty(fileName))
            {
                // After the version switch, index 1 of this list holds the serialized instrument
                // dictionary; the reading step below uses no other index.
                List<Stream> streams = new List<Stream>();
                try
                {
                    FileStream reader = File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    if (reader != null)
                    {
                        int fileVersion = -1;
                        try
                        {
                            //Determine format
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Binder = new LayoutFileBinder();
                            // Every format starts with a formatter-serialized int giving the
                            // version. The binder limits which types this and the version 2 to 4
                            // list may create.
                            fileVersion = (int)bf.Deserialize(reader);
                            switch (fileVersion)
                            {
                                // Version 5 stores a 4-byte stream count, then for each stream an
                                // 8-byte length followed by that many raw bytes. Both numbers are
                                // decoded with BitConverter in the machine's byte order.
                                case 5:
                                    // The rest of a version-5 file is read as raw bytes, not
                                    // through the formatter.
                                    bf = null;
                                    byte[] collectionLength = new byte[4];
                                    reader.Read(collectionLength, 0, 4);
                                    int numberArrays = BitConverter.ToInt32(collectionLength, 0);
                                    for (int i = 0; i < numberArrays; i++)
                                    {
                                        MemoryStream stream = new MemoryStream();
                                        byte[] streamLength = new byte[8];
                                        reader.Read(streamLength, 0, 8);
                                        long length = BitConverter.ToInt64(streamLength, 0);
                                        // A zero-length entry still adds an empty stream, so the
                                        // instrument data keeps its place at index 1.
                                        if (length == 0)
                                        {
                                            streams.Add(stream);
                                            continue;
                                        }
                                        while (length > MAXBUFFER)
                                        {
                                            byte[] _buff = new byte[MAXBUFFER];
                                            reader.Read(_buff, 0, MAXBUFFER);
                                            stream.Write(_buff, 0, MAXBUFFER);
                                            length -= MAXBUFFER;
                                        }
                                        if (length > 0)
                                        {
                                            // Here the remainder is at most MAXBUFFER, so the int
                                            // casts cannot overflow.
                                            byte[] _buff = new byte[length];
                                            reader.Read(_buff, 0, (int)length);
                                            stream.Write(_buff, 0, (int)length);
                                        }
                                        streams.Add(stream);
                                    }
                                    break;
                                // In versions 2 to 4, the second formatter object in the file is
                                // the stream list itself.
                                case 2:
                                case 3:
                                case 4:
                                    streams = (List<Stream>)bf.Deserialize(reader);
                                    break;
                                // Version 1 treats the whole file, including the version int, as
                                // one document stream. Since the list then has only one entry, the
                                // connection-reading step below is skipped and no signals come
                                // from a version-1 file.
                                case 1:
                                    streams = new List<Stream>();
                                    MemoryStream documentStream = new MemoryStream();
                                    reader.Position = 0;
                                    reader.CopyTo(documentStream);
                                    documentStream.Position = 0;
                                    streams.Add(documentStream);
                                    break;
                                // An unknown version leaves the list empty, which also yields no
                                // signals.
                                default:
                                    break;
                            }
                        }
                        catch (SerializationException sEx)
                        {
                            // This also covers a type rejected by LayoutFileBinder. The list keeps
                            // whatever was added before the failure, and reading continues with
                            // it.
                            messageManager.Submit(new IDS_CONSISTENCY_ERROR(fileName));
                        }
                        finally
                        {
                            // Runs on every path, so the file handle is released even after a
                            // parse error.
                            reader.Close();
                            reader.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures outside the parse, such as File.Open failing on a missing
                    // or locked file. TargetSite may be null, hence the null-conditional.
                    messageManager.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message));
                }
                // Read connections from the stream
                if (streams.Count > 1)
                {
                    Stream stream = streams[1];
                    if (stream != null)
                    {
                        try
                        {
                            // The dictionary is read from a MultiAccessStream, so a plain stream
                            // is wrapped first.
                            stream = stream as MultiAccessStream ?? new MultiAccessStream(stream);
                            // A version-5 MemoryStream was just written and sits at its end, so
                            // the position must be reset before deserializing.
                            stream.Position = 0;
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Binder = new InstrumentDeserializationBinder();
                            // Maps a string key to one stream per instrument. The keys are not
                            // used here; only each stream is read.
                            Dictionary<string, MultiAccessStream> instruments = (Dictionary<string, MultiAccessStream>)bf.Deserialize(stream);
                            foreach (KeyValuePair<string, MultiAccessStream> pair in instruments)
                            {
                                // Each instrument is read inside its own try, so an error in one
                                // instrument still lets the remaining instruments be read.
                                try
                                {
                                    MultiAccessStream sInstrument = pair.Value;
                                    int iLength = (int)sInstrument.Length;
                                    sInstrument.Position = 0;
                                    if (iLength > 0)
                                    {
                                        // Each instrument stream starts with a 4-byte count. The
                                        // count only gates the loop; the loop itself runs until
                                        // the stream position reaches its length.
                                        byte[] _buffer = new byte[4];
                                        sInstrument.Read(_buffer, 0, 4);
                                        int _number = BitConverter.ToInt32(_buffer, 0);
                                        if (_number > 0)
                                        {
                                            try
                                            {
                                                do
                                                {
                                                    DsCVariableInfo variableInfo = LoadFromStream(sInstrument);
                                                    if (variableInfo != null)
                                                    {
                                                        // The variable info is repaired against the open
                                                        // measurements before the signal lookup. When
                                                        // GetSignal returns null, the record is skipped
                                                        // without a message.
                                                        IVaVariableInfo repairedVarInfo = measurementManager.RepairVariableInfo(variableInfo);
                                                        ISignal signal = measurementManager.GetSignal(repairedVarInfo);
                                                        if (signal != null)
                                                        {
                                                            IMeasurement measurement = measurementManager.GetMeasurementByID(signal.MeasurementID);
                                                            if (measurement != null)
                                                            {
                                                                IDSSignal connection = new SignalImpl(signal, measurement.BaseTracePath, measurement.Name);
                                                                // Uses the same full-path and collector-path
                                                                // duplicate rule as Deserialize, so a variable
                                                                // referenced by several instruments is added once.
                                                                if (!connectionData.Any(p => p.FullPath.Equals(connection.FullPath) && p.SignalCollectorRTPath.Equals(connection.SignalCollectorRTPath)))
                                                                {
                                                                    connectionData.Add(connection);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A signal whose measurement can't be found ends the
                                                                // rest of this instrument's records, not only this
                                                                // one.
                                                                messageManager.Submit(new IDS_LAYOUT_SIGNAL_NOT_FOUND(repairedVarInfo.VariableName));
                                                                break;
                                                            }
                                                        }
                                                        // Each record is followed by 4 bytes that are
                                                        // skipped unread. For example, with two records the
                                                        // loop reads record one, skips 4 bytes, reads record
                                                        // two, skips 4 bytes, and then stops at the stream's
                                                        // end.
                                                        sInstrument.Position += 4;
                                                    }
                                                    else
                                                    {
                                                        messageManager.Submit(new IDS_UNABLE_TO_READ_LAYOUT_VARIABLES());
                                                        break;
                                                    }
                                                }
                                                while (sInstrument.Position < sInstrument.Length);
                                            }
                                            catch (Exception ex)
                                            {
                                                messageManager.Submit(new IDS_UNABLE_TO_READ_LAYOUT_VARIABLES());
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            messageManager.Submit(new IDS_UNABLE_TO_READ_LAYOUT_VARIABLES());
                        }
                    }
                }
            }
            CloseMeasurements(measurementManager, closeOnlyMeasurements, toBeClosedMeasurements);
            return connectionData;
        }

        /// <summary>
        /// Creates a fresh variable info and lets its Load method read from the stream. The
        /// do-while in LoadConnections depends on this moving the stream position forward.
        /// </summary>
        private static DsCVariableInfo LoadFromStream(MultiAccessStream stream)
        {
            DsCVariableInfo variableInfo = new DsCVariableInfo();
            variableInfo.Load(stream);
            return variableInfo;
        }

        /// <summary>
        /// Returns true when simulation measurements already exist. In that case only the ones that
        /// were closed get opened and recorded. Otherwise it initializes the simulation
        /// measurements, opens all of them and returns false. A null manager opens nothing and
        /// returns false.
        /// </summary>
        private static bool OpenMeasurements(IMeasurementManager measurementManager, IList<IMeasurement> toBeClosedMeasurements)
        {
            bool closeOnlyMeasurements = false;
            if (measurementManager != null)
            {
                if (measurementManager.SimulationMeasurements.Count > 0)
                {
                    closeOnlyMeasurements = true;
                    foreach (IMeasurement measurement in measurementManager.SimulationMeasurements)
                    {
                        if (!measurement.IsOpen)
                        {
                            // Open measurement
                            measurement.Open();
                            toBeClosedMeasurements.Add(measurement);
                        }
                    }
                }
                else
                {
                    measurementManager.InitializeSimulationMeasurements();
                    foreach (IMeasurement measurement in measurementManager.SimulationMeasurements)
                    {
                        measurement.Open();
                    }
                }
            }
            return closeOnlyMeasurements;
        }

        /// <summary>
        /// With the flag set, it force-closes only the measurements that OpenMeasurements opened.
        /// Without it, it force-closes every measurement document and removes the simulation
        /// measurement references, undoing the initialization done in OpenMeasurements.
        /// </summary>
        private static void CloseMeasurements(IMeasurementManager measurementManager, bool closeOnlyMeasurements, IList<IMeasurement> measurementsToBeClosed)
        {
            if (closeOnlyMeasurements)
            {
                foreach (IMeasurement measurement in measurementsToBeClosed)
                {
                    measurement.Close(CloseOptions.Force);
                }
            }
            else if (measurementManager != null)
            {
                foreach (IMeasurement measurement in measurementManager.MeasurementDocuments)
                {
                    measurementManager.CloseMeasurement(measurement, CloseOptions.Force, false);
                }
                measurementManager.RemoveAllSimulationMeasurementReferences();
            }
        }

        /// <summary>
        /// Admits only the types that a layout file holds in front of its instrument data (its format version and, in
        /// versions 2 to 4, its list of streams), so that the file can't make the formatter create any other type.
        /// </summary>
        private class LayoutFileBinder : SerializationBinder
        {
            /// <summary>
            /// Matching uses only the type's full name; the assembly name passed to BindToType is
            /// ignored.
            /// </summary>
            private static readonly Type[] expectedTypes = { typeof(int), typeof(List<Stream>), typeof(Stream), typeof(MemoryStream), typeof(MultiAccessStream) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = expectedTypes.FirstOrDefault(t => t.FullName == typeName);
                if (type == null)
                {
                    // The thrown SerializationException is caught in LoadConnections and reported
                    // as a consistency error for the file.
                    throw new SerializationException(typeName);
                }
                return type;
            }
        }
    }
}
