/*
 * Hosts two filter controls on tab pages, one filtering by visualization and one by type or
 * instance, and presents them as a single control. Events from both children are re-raised from
 * here, SetContext hands the same host to each, and the properties read or switch the selected
 * tab.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    public partial class AvailableVisusControl : UserControl
    {
        #region Events

        public event EventHandler ContentDoubleClick;
        public event EventHandler ContentSelectionChanged;

        /// <summary>
        /// Re-raises the event with this control as sender, so subscribers see the composite
        /// control rather than whichever filter raised it.
        /// </summary>
        private void OnContentDoubleClick(object sender, EventArgs e)
        {
            if (ContentDoubleClick != null)
                ContentDoubleClick(this, e);
        }

        private void OnContentSelectionChanged(object sender, EventArgs e)
        {
            if (ContentSelectionChanged != null)
                ContentSelectionChanged(this, e);
        }

        #endregion

        #region constructor

        public AvailableVisusControl()
        {
            InitializeComponent();
        }

        #endregion

        public void SetContext(IVisuSelectionHost host)
        {
            _byVisu.SetContext(host);
            _byTypeInstance.SetContext(host);
        }

        #region Properties

        [Browsable(false)]
        public FilterControlBase ActiveFilterControl
        {
            // Takes the first control on the selected page. The designer places one filter control
            // on each page, so this is the filter on the visible tab.
            get { return (FilterControlBase)_tab.TabPages[_tab.SelectedIndex].Controls[0]; }
        }

        [Browsable(false)]		
        public bool SelectByVisuName
		{
			get { return this._tab.SelectedIndex == 0; }
			// True selects tab 0, the by-visualization filter; false selects tab 1, the
			// type-or-instance filter.
			set { this._tab.SelectedIndex = (value == true) ? 0 : 1; }
		}

		#endregion
    }
}
