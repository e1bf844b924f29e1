/*
 * A tool window that shows one tab per measurement, each tab holding a SignalTree of that
 * measurement's signals. A placeholder tab stands in when no other tab exists. New builds the tab
 * header from the measurement's name with instance number and adds a tooltip for real-time patch
 * measurements. Remove finds a tab by measurement ID. Both methods finish by adjusting the
 * placeholder tab. The IWindow members give the hosting site a fixed GUID, an icon, a caption and
 * a help ID, and return the control itself as the window content.
 */
namespace torneTec.ModelDesk.PlotManager.GUI
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Globalization;

    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.Common.FrameComponent;
    using System;
    using global::DevExpress.Xpf.Grid;
    using System.Linq;
    using torneTec.Visualization.Layouter;
    using torneTec.Visualization;
    using System.Windows;

    /// <summary>
    /// A WPF view used to show the Plotmanager's signalselector
    /// </summary>
    public partial class SignalSelectorView : UserControl, IToolWindow, IWindow, System.IDisposable, ISignalSelector
    {
        #region Constructors

        public SignalSelectorView()
        {
            this.InitializeComponent();
            this.EmptyTab.Header = Properties.Resources.IDS_MEASUREMENT_SIMULATION_MODEL;
            // Called once during construction, so the placeholder is present from the start when
            // there are no tabs, or removed if other tabs already exist.
            this.ToggleEmptyTab();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new view and tree for the given measurement.
        /// </summary>
        /// <param name="measurement">Measurement, which signals shall be shown as a tree.</param>
        public void New(IMeasurement measurement)
        {
            if (this.tabControl != null)
            {
                // Build tab header
                HeaderedContentControl headerBuilder = new HeaderedContentControl();
                headerBuilder.Header = measurement.NameWithInstanceNumber;
                if (measurement.MeasurementType == MeasurementType.RealTimePatch)
                {
                    // The format's first argument is a newline, which gives a two-line tooltip:
                    // mask label and name on the first line, then the RTP label with the base
                    // trace path on the second.
                    headerBuilder.ToolTip = string.Format(CultureInfo.CurrentUICulture, "{1}: {2}{0}{3}: {4}",
                        "\n", Properties.Resources.IDS_TOOLTIP_MASKNAME, measurement.Name, Properties.Resources.IDS_TOOLTIP_RTP, measurement.BaseTracePath);
                }

                // Create new tab containing a signal tree
                TabItem newTab = new TabItem() { Header = headerBuilder, Content = new SignalTree(measurement) };
                this.tabControl.Items.Add(newTab);
                // After every addition the first tab is selected, not the newly added one.
                this.tabControl.SelectedIndex = 0;
            }
            this.ToggleEmptyTab();
        }

        /// <summary>
        /// Removes the view for the given measurement
        /// </summary>
        /// <param name="measurement">Measurement, which legend item shall be shown.</param>
        public void Remove(IMeasurement measurement)
        {
            if (measurement != null && this.tabControl != null)
            {
                TabItem itemToRemove = null;
                // Only the first tab whose content is a SignalTree with a matching measurement ID
                // is chosen; tabs with other content are passed over.
                foreach (var item in this.tabControl.Items)
                {
                    TabItem currentItem = item as TabItem;
                    if (currentItem != null)
                    {
                        SignalTree currentTab = currentItem.Content as SignalTree;
                        if (currentTab != null && currentTab.MeasurementID == measurement.MeasurementID)
                        {
                            itemToRemove = currentItem;
                            break;
                        }
                    }
                }
                // Removal happens after the loop, because changing Items while the foreach
                // enumerates them would throw.
                if (itemToRemove != null)
                {
                    this.tabControl.Items.Remove(itemToRemove);
                }
            }
            this.ToggleEmptyTab();
        }

        #region Helpers

        /// <summary>
        /// Removes or adds the empty selector tab based on the count of other available tabs
        /// </summary>
        private void ToggleEmptyTab()
        {
            // More than one item means the placeholder sits beside a measurement tab, so it is
            // removed; with no items it is added and selected. Exactly one item is left alone,
            // whether that item is the placeholder or a measurement tab. For example, adding the
            // first measurement gives two items and drops the placeholder, and removing the last
            // measurement gives zero items and brings it back.
            if (this.tabControl.Items.Count > 1 && this.tabControl.Items.Contains(this.EmptyTab))
            {
                this.tabControl.Items.Remove(this.EmptyTab);
            }
            else if (this.tabControl.Items.Count == 0)
            {
                this.tabControl.Items.Add(this.EmptyTab);
                this.tabControl.SelectedItem = this.EmptyTab;
            }
        }

        #endregion
        #endregion

        #region IWindow Members

        public System.Guid Guid
        {
            // A new Guid is built on each call, but always from the same string, so every call
            // returns an equal value.
            get { return new System.Guid("DA80AD97-3C0F-425e-A133-482839E898C3"); }
        }

        public void SetSite(IToolWindowSite site)
        {
            site.AddIcon(Properties.Resources.IMG_SignalSelector);
            site.Caption = ModelDesk.PlotManager.Properties.Resources.IDS_TITLE_SIGNALSELECTOR_TAB;
            // The numeric help ID is handed to the site as a string.
            site.HelpID = 29050.ToString();
        }

        public object WindowContent
        {
            get { return this; }
        }

        public FrameCommandBindings Commands
        {
            // No command bindings or keyboard context are given to the frame.
            get { return null; }
        }

        public IKeyboardContext KeyboardContext
        {
            get { return null; }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }
        #endregion
    }
}
