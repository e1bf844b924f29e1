using System.Drawing;
using System;
using System.Windows.Forms;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    /// <summary>
    /// The toolbox bitmap attribute gives the designer toolbox an icon for this control.
    /// </summary>
    [System.Drawing.ToolboxBitmapAttribute(typeof(DraggableTabControl))]   public class DraggableTabControl :System.Windows.Forms.TabControl
    {
        private System.ComponentModel.Container components; 
        public DraggableTabControl() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if managed resources should be disposed; otherwise, <see langword="false"/>.</param>
        protected override void Dispose( bool disposing )
        {
            // Managed components are disposed only on an explicit Dispose, never from the
            // finalizer path.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // DraggableTabControl
            //

        }
        #endregion

        #region drag and drop

        /// <summary>
        /// Raises the <see cref="Control.DragOver"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.Windows.Forms.DragEventArgs"/> that contains the event data.</param>
        protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
        {
            base.OnDragOver(e);

            //Initialize tab selection
            Point location = new Point(e.X, e.Y);
            // Drag coordinates arrive in screen space, while GetTabRect works in client space.
            location = base.PointToClient(location);

            TabPage tp = GetTabPageByTab(location);

            if (tp != null)
            {
                // Hovering a tab during a drag brings its page forward, so the item can be dropped
                // on a page that was hidden.
                this.SelectedTab = tp;
            }
            else
            {
                // Outside the tab headers the drop is refused, even over the page body, and this
                // overrides any effect set by DragOver handlers in base.OnDragOver.
                e.Effect = DragDropEffects.None;
            }

        }


        /// <summary>
        /// Returns the tab page, that is situated under a given tab
        /// </summary>
        /// <param name="pt">The tab to search the page for</param>
        /// <returns>The tab page</returns>
        private TabPage GetTabPageByTab(Point pt)
        {
            //The tab page to return
            TabPage toReturn = null;

            // Tabs are tested in index order and the first hit wins.
            for (int i = 0; i < base.TabPages.Count; i++)
            {
                //Get the tab
                Rectangle r = base.GetTabRect(i);

                //Check, whether the mouse is contained in the tab
                if (r.Contains(pt))
                {
                    //Found the tab
                    toReturn = base.TabPages[i];
                    break;
                }
            }
            // Null when the point lies over no tab header.
            return toReturn;
        }

        #endregion
    }
}
