namespace torneTec.ModelDesk.PlotManager.Model;

using torneTec.Common.MessageHandler;
using Measurements;
using Messages;
using PlotManagerInterfaces;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.XPath;

/// <summary>
/// Represents a model structure.
/// </summary>
public class ModelStructure : IModelStructure
{
    #region Member variables

    /// <summary>
    /// Used to navigate through xml structure.
    /// </summary>
    private XPathNavigator m_navigator;

    /// <summary>
    /// States if this structure has been opened or not.
    /// </summary>
    private bool m_isLoaded;

    private string m_structureFilePath = "";

    private IMessageWrapperExt m_messageWrapper;

    private ModelTopologyType m_modelTopologyType;

    private ISerializationHelper m_serializationHelper;
    #endregion

    #region Construction and Destruction
    /// <summary>
    /// Creates a model structure for the given structure file.
    /// </summary>
    public ModelStructure(string structureFilePath, ModelTopologyType modelTopologyType, IMessageWrapperExt messageWrapper, ISerializationHelper serializationHelper)
    {
        m_structureFilePath = structureFilePath;
        m_modelTopologyType = modelTopologyType;
        m_messageWrapper = messageWrapper;
        m_serializationHelper = serializationHelper;
    }
    #endregion

    #region Interface implementations

    #region IModelStructure implementation

    #region IModelStructure Properties
    /// <summary>
    /// Gets the file name.
    /// </summary>
    public string FileName
    {
        get
        {
            if (!string.IsNullOrEmpty(m_structureFilePath))
                return System.IO.Path.GetFileName(m_structureFilePath);
            return string.Empty;
        }
    }
    #endregion

    #region IModelStructure methods
    /// <summary>
    /// Loads an xml structure file.
    /// </summary>
    /// <returns>True if structure could be loaded, false otherwise.</returns>
    public bool Open()
    {
                // If the file is missing, the structure reports false, even if it once opened.
                m_isLoaded = false;
                if (System.IO.File.Exists(m_structureFilePath))
        {
            // Opening builds a navigator only to confirm the file parses; GetSignalBusContent
            // reads the file again, so later changes on disk are picked up there.
            XPathDocument doc = new XPathDocument(m_structureFilePath);
            m_navigator = doc.CreateNavigator();
            if (m_navigator != null)
                m_isLoaded = (m_navigator != null);
        }

        return m_isLoaded;
    }

    /// <summary>
    /// Returns all existing measurements of this structure.
    /// </summary>
    /// <returns>Returns a collection of measurements.</returns>
    public IList<IMeasurement> GetSimulationMeasurements()
    {
        var measurements = new List<IMeasurement>();

        if (m_isLoaded)
        {
            // Extract 'SignalBus' xml node.
            var signalBusNode = GetSignalBusContent();
            if (signalBusNode != null)
            {
                // Each element child of PlotSignals becomes one measurement; an empty list still
                // returns an empty collection after the warning.
                var collectorNodeIterator = signalBusNode.SelectChildren(XPathNodeType.Element);
                if (collectorNodeIterator.Count == 0)
                {
                    // For at least snapshot recordings, there will always exist collection containers.
                    m_messageWrapper.Submit(new IDS_MODEL_NOT_PREPARED(), DialogResultCode.OK);
                }

                // There must be at least one DataCollector defined.
                foreach (XPathNavigator collectorNode in collectorNodeIterator)
                {
                    // Create measurement here to fill the measurement object with data from the xml structure file.
                    var measurement = new Measurement(Properties.Resources.IDS_MEASUREMENT_SIMULATION_MODEL, MeasurementType.Simulation, m_serializationHelper, m_messageWrapper);

                    // Names are read before the duplicate check, so a collector without a Name
                    // element keeps the measurement's default name and is compared by that.
                    ReadCollectorContent(measurement, collectorNode);

                    // Avoid identical measurement names, which cannot be handled when writing a MAT-file (in cs_mat_io).
                    int sameNameCount = measurements.Count(m => m.Name == measurement.Name);

                    // Example: three collectors named "M" end up as "M (1)", "M (2)", "M (3)"; the
                    // first gets its suffix only when the second arrives. Only
                    // NameWithInstanceNumber changes, Name stays equal so later counts still
                    // match.
                    if (sameNameCount > 0)
                    {
                        // Add a number to the measurement name to avoid identical measurement names.

                        if (sameNameCount == 1)
                        {
                            // Initial name conflict occurrence related to the SimulationModel name, and appending of the 'instance number' is the first occurrence.
                            // Thus, add a (1) to the first measurement with the same name already contained in measurement list.
                            measurements.First(m => m.Name == measurement.Name).NameWithInstanceNumber += $" ({sameNameCount})";
                        }

                        // sameNameCount counts earlier measurements with the same Name, so the new
                        // one is always number count + 1.
                        measurement.NameWithInstanceNumber += $" ({sameNameCount + 1})";
                    }

                    measurements.Add(measurement);
                }
            }
            else
            {
                m_messageWrapper.Submit(new IDS_MODEL_NOT_PREPARED(), DialogResultCode.OK);
            }
        }

        return measurements;
    }
    #endregion
    #endregion
    #endregion

    #region Member methods

    /// <summary>
    /// Fills the data structure of a Measurement.
    /// <see cref="Measurement"/>
    /// </summary>
    /// <param name="measurement">The measurement that should be filled.</param>
    /// <param name="collectorNode">The xml node representing a measurement.</param>
    private void ReadCollectorContent(IMeasurement measurement, System.Xml.XPath.XPathNavigator collectorNode)
    {
        // Every MoveToChild that succeeds is paired with MoveToParent, because the same navigator
        // is reused for the next sibling lookup; a missing pair would make later lookups search
        // inside the wrong element.
        if (collectorNode.MoveToChild("Name", ""))
        {
            string tmpName = collectorNode.Value;

            // Name is not optional.
            if (string.Empty != tmpName)
            {
                measurement.Name = tmpName;
                measurement.NameWithInstanceNumber = tmpName;
            }

            collectorNode.MoveToParent();
        }

        if (collectorNode.MoveToChild("RTPath", ""))
        {
            // Path is not optional.
            measurement.BaseTracePath = collectorNode.Value;

            collectorNode.MoveToParent();
        }

        if (collectorNode.MoveToChild("MPApplicationName", ""))
        {
            // Name is not optional.
            measurement.ApplicationName = collectorNode.Value;

            collectorNode.MoveToParent();

            // Only keep the application name, which allows measurement matching in LiveController, for the MPLAB topology.
            // For all other topologies, having a loaded/active application is mandatory in LiveController.
            if (ModelTopologyType.MPLAB != m_modelTopologyType)
            {
                // The application name is cleared after reading for every topology except MPLAB.
                measurement.ApplicationName = string.Empty;
            }
        }

        if (collectorNode.MoveToChild("ModelComponentName", ""))
        {
            // Name is not optional.
            measurement.ModelComponentName = collectorNode.Value;

            collectorNode.MoveToParent();
        }

        if (collectorNode.MoveToChild("ContentID", ""))
        {
            // ID is not optional.
            measurement.ContentID = collectorNode.Value;

            collectorNode.MoveToParent();
        }

        if (collectorNode.MoveToChild("SamplingPeriod", ""))
        {
            // SamplingIntervalNumerator is not optional.
            string samplingPeriodString = collectorNode.Value;
            // TryParse sets zero on failure, so an unparsable period is set back to the default
            // 0.001.
            double samplingPeriod = 0.001;
            // Fixed en-US culture makes "0.001" parse the same way regardless of the user's
            // locale.
            if (!double.TryParse(samplingPeriodString, System.Globalization.NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out samplingPeriod))
            {
                samplingPeriod = 0.001;
            }
            measurement.SamplingPeriod = samplingPeriod;

            collectorNode.MoveToParent();
        }

        // The navigator is left on Signals here, which is fine because this is the last element
        // read.
        if (collectorNode.MoveToChild("Signals", ""))
        {
            var sc = new SignalCollection();
            FillSignalCollectionRecursively(sc, null, collectorNode, measurement);
            measurement.SignalCollection = sc;
        }
    }

    /// <summary>
    /// Fills a signal collection recursively.
    /// </summary>
    /// <param name="collection">The collection to fill.</param>
    /// <param name="parent">The parent node if available or null.</param>
    /// <param name="navigator">The <see cref="XPathNavigator"/> for navigation inside xml file.</param>
    /// <param name="measurement">The measurement containing the signal collection.</param>
    private void FillSignalCollectionRecursively(ISignalCollection collection, SignalTreeNode parent, XPathNavigator navigator, IMeasurement measurement)
    {
        // The recursion walks nested Node elements depth-first; parents are added to the
        // collection before their children, so ParentID always refers to an entry already present.
        XPathNodeIterator it = navigator.SelectChildren(XPathNodeType.Element);
        while (it.MoveNext())
        {
            string name = it.Current.Name;
            switch (name)
            {
                case "Node":
                    var nodeName = it.Current.GetAttribute("Name", "");
                    var node = new SignalTreeNode
                    {
                        Name = nodeName
                    };

                    if (parent != null)
                    {
                        node.ParentID = parent.ID;
                        // Example: parent path "Model.Sub" and node "Gain" give "Model.Sub.Gain";
                        // top-level nodes carry only their own name.
                        node.FullPath = parent.FullPath + "." + nodeName;
                    }
                    else
                    {
                        node.FullPath = nodeName;
                    }

                    collection.Add(node);
                    FillSignalCollectionRecursively(collection, node, it.Current, measurement);
                    break;

                case "Signal":
                    var signalName = it.Current.GetAttribute("Name", "");
                    var signalFullPath = it.Current.GetAttribute("Path", "");
                    // A missing or non-numeric Idx throws FormatException and aborts reading the
                    // whole structure.
                    var index = int.Parse(it.Current.GetAttribute("Idx", ""));
                    var tracePath = new torneTec.ModelDesk.PlotManager.General.TracePath(measurement, index);
                    var signal = new Signal(signalName, measurement.MeasurementID);

                    signal.InitialArrayPosition = index;

                    if (parent != null)
                    {
                        signal.ParentID = parent.ID;
                    }

                    // Signals take their full path from the Path attribute, not from the parent
                    // chain as nodes do.
                    signal.FullPath = signalFullPath;
                    signal.TimeAxisSignal = measurement.GetSimulationTimeAxisSignal();
                    signal.TracePath = tracePath;
                    // SamplingPeriod must already be read, so the SamplingPeriod element is
                    // handled before Signals in ReadCollectorContent.
                    signal.SamplingPeriod = measurement.SamplingPeriod;

                    collection.Add(signal);
                    break;
            }
        }

    }

    /// <summary>
    /// Gets the XML node containing the plot signals of the actual model.
    /// </summary>
    /// <returns>The plot signals node, or null if not available.</returns>
    private XPathNavigator GetSignalBusContent()
    {
        // Returns null when not loaded, when the root is not ActualModel, or when PlotSignals is
        // missing; only the root and file-missing cases report a message.
        XPathNavigator dataProviderNode = null;

        if (m_isLoaded)
        {
            if (System.IO.File.Exists(m_structureFilePath))
            {
                XPathDocument doc = new XPathDocument(m_structureFilePath);
                dataProviderNode = doc.CreateNavigator();
                // The navigator is positioned on PlotSignals on success; callers enumerate its
                // children directly.
                if (dataProviderNode.MoveToChild("ActualModel", ""))
                {
                    if (!dataProviderNode.MoveToChild("PlotSignals", ""))
                    {
                        dataProviderNode = null; // SignalBus seems to be empty
                    }
                }
                else
                {
                    dataProviderNode = null;
                    m_messageWrapper.Submit(new IDS_MEASUREMENT_SIM_MODEL_STRUCT_UNEXPECTED_FILE_FORMAT(FileName), DialogResultCode.OK);
                }
            }
            else
            {
                m_messageWrapper.Submit(new IDS_FILE_NOT_FOUND(FileName), DialogResultCode.OK);
            }
        }

        return dataProviderNode;
    }

    #endregion
}
