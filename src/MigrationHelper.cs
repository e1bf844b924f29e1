/*
 * Builds the list of version steps that migration walks, once per process. It takes the product's
 * version history from the first step whose source version is 4.5 onward.
 */
namespace torneTec.ModelDesk.PlotManager
{
    using System.Collections.Generic;
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using ProjectMigrationInterfacesLib;
    using System;

    public static class MigrationHelper
    {
        private static List<IDsVersionStep> neededVersionSteps;
        private static readonly IDsVersion MinModelDeskVersionToMigrate = new ProjectMigrationSupportLib.VersionNumber() { VersionString = "4.5" };

        public static List<IDsVersionStep> NeededVersionSteps
        {
            get
            {
                // Computed on first access and cached. If the product info interface is
                // unavailable, the cached list stays empty and is never rebuilt.
                if (neededVersionSteps == null)
                {
                    neededVersionSteps = new List<IDsVersionStep>();

                    IDsProductInfo migInfo = ComponentsCollectionAdapter.Instance.GetInterface<IDsProductInfo>();
                    if (migInfo != null)
                    {
                        // The 4.5 step and every later step are added. With history 4.0→4.5,
                        // 4.5→4.6, 4.6→5.3 the list holds the last two. If no step starts at 4.5,
                        // the list stays empty.
                        bool startAdding = false;
                        foreach (IDsVersionStep step in migInfo.ProductVersionHistory)
                        {
                            //Add only Versionsteps from 4.5 to latest Version
                            if (!startAdding && step.SourceVersion.Equals(MinModelDeskVersionToMigrate))
                            {
                                startAdding = true;
                            }

                            if (startAdding)
                            {
                                neededVersionSteps.Add(step);
                            }
                        }
                    }
                }

                return neededVersionSteps;
            }
        }
    }
}
