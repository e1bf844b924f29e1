using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    public partial class MDLDProjectManagerAdapter : IMDLDProjectManagerAdapter
    {
        /// <summary>Migrates files of older versions on import.</summary>
        private IMigrationManager migrationManager;

        /// <summary>
        /// Adds a file of the given content type to the project, with no flags.
        /// </summary>
        public bool AddFile(string relativeFileName, ScopeType scope, ExperimentContentType contentType)
        {
            return this.AddFile(relativeFileName, scope, contentType, 0);
        }

        /// <summary>
        /// The visible objects of the given content type that the project holds in the given scope.
        /// </summary>
        public IEnumerable<object> GetAvailableObjects(ScopeType scope, ExperimentContentType contentType)
        {
            return this.GetAvailableObjects(scope, contentType, Convert.ToInt32(true)).Cast<object>();
        }
    }
}
