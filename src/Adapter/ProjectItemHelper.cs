using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Tells what kind of the component's items a navigator item is, and which items it takes.
    /// </summary>
    internal class ProjectItemHelper
    {
        private readonly IDSNavigatorItem item;

        /// <summary>
        /// Creates the helper for the given navigator item.
        /// </summary>
        public ProjectItemHelper(IDSNavigatorItem item)
        {
            this.item = item;
        }

        /// <summary>
        /// The component's type of the item, as the item was added to the navigator.
        /// </summary>
        public MdldProjectItemType InternalItemType
        {
            get { return (MdldProjectItemType)this.item.ItemType; }
        }

        /// <summary>
        /// Whether an item of the given type may be linked (dropped) under this item: a
        /// configuration under the component's root, a layout under the Layouts node, a capture
        /// under the captures node and a start or stop trigger rule under its node.
        /// </summary>
        public bool AcceptsLinkOfType(MdldProjectItemType internalItemType)
        {
            switch (this.InternalItemType)
            {
                case MdldProjectItemType.mdiMESSAGES:
                    return internalItemType == MdldProjectItemType.mdiLAYOUT;
                case MdldProjectItemType.mdiLAYOUTS:
                    return internalItemType == MdldProjectItemType.mdiLAY;
                case MdldProjectItemType.mdiTRACES:
                    return internalItemType == MdldProjectItemType.mdiRECMEASUREMENT;
                case MdldProjectItemType.mdiSTART_TRIGGERS:
                    return internalItemType == MdldProjectItemType.mdiSTART_TRIGGER;
                case MdldProjectItemType.mdiSTOP_TRIGGERS:
                    return internalItemType == MdldProjectItemType.mdiSTOP_TRIGGER;
                default:
                    return false;
            }
        }
    }
}
