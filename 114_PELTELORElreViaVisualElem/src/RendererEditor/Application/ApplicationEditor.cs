using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is the implementation of the IPropertyViewEditor interface.
    /// It provides a combo box with the Applications from the containing Libraries
    /// and the datasource object for editing. The value will be stored as string
    /// value, which must be fully qualified with the "." operator.
    /// </summary>
    internal sealed class ApplicationEditor : IPropertyViewEditor
    {
        /// <summary>
        /// The default icon for the applications
        /// </summary>
        private Icon _icon;
        /// <summary>
        /// project handle of the visualization, which is installed in this editor
        /// </summary>
        private int _iProjectHandle;
        /// <summary>
        /// Holds the name of the datasource object that browsed for applications for editor drop down.
        /// </summary>
        private string _stDataSource;
        /// <summary>
        /// Edits the application that should be changed during edit.
        /// </summary>
        private IAcceptEditPostProcessor _acceptEditPostProcessor;
        /// <summary>
        /// The datasource object that browsed for applications.
        /// Used in <see cref="AcceptEdit"/> in order to help <see cref="IAcceptEditPostProcessor"/>.
        /// </summary>
        private DataSourcesObject.IDataSourceObject _dataSourceWithApplications;
        /// <summary>
        /// Component which verifies if the application is a supported application.
        /// </summary>
        private IApplicationFilter _applicationFilter;

        /// <summary>
        /// Constructor for creating the ApplicationEditor.
        /// </summary>
        /// <param name="icon">Default icon for the application combo box items.</param>
        /// <param name="iProjectHandle">project handle</param>
        /// <param name="stDataSource">Datasource setting where the applications should be browsed.</param>
        /// <param name="acceptEditPostProcessor">A callback class that edits the application that should be changed during edit operation.</param>
        internal ApplicationEditor(Icon icon, int iProjectHandle, string stDataSource, IAcceptEditPostProcessor acceptEditPostProcessor, IApplicationFilter applicationFilter)
        {
            _iProjectHandle = iProjectHandle;
            _icon = icon;
            _stDataSource = stDataSource;
            _acceptEditPostProcessor = acceptEditPostProcessor;
            _applicationFilter = applicationFilter;
        }

        #region Interface members: IPropertyViewEditor

        /// <summary>
        /// This method creates a combo box filled with the Applications of the datasource object.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="cImmediate">char</param>
        /// <param name="bEditComplete">ref bool</param>
        /// <returns>IconComboBox</returns>
        /// <implements>IPropertyViewEditor.BeginEdit</implements>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            List<string> applicationList = new List<string>();
            // Reset on every edit, so AcceptEdit passes the data source from the most recent
            // BeginEdit to the post processor.
            _dataSourceWithApplications = null;
            List<IObject> dataSources = APEnvironment.ObjectMgrUtilities.GetAllObjects(_iProjectHandle, typeof(IDataSourceObject));
            if (dataSources != null && 0 < dataSources.Count)
            {
                bool bFound = false;
                int iDataSourceIndex = 0;
                while (!bFound && iDataSourceIndex < dataSources.Count)
                {
                    // The data source is chosen by an exact name match, and the first one found
                    // wins. With no match the list stays empty and the combo box has no items.
                    if (dataSources[iDataSourceIndex].MetaObject.Name.Equals(_stDataSource))
                    {
                        bFound = true;
                    }
                    else
                    {
                        ++iDataSourceIndex;
                    }
                }
                if (bFound)
                {
                    _dataSourceWithApplications = dataSources[iDataSourceIndex] as IDataSourceObject;
                }
            }
            if (_dataSourceWithApplications != null)
            {
                applicationList.AddRange(_dataSourceWithApplications.Applications);
            }

            IconComboBox comboBox = new IconComboBox();

            comboBox.Bounds = nodeDescription.Bounds;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            object value = nodeDescription.Value;
            int iIndex = 0;
            int iSelectedIndex = -1;

            foreach (string stApplication in applicationList)
            {
                bool bRevelant = true;
                // If a filter is set, only the relevant applications are offered
                if (_applicationFilter != null)
                {
                    bRevelant = _applicationFilter.IsRevelantApplication(stApplication, _dataSourceWithApplications);
                }
                if (bRevelant)
                {
                    // The index is counted among the items actually added. An application that
                    // matches the current value but is filtered out is not selected.
                    if (stApplication.Equals(value))
                    {
                        iSelectedIndex = iIndex;
                    }

                    // An empty application name is shown without an icon.
                    IconComboBoxItem itemApplication = new IconComboBoxItem(stApplication, String.IsNullOrEmpty(stApplication) ? null : _icon, stApplication);
                    comboBox.Items.Add(itemApplication);

                    ++iIndex;
                    
                }
            }

            if (0 <= iSelectedIndex)
            {
                comboBox.SelectedIndex = iSelectedIndex;
            }

            // The original value is kept in Tag so AcceptEdit can fall back to it when nothing is
            // selected.
            comboBox.Tag = value;

            return comboBox;
        }

        /// <summary>
        /// This method reads the node description and returns the state value.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="control">Control, IconComboBox</param>
        /// <returns>object</returns>
        /// <implements>IPropertyViewEditor.AcceptEdit</implements>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string stBeforeEdit = control.Tag as string;
            IconComboBox comboBox = control as IconComboBox;

            // A non-string original value, or no selected item, leaves the value unchanged and
            // skips the post processor.
            if (stBeforeEdit != null
                && comboBox != null
                && comboBox.SelectedItem is IconComboBoxItem)
            {
                IconComboBoxItem item = comboBox.SelectedItem as IconComboBoxItem;
                string stAfterEdit = item.Tag as string;
                if (_acceptEditPostProcessor != null)
                {
                    // Runs before the new value is returned, and runs even when the selection did
                    // not change.
                    _acceptEditPostProcessor.PostProcess(_dataSourceWithApplications, stAfterEdit);
                }
                return stAfterEdit;
            }

            return control.Tag;
        }

        /// <summary>
        /// The editor can forwarded directly, when the editor is visible.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <returns>bool</returns>
        /// <implements>IPropertyViewEditor.OneClickEdit</implements>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return true;
        }
        #endregion
    }
}
