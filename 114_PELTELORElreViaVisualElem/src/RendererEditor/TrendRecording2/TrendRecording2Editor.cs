/*
 * Edits a trend-recording reference as a drop-down list of names. BeginEdit reads the
 * "Application" and "DataSource" settings from the element's description tree each time. With no
 * data source, it lists the trend recording objects under the application's single trend recording
 * manager. With both settings present, it lists the recordings that the named data source's last
 * browse reported for that application. AcceptEdit maps the chosen item back to a name, using the
 * original value kept in the control's tag as a fallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2
{
    internal sealed class TrendRecording2Editor : IPropertyViewEditor
    {
        private Icon                _icon;                                                                                      // icon to prepend
        private int                 _iProjectHandle;                                                                            // passed to constructor
        private Guid                _gdApplication;                                                                             // within this
        private String              _stDataSource;                                                                              // got from configuration
        private String              _stApplication;                                                                             // got from configuration
        private GenericVisualElem   _genericVisualElem;                                                                         // to fetch description tree
        private ITypeNodeTree       _descriptionTree;                                                                           // to fetch tree values

        #region Constructor/Destructor

        internal TrendRecording2Editor(Icon icon, int iProjectHandle, Guid gdVisualization, GenericVisualElem genericVisualElem)
        {
            _iProjectHandle    = iProjectHandle;                                                                                // project handle to internal project data
            _icon              = icon;
            _genericVisualElem = genericVisualElem;                                                                             // to fetch description tree, if needed
            _gdApplication     = Guid.Empty;
            // _gdApplication stays Guid.Empty when the visualization has no owning application
            // object, and then the no-data-source mode shows no editor.
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdVisualization, typeof(IApplicationObject));
            if (null != metaObjectStub)
            {
                _gdApplication = metaObjectStub.ObjectGuid;
            }
        }
        #endregion Constructor/Destructor

        #region internal Methods
        /// <summary>
        /// Returns a value only when exactly one node in the description tree carries the attribute
        /// and that node is a basic type node holding a string. Zero or several matches, or a
        /// non-string value, give null.
        /// </summary>
        private String GetConfiguredValue(String stAttribute)
        {
            String stValue = null;
            ITypeNode[] typeNodes = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttribute);
            if (null != typeNodes && 1 == typeNodes.Length)
            {
                IBasicTypeNode basicTypeNode = typeNodes[0] as IBasicTypeNode;                                  // found!
                if (null != basicTypeNode)
                {
                    stValue = basicTypeNode.Value as String;
                }
            }
            return stValue;
        }

        /// <summary>
        /// Needs exactly one trend recording manager under the application; none or several return
        /// null, so no edit control appears. Recordings are matched to the current value by name,
        /// and the last match wins if names repeat.
        /// </summary>
        private Control BeginEditSelectTrendRecordingObject(IPropertyViewNodeDescription nodeDescription)
        {
            if (Guid.Empty != _gdApplication)
            {                                                                                                           // search in application
                List<IMetaObjectStub> applicationList = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(ITrendRecordingManagerObject), _gdApplication);
                if (null != applicationList && 1 == applicationList.Count)
                {
                    List<IMetaObjectStub> trendRecordingList = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(ITrendRecordingObject2), applicationList[0].ObjectGuid);
                    if (null != trendRecordingList)
                    {
                        IconComboBox iconComboBox = new IconComboBox();
                        iconComboBox.Bounds       = nodeDescription.Bounds;
                        iconComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        object currentValue = nodeDescription.Value;
                        int    idx = 0;
                        int    selectedIndex = -1;
                        foreach (IMetaObjectStub metaObjectStub in trendRecordingList)
                        {
                            if (metaObjectStub.Name.Equals(currentValue))
                            {
                                selectedIndex = idx;
                            }
                            IconComboBoxItem iconItem = new IconComboBoxItem(metaObjectStub.Name, _icon, metaObjectStub);
                            iconComboBox.Items.Add(iconItem);
                            ++idx;
                        }
                        if (0 <= selectedIndex)
                        {
                            iconComboBox.SelectedIndex = selectedIndex;
                        }
                        // The original value is kept as the tag. AcceptEdit uses it to detect a
                        // string value and returns it unchanged as a fallback.
                        iconComboBox.Tag = currentValue;
                        return iconComboBox;
                    }
                }
            }
            return null;
        }
        private Control BeginEditSelectTrendRecordingManagerInfo(IPropertyViewNodeDescription nodeDescription)
            // search for the datasource with the configured name and take the trend recordings browsed for the configured application
        {
            DataSourcesObject.IDataSourceObject datasourceObject = null;
            List<IObject> datasourceObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_iProjectHandle, typeof(DataSourcesObject.IDataSourceObject));       
            if (null != datasourceObjects && 0 < datasourceObjects.Count)
            {
                bool bFound = false;
                int i =0;
                // Linear search that stops at the first data source whose object name equals the
                // configured name.
                while(false == bFound && i<datasourceObjects.Count)
                {
                    if (datasourceObjects[i].MetaObject.Name.Equals(_stDataSource))
                    {
                        bFound = true;
                    }
                    else
                    {
                        ++i;
                    }
                }
                if (bFound)
                {
                    // If the matched object does not cast to the data source interface, the method
                    // falls through and returns null.
                    datasourceObject = datasourceObjects[i] as DataSourcesObject.IDataSourceObject;
                }
                if (null != datasourceObject)                                                                     
                {
                    IEnumerable<IAdditionalBrowseInfo> infoColl = datasourceObject.LastAdditionalBrowseInfoResult;
                    if (null != infoColl)
                    {
                        List<ITrendRecordingInfo> trendRecordingList = null;
                        // Only the first manager info whose application equals the configured name
                        // is used. Its recordings are copied into a new list.
                        foreach (IAdditionalBrowseInfo info in infoColl)
                        {
                            ITrendRecordingManagerInfo trinfo = info as ITrendRecordingManagerInfo;
                            if (null != trinfo)
                            {
                                if (_stApplication.Equals(trinfo.Application))
                                {
                                    trendRecordingList = new List<ITrendRecordingInfo>();
                                    trendRecordingList.AddRange(trinfo.GetTrendRecordings());                                   
                                    break;
                                }
                            }
                        }

                        IconComboBox iconComboBox = new IconComboBox();
                        iconComboBox.Bounds = nodeDescription.Bounds;
                        iconComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        object currentValue = nodeDescription.Value;
                        int selectedIndex = -1;

                        // When no info matched, the list gets one empty entry, tagged with an
                        // empty string and selected, so accepting it returns an empty string.
                        if (null == trendRecordingList)
                        {
                            IconComboBoxItem iconItem = new IconComboBoxItem(String.Empty, null, String.Empty);                // value to be null if nothing was found
                            iconComboBox.Items.Add(iconItem);
                            selectedIndex = 0;
                        }
                        else
                        {
                            int idx = 0;
                            foreach (ITrendRecordingInfo info in trendRecordingList)
                            {
                                // When several recordings share a name, the last one matching the
                                // current value is selected. If none matches, nothing is selected.
                                if (info.Name.Equals(currentValue))
                            {
                                selectedIndex = idx;
                            }
                                IconComboBoxItem iconItem = new IconComboBoxItem(info.Name, _icon, info);
                            iconComboBox.Items.Add(iconItem);
                            ++idx;
                        }
                        }
                        if (0 <= selectedIndex)
                        {
                            iconComboBox.SelectedIndex = selectedIndex;
                        }
                        iconComboBox.Tag = currentValue;
                        return iconComboBox;
                    }
                }
            }
            return null;
        }
        #endregion internal Methods
        #region IPropertyViewEditor Members

        /// <summary>
        /// The description tree and both settings are read fresh on each edit, so configuration
        /// changes take effect without recreating the editor. With a data source but no
        /// application, no control is returned.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = null;
            _descriptionTree = _genericVisualElem.DescriptionTree;
            _stApplication = GetConfiguredValue("Application");
            _stDataSource = GetConfiguredValue("DataSource");            
            if (String.IsNullOrEmpty(_stDataSource))                                            // old mode: no datasource-> ressource/program
            {
                control = BeginEditSelectTrendRecordingObject(nodeDescription);      // let's try to find the trend recordings
            }                                                                                   // of the application's trend recording manager
            else if( !(String.IsNullOrEmpty(_stDataSource)) && 
              (!String.IsNullOrEmpty(_stApplication))           )
            {
                control = BeginEditSelectTrendRecordingManagerInfo(nodeDescription);    
            }
            return control;
        }

        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {                                                                                               // will be called when getting value back from editor control
            String stText = control.Tag as String;                                                      // we had saved the original value here            
            IconComboBox iconComboBox = control as  IconComboBox;
            // The selected item is used only when the original value was a string. Otherwise, or
            // if nothing is selected, the original value comes back unchanged.
            if (null != stText && null != iconComboBox && iconComboBox.SelectedItem is IconComboBoxItem)
            {
                IconComboBoxItem   iconItem = iconComboBox.SelectedItem as IconComboBoxItem;
                // Item tags are meta object stubs in the no-data-source mode, recording infos in
                // the data source mode, or an empty string for the placeholder entry. Any other
                // tag type gives null.
                IMetaObjectStub    metaObjectStub = iconItem.Tag as IMetaObjectStub;
                if (null != metaObjectStub)
                {
                    return metaObjectStub.Name;
                }
                ITrendRecordingInfo trendRecordingInfo = iconItem.Tag as ITrendRecordingInfo;
                if (null != trendRecordingInfo)
                {
                    return trendRecordingInfo.Name;
            }
                string stString = iconItem.Tag as String;
                if (null != stString)
                {
                    return stString;
            }
                return iconItem.Tag as String;
        }
            return control.Tag;
            }
            

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return true;
        }
        #endregion IPropertyViewEditor Members
    }
}	// Namespace
