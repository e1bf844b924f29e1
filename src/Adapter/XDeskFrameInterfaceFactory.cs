using System;
using System.Windows.Forms;
using torneTec.XDeskFrameLib2;
using torneTec.Visualization.Layouter;
using torneTec.Common.Serialization;
using torneTec.Common.ServiceProvider;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ModelDesk.RoadGenerator;
using torneTec.ManeuverEditorLib;
using torneTec.TrafficEditorLib;
using torneTec.MDLDProjectManagerInternalLib;
using torneTec.MDLDParameterizationInternalLib;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Finds services on the host desktop by scanning its components for the requested interface.
    /// Every getter returns null once the frame reference is cleared.
    /// </summary>
    public class XDeskFrameInterfaceFactory : IDisposable
    {
        #region Fields

        /// <summary>
        /// Interface to the instance of ModelDesk Desktop.
        /// </summary>
        private _Application m_xDeskFrame;

        #endregion Fields

        #region Construction / Destruction

        /// <summary>
        /// The frame may be null, in which case every getter returns null.
        /// </summary>
        public XDeskFrameInterfaceFactory(_Application xdeskFrame)
        {
            m_xDeskFrame = xdeskFrame;
        }

        /// <summary>
        /// Gets the desktop application from the service provider; if the result is not an
        /// _Application, the frame stays null.
        /// </summary>
        public XDeskFrameInterfaceFactory()
        {
            m_xDeskFrame = new ServiceProviderClass().GetService(
                typeof(IXFApplication).GUID) as _Application;
        }
        #endregion Construction / Destruction

        #region Methods

        /// <summary>
        /// Returns an <see cref="IDSProjectManager"/> interface if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSProjectManager GetProjectManagerInterface()
        {
            IDSProjectManager dsProjectManager = null;
            if (m_xDeskFrame != null)
            {
                // The loop stops at the first component that implements the interface. When
                // several do, the one with the lowest index wins.
                for (int index = 0; index < m_xDeskFrame.Components.Count &&
                    dsProjectManager == null; index++)
                {
                    dsProjectManager =
                        m_xDeskFrame.Components[index] as IDSProjectManager;
                }
            }
            return dsProjectManager;
        }

        /// <summary>
        /// Returns an <see cref="torneTec.ModelDesk.RoadGenerator.IDSRoadDataSupply"/> interface if it is 
        /// registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSRoadDataSupply GetRoadDataSupplyInterface()
        {
            IDSRoadDataSupply dsRoadDataSupply = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsRoadDataSupply == null; i++)
                {
                    dsRoadDataSupply = m_xDeskFrame.Components[i] as IDSRoadDataSupply;
                }
            }
            return dsRoadDataSupply;
        }

        /// <summary>
        /// Returns an <see cref="IDSManeuverDataSupply"/> interface if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSManeuverDataSupply GetManeuverDataSupplyInterface()
        {
            IDSManeuverDataSupply dsManeuverDataSupply = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsManeuverDataSupply == null; i++)
                {
                    dsManeuverDataSupply =
                        m_xDeskFrame.Components[i] as IDSManeuverDataSupply;
                }
            }
            return dsManeuverDataSupply;
        }

        /// <summary>
        /// Returns an <see cref="IDsTrafficDataSupply"/> interface if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDsTrafficDataSupply GetTrafficDataSupplyInterface()
        {
            IDsTrafficDataSupply dsTrafficDataSupply = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsTrafficDataSupply == null; i++)
                {
                    dsTrafficDataSupply =
                        m_xDeskFrame.Components[i] as IDsTrafficDataSupply;
                }
            }
            return dsTrafficDataSupply;
        }

        /// <summary>
        /// Returns an <see cref="IDSProjectDataSupply"/> interface if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSProjectDataSupply GetProjectDataSupplyInterface()
        {
            IDSProjectDataSupply dsProjectDataSupply = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsProjectDataSupply == null; i++)
                {
                    dsProjectDataSupply =
                        m_xDeskFrame.Components[i] as IDSProjectDataSupply;
                    // The explicit break has the same effect as the loop condition; either one
                    // stops the loop at the first match.
                    if (dsProjectDataSupply != null)
                    {
                        break;
                    }
                }
            }
            return dsProjectDataSupply;
        }

        /// <summary>
        /// Returns an <see cref="IDSExperimentConfiguration"/> interface if it is registered with 
        /// the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSExperimentConfiguration GetExperimentConfigurationInterface()
        {
            IDSExperimentConfiguration dsExperimentConfiguration = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsExperimentConfiguration == null; i++)
                {
                    dsExperimentConfiguration =
                        m_xDeskFrame.Components[i] as IDSExperimentConfiguration;
                }
            }
            return dsExperimentConfiguration;
        }

        /// <summary>
        /// Returns an <see cref="IXDeskLayouter"/> interface if it is registered with 
        /// the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal _Application for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IXDeskLayouter GetXDeskLayouterInterface()
        {
            IXDeskLayouter xDeskLayouter = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    xDeskLayouter == null; i++)
                {
                    xDeskLayouter = m_xDeskFrame.Components[i] as IXDeskLayouter;
                }
            }
            return xDeskLayouter;
        }

        /// <summary>
        /// Returns an <see cref="IDSExperimentModification"/> interface if it is registered with 
        /// the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSExperimentModification GetExperimentModificationInterface()
        {
            IDSExperimentModification dsExperimentModification = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsExperimentModification == null; i++)
                {
                    dsExperimentModification =
                        m_xDeskFrame.Components[i] as IDSExperimentModification;
                }
            }
            return dsExperimentModification;
        }

        /// <summary>
        /// Returns the <see cref="IApplicationInternal"/> interface of the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IApplicationInternal GetApplicationInternalInterface()
        {
            IApplicationInternal applicationInternal = null;
            if (m_xDeskFrame != null)
            {
                // A direct cast, unlike the scans: a frame that does not implement
                // IApplicationInternal throws InvalidCastException instead of returning null.
                applicationInternal = (IApplicationInternal)m_xDeskFrame;
            }
            return applicationInternal;
        }

        /// <summary>
        /// Returns an <see cref="IProfile"/> interface if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IProfile GetProfileInterface()
        {
            IProfile profile = null;
            if (m_xDeskFrame != null)
            {
                IApplicationInternal applicationInternal = GetApplicationInternalInterface();
                if (applicationInternal != null)
                {
                    object profileObject;
                    Guid iid = typeof(IProfile).GUID;
                    // The profile is requested by interface GUID, and the returned object is cast
                    // directly, so a wrong type throws instead of giving null.
                    applicationInternal.GetProfile(ref iid, out profileObject);
                    profile = (IProfile)profileObject;
                }
            }
            return profile;
        }

        /// <summary>
        /// Returns an <see cref="IDSExperimentContentSupport"/> interface if it is registered with 
        /// the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSExperimentContentSupport GetExperimentContentSupportInterface()
        {
            IDSExperimentContentSupport dsExperimentContentSupport = null;
            if (m_xDeskFrame != null)
            {
                for (int i = 0; i < m_xDeskFrame.Components.Count &&
                    dsExperimentContentSupport == null; i++)
                {
                    dsExperimentContentSupport =
                        m_xDeskFrame.Components[i] as IDSExperimentContentSupport;
                }
            }
            return dsExperimentContentSupport;
        }

        /// <summary>
        /// Returns an <see cref="IDSParameterization"/> interface 
        /// if it is registered with the ModelDesk Desktop.
        /// </summary>
        /// <remarks>
        /// If the internal ModelDesk Desktop for some reason is set to null the methods Uninitialize()
        /// or Dispose() should have been called beforehand.
        /// </remarks>
        /// <returns>The interface or null.</returns>
        public IDSParameterization GetParametrizationInterface()
        {
            // The parameterization component is found first, and the interface is read from its
            // Parameterization property. A missing component gives null, but a property of the
            // wrong type throws on the cast.
            _MDLDParameterization parametrization = null;
            if (m_xDeskFrame != null)
            {
                for (int index = 0; index < m_xDeskFrame.Components.Count &&
                    parametrization == null; index++)
                {
                    parametrization =
                        m_xDeskFrame.Components[index] as _MDLDParameterization;
                }
            }
            IDSParameterization dsParametrization = null;
            if (parametrization != null)
            {
                dsParametrization = (IDSParameterization)parametrization.Parameterization;
            }
            return dsParametrization;
        }

        /// <summary>
        /// Sets the <see cref="m_xDeskFrame"/> field to null. 
        /// </summary>
        /// <remarks>
        /// After this call the methods setting interfaces of the object would
        /// always return null.
        /// </remarks>
        public void Uninitialize()
        {
            // Dispose does the same thing. Neither releases the frame; both only drop the
            // reference.
            m_xDeskFrame = null;
        }

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Sets the <see cref="m_xDeskFrame"/> field to null. 
        /// </summary>
        /// <remarks>
        /// After this call the methods setting interfaces of the object would
        /// always return null.
        /// </remarks>
        public void Dispose()
        {
            m_xDeskFrame = null;
        }

        #endregion
    }
}
