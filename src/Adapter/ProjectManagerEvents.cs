using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Implementation of IDSProjectManagerEvents.
    /// </summary>
    public class ProjectManagerEvents : IDSProjectManagerEvents2, IDSProjectManagerEvents, IDisposable
    {
        /// <summary>
        /// The connection point between us and the ActiveX components.
        /// </summary>
        private IConnectionPoint connectionPoint;

        /// <summary>
        /// Cookie used to advise the connection point.
        /// </summary>
        private int cookie;
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectManagerEvents()
        {
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Occurs after an experiment has been newly loaded or changed.
        /// </summary>
        public event ExperimentEventHandler ExperimentUpdated;

        /// <summary>
        /// Occurs before an experiment is loaded or changed.
        /// </summary>
        public event ExperimentEventHandler ExperimentUpdating;

        /// <summary>
        /// Occurs after a project has been newly loaded or changed.
        /// </summary>
        public event ProjectEventHandler ProjectUpdated;

        /// <summary>
        /// Occurs before a project is loaded or changed.
        /// </summary>
        public event ProjectEventHandler ProjectUpdating;

        /// <summary>
        /// Occurs after an experiment action has been finished.
        /// </summary>
        public event ExperimentActionFinishedEventHandler ExperimentActionFinished;
        #endregion

        /// <summary>
        /// Connects the project manager events.
        /// </summary>
        public void Connect()
        {
            IDSProjectManager3 projectManager = ComponentsCollectionAdapter.Instance.ProjectManager;

            if (projectManager != null)
            {
                IConnectionPointContainer container = projectManager as IConnectionPointContainer;

                if (container != null)
                {
                    // The connection point is looked up by the GUID of the first events interface,
                    // so the project manager calls back through that interface.
                    Guid events = typeof(IDSProjectManagerEvents).GUID;
                    // A previous advise is removed from its own connection point before the
                    // connection point is looked up again.
                    Unadvise();
                    container.FindConnectionPoint(ref events, out this.connectionPoint);
                    Advise();
                }
            }
        }

        /// <summary>
        /// Disconnects the project manager events.
        /// </summary>
        public void Disconnect()
        {
            Unadvise();
        }

        /// <summary>
        /// Sets the advise point.
        /// </summary>
        private void Advise()
        {
            // Remove a previous advise before advising again.
            Unadvise();

            if (this.connectionPoint != null)
            {
                // The cookie returned here is the only handle for Unadvise. A cookie of zero is
                // treated as not advised.
                this.connectionPoint.Advise(this, out this.cookie);
            }
        }

        /// <summary>
        /// Removes the advise point.
        /// </summary>
        private void Unadvise()
        {
            // Both the connection point and a nonzero cookie are needed to unadvise. The cookie is
            // cleared afterwards, which makes repeated calls do nothing and lets a later Advise on
            // the kept connection point run.
            if (this.connectionPoint != null && this.cookie != 0)
            {
                this.connectionPoint.Unadvise(this.cookie);
                this.cookie = 0;
            }
        }

        /// <summary>
        /// Raises the event ExperimentUpdated.
        /// </summary>
        private void FireExperimentUpdated(IDSExperiment experiment, UpdateReason reason)
        {
            if (ExperimentUpdated != null)
            {
                ExperimentUpdated(experiment, reason);
            }
        }

        /// <summary>
        /// Raises the event ExperimentUpdating.
        /// </summary>
        private void FireExperimentUpdating(IDSExperiment experiment, UpdateReason reason)
        {
            if (ExperimentUpdating != null)
            {
                ExperimentUpdating(experiment, reason);
            }
        }

        /// <summary>
        /// Raises the event ProjectUpdated.
        /// </summary>
        private void FireProjectUpdated(IDSProject project, UpdateReason reason)
        {
            if (ProjectUpdated != null)
            {
                ProjectUpdated(project, reason);
            }
        }

        /// <summary>
        /// Raises the event ProjectUpdating.
        /// </summary>
        private void FireProjectUpdating(IDSProject project, UpdateReason reason)
        {
            if (ProjectUpdating != null)
            {
                ProjectUpdating(project, reason);
            }
        }

        #region IDSProjectManagerEvents
        /// <summary>
        /// Handles the IDSProjectManagerEvents actions.
        /// </summary>
        void IDSProjectManagerEvents.ExperimentUpdated(IDSExperiment experiment, UpdateReason reason)
        {
            FireExperimentUpdated(experiment, reason);
        }

        /// <summary>
        /// Handles the IDSProjectManagerEvents actions.
        /// </summary>
        void IDSProjectManagerEvents.ExperimentUpdating(IDSExperiment experiment, UpdateReason reason)
        {
            FireExperimentUpdating(experiment, reason);
        }

        /// <summary>
        /// Handles the IDSProjectManagerEvents actions.
        /// </summary>
        void IDSProjectManagerEvents.ProjectUpdated(IDSProject project, UpdateReason reason)
        {
            FireProjectUpdated(project, reason);
        }

        /// <summary>
        /// Handles the IDSProjectManagerEvents actions.
        /// </summary>
        void IDSProjectManagerEvents.ProjectUpdating(IDSProject project, UpdateReason reason)
        {
            FireProjectUpdating(project, reason);
        }

        /// <summary>
        /// Handles the IDSProjectManagerEvents2 actions.
        /// </summary>
        int IDSProjectManagerEvents2.ExperimentActionFinished(IDSExperiment experiment, UpdateReason reason, int turn)
        {
            if (ExperimentActionFinished != null)
            {
                ExperimentActionFinished(experiment, reason, turn);
            }
            // Returns 0 whatever the subscribers do, so handler results never reach the project
            // manager.
            return Convert.ToInt32(false);
        }
        #endregion

        #region Unused Event Handler
        /// <summary>
        /// Handles IDSProjectManagerEvents actions (empty).
        /// </summary>
        public void ItemUpdated(IDSNavigatorItem item, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents actions (empty).
        /// </summary>
        public void ItemUpdating(IDSNavigatorItem item, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents actions (empty).
        /// </summary>
        public int ProjectActionFinished(IDSProject project, UpdateReason reason, int turn)
        {
            return Convert.ToInt32(false);
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents2 actions (empty).
        /// </summary>
        void IDSProjectManagerEvents2.ExperimentUpdated(IDSExperiment experiment, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents2 actions (empty).
        /// </summary>
        void IDSProjectManagerEvents2.ExperimentUpdating(IDSExperiment experiment, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents2 actions (empty).
        /// </summary>
        void IDSProjectManagerEvents2.ProjectUpdated(IDSProject project, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles IDSProjectManagerEvents2 actions (empty).
        /// </summary>
        void IDSProjectManagerEvents2.ProjectUpdating(IDSProject project, UpdateReason reason)
        {
        }
        #endregion

        public void Dispose()
        {
            // Disposing detaches the sink from the project manager, so no further callbacks
            // arrive.
            Unadvise();
        }
    }
}
