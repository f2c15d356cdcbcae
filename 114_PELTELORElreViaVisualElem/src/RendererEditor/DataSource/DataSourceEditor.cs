/*
 * Lets a property grid cell choose a data source, or the local application, for a visual element,
 * and draws the chosen value. DataSourceEditorFactory and DataSourceRendererFactory each build one
 * editor or renderer and return that same instance for every guid. The editor lists the data
 * sources of the owning application that support a required feature. It stores the chosen name as
 * a string, with the empty string meaning the local application, and passes the selected object on
 * to an optional post-processor. The renderer draws an icon and the stored name, and shows the
 * local application text when the name is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    #region class DataSourceEditor

    internal sealed class DataSourceEditor : PropertyView.IPropertyViewEditor
    {
        #region Properties

        private Icon _iconDataSource;
        private Icon _iconAplication;
        private int _iProjectHandle;
        private Guid _owningObjectGuid;
        /// <summary>
        /// Stays at the enum default when the feature string does not parse, and in that case
        /// BeginEdit lists no data sources, only the local application entry.
        /// </summary>
        private DataSourcesObject.EFeatures _eRequiredFeature;
        private GenericVisualElem _genericVisualElem;
        private IAcceptEditPostProcessor _acceptEditPostProcessor;

        #endregion

        //----------------------------------------------------------------------

        internal DataSourceEditor(Icon icon, int iProjectHandle, Guid owningObjectGuid, string stRequiredFeature, GenericVisualElem genericVisualElem, IAcceptEditPostProcessor acceptEditPostProcessor)	
        {
            _iProjectHandle = iProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _iconDataSource = icon;
            _iconAplication = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
            _eRequiredFeature = default(DataSourcesObject.EFeatures);
            _genericVisualElem = genericVisualElem;
            _acceptEditPostProcessor = acceptEditPostProcessor;
			try
			{
				// Enum.Parse throws on a null, empty or unknown name; the empty catch keeps the
				// default assigned above, so a bad feature string leaves only the local
				// application selectable.
				_eRequiredFeature = (DataSourcesObject.EFeatures)Enum.Parse(typeof(DataSourcesObject.EFeatures), stRequiredFeature);
			}
			catch {}
        }

        //----------------------------------------------------------------------
        // IPropertyViewEditor Members:
        //----------------------------------------------------------------------
        #region IPropertyViewEditor Members

        public Control BeginEdit(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
			List<IDataSourceObject> lstSelectableDataSources = new List<IDataSourceObject>();
			// Data sources are collected only when a feature was parsed and the element sits under
			// exactly one application with exactly one data sources container; in every other case
			// the list stays empty.
			if (_eRequiredFeature != default(DataSourcesObject.EFeatures))
			{
				List<IMetaObjectStub> appl = APEnvironment.ObjectMgrUtilities.FindOwningObjects(_iProjectHandle, _owningObjectGuid, typeof(IApplicationObject));
				if (appl != null && 1 == appl.Count)
				{
					List<IMetaObjectStub> mosDataSources = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(IDataSourcesObject), appl[0].ObjectGuid);
					if (mosDataSources != null && 1 == mosDataSources.Count)
					{
						List<IObject> lstDataSourceObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_iProjectHandle, typeof(IDataSourceObject), mosDataSources[0].ObjectGuid);
						foreach (IObject iobjtemp in lstDataSourceObjects)
						{
							IDataSourceObject datasourceobject = iobjtemp as IDataSourceObject;
							// Each object under the container is treated as an IDataSourceObject,
							// and only those whose provider supports the required feature are
							// offered.
							if (datasourceobject.ProviderSettings.SupportsFeature(_eRequiredFeature))
							{
								lstSelectableDataSources.Add(datasourceobject);
							}
						}
					}
				}
			}

			IconComboBox iconComboBoxDataSource = new IconComboBox();
            iconComboBoxDataSource.Bounds = nodeDescription.Bounds;
            iconComboBoxDataSource.DropDownStyle = ComboBoxStyle.DropDownList;

			// Sorting uses the objects' default comparer, and it happens before the items are
			// built, so the list order and the selected index follow that ordering.
			lstSelectableDataSources.Sort();
			object objCurrentlyDefinedDataSource = nodeDescription.Value;

			// Index 0 is always the local application item, tagged with the empty string, so data
			// source items start at index 1. Example: sorted sources A and B with current value
			// "B" give B index 2, which becomes the selection.
			int iOffset = 1;
			int iSelectionIndex = -1;
			iconComboBoxDataSource.Items.Add(new IconComboBoxItem(Strings.LocalApplication_Text, _iconAplication, string.Empty));
			foreach (IDataSourceObject datasourceobject in lstSelectableDataSources)
			{
				string stDataSourceName = datasourceobject.MetaObject.Name;
				// string.Equals(object) is true only for a string with the same characters. A
				// non-string or empty current value therefore matches no data source and leaves
				// nothing selected, not even the local application entry.
				if (stDataSourceName.Equals(objCurrentlyDefinedDataSource) == true)
				{
					iSelectionIndex = iOffset;
				}
				IconComboBoxItem item = new IconComboBoxItem(stDataSourceName, _iconDataSource, datasourceobject);
				iconComboBoxDataSource.Items.Add(item);
				iOffset = iOffset + 1;
			}
			if (0 <= iSelectionIndex)
			{
				iconComboBoxDataSource.SelectedIndex = iSelectionIndex;
			}

			// The original value is kept on the control so that AcceptEdit can return it unchanged
			// when no valid choice is made.
			iconComboBoxDataSource.Tag = objCurrentlyDefinedDataSource;
            return iconComboBoxDataSource;
        }

        //----------------------------------------------------------------------

        public object AcceptEdit(PropertyView.IPropertyViewNodeDescription nodeDescription, Control control)
        {
			// When the original value is not a string, the control is not an IconComboBox, or
			// nothing is selected, the else branch returns that original value and the
			// post-processor is not called.
			string stOldValue = control.Tag as string;
			IconComboBox iconComboBoxDataSource = control as IconComboBox;
            object objRetVal = null;
			if (null != stOldValue && null != iconComboBoxDataSource && iconComboBoxDataSource.SelectedItem is IconComboBoxItem)
			{
				IconComboBoxItem cbiel = iconComboBoxDataSource.SelectedItem as IconComboBoxItem;
				string stApplication = GetApplication();
				string stRetVal = string.Empty;
				// A data source item yields its name as the stored value and the data source
				// object itself for the post-processor.
				if (cbiel.Tag is IDataSourceObject)
				{
					IDataSourceObject iDataSource = (IDataSourceObject)cbiel.Tag;
					stRetVal = iDataSource.MetaObject.Name;
					objRetVal = iDataSource;
				}
				else if (cbiel.Tag is string)
				{
					// The local application item yields the empty string; the post-processor gets
					// the owning application stub, or null when there is not exactly one owning
					// application.
					stRetVal = (string)cbiel.Tag;
					IMetaObjectStub mosAppl = null;
					List<IMetaObjectStub> appl = APEnvironment.ObjectMgrUtilities.FindOwningObjects(_iProjectHandle, _owningObjectGuid, typeof(IApplicationObject));
					if (appl != null && 1 == appl.Count)
					{
						mosAppl = appl[0];
					}
					objRetVal = mosAppl;
				}
				// The post-processor always receives null as its first argument and the chosen
				// object as its second, and it runs before the new value is returned.
				if (null != _acceptEditPostProcessor)
				{
					_acceptEditPostProcessor.PostProcess(null, objRetVal);
				}
				return stRetVal;
			}
			else
			{
				return control.Tag;
			}
        }

        //----------------------------------------------------------------------

        public bool OneClickEdit(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Returns true for every node and column.
            return true;
        }

        #endregion

    	/// <summary>
    	/// Reads the element's m_sApplication member and returns null when the member is missing,
    	/// holds null or holds a non-string.
    	/// </summary>
    	private string GetApplication()
    	{
    		string stApplication = null;
    		IVisualElemMember vemApplication = _genericVisualElem.GetVisualElemMember("m_sApplication");
    		if (null != vemApplication && null != vemApplication.Value)
    		{
    			stApplication = vemApplication.Value as string;
    		}
    		return stApplication;
    	}

    	private void SetApplication(string stApplication)
    	{
    		IVisualElemMember vemApplication = _genericVisualElem.GetVisualElemMember("m_sApplication", true, stApplication);
    		if (null != vemApplication)
    		{
    			vemApplication.Value = stApplication;
    		}
    	}
    }

    #endregion

    #region class DataSourceEditorFactory

    internal sealed class DataSourceEditorFactory : PropertyView.IPropertyViewEditorFactory
    {
        /// <summary>
        /// One editor is built in the constructor and returned for every guid, so all cells edited
        /// through this factory share its fields.
        /// </summary>
        private DataSourceEditor _editor;

		internal DataSourceEditorFactory(Icon icon, int iProjectHandle, Guid owningObjectGuid, string stRequiredFeature, GenericVisualElem genericVisualElem, IAcceptEditPostProcessor acceptEditPostProcessor)
        {
            _editor = new DataSourceEditor(icon, iProjectHandle, owningObjectGuid, stRequiredFeature, genericVisualElem, acceptEditPostProcessor);
        }

        public PropertyView.IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
    }

    #endregion

    #region class DataSourceRenderer

    internal sealed class DataSourceRenderer : PropertyView.IPropertyViewRenderer
    {
        private Icon _iconDataSource;
        private Icon _iconAplication;

        internal DataSourceRenderer(Icon icon)
        {
            _iconDataSource = icon;
            _iconAplication = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
        }

        //----------------------------------------------------------------------
        // IPropertyViewRenderer Members:
        //----------------------------------------------------------------------
        #region IPropertyViewRenderer Members

        public void DrawCell(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
			// A null value draws nothing. An empty string is shown as the local application with
			// the application icon; any other value is shown with the data source icon.
			if (null != nodeDescription.Value)
			{
				string stCellText = GetStringRepresentation(nodeDescription, nColumnIndex);
				Rectangle rect = nodeDescription.Bounds;
				Icon iconToDraw = _iconDataSource;
				if (string.IsNullOrEmpty(stCellText))
				{
					iconToDraw = _iconAplication;
					stCellText = Strings.LocalApplication_Text;
				}

				// The icon is drawn at its own size, one pixel in from the cell's top-left corner.
				// The text rectangle then starts two pixels past the icon's width and two pixels
				// down, and loses that same width.
				Rectangle bounds = nodeDescription.Bounds;
				bounds.X += 1;
				bounds.Y += 1;
				bounds.Width = iconToDraw.Width;
				bounds.Height = iconToDraw.Height;

				g.DrawIcon(iconToDraw, bounds);

				rect.X += iconToDraw.Width + 2;
				rect.Y += 2;
            	rect.Width -= iconToDraw.Width + 2;
            	stCellText = GetTruncatedText(stCellText, rect.Width, nodeDescription.Font);
            	using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
            		g.DrawString(stCellText, nodeDescription.Font, brush, rect);
			}
        }

        /// <summary>
        /// Both the editable area and the preferred width are the whole cell.
        /// </summary>
        public Rectangle GetEditableArea(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        public string GetStringRepresentation(PropertyView.IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {           
            if (null == nodeDescription.Value)
            {
                return string.Empty;
            }
            else
            {
                return nodeDescription.Value.ToString();
            }
        }

        #endregion
       
        /// <summary>
        /// Shortens text to fit iColWidth by appending "..." and then deleting characters just
        /// before it from the end, one per pass, re-measuring each time. Example: a too-wide
        /// "Sensor" becomes "Senso...", then "Sens...", and so on until it fits; if nothing fits,
        /// the result is "...". Text that already fits is returned unchanged.
        /// </summary>
        private string GetTruncatedText(string stText, int iColWidth, Font font)
        {
        	int iTextWidth = System.Windows.Forms.TextRenderer.MeasureText(stText, font).Width;
            if (iTextWidth > iColWidth)
            {
				StringBuilder sbTemp = new StringBuilder();
				sbTemp.Append(stText).Append("...");
            	int i = stText.Length - 1;
            	while ((iTextWidth > iColWidth) && (i >= 0))
				{
					sbTemp.Remove(i, 1);
					stText = sbTemp.ToString();
					iTextWidth = System.Windows.Forms.TextRenderer.MeasureText(stText, font).Width;
					--i;
				}
			}
            return stText;
        }
    }

    #endregion

    #region class DataSourceRendererFactory

    internal sealed class DataSourceRendererFactory : PropertyView.IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer is built in the constructor and returned for every guid, so all cells share
        /// its two icons.
        /// </summary>
        private DataSourceRenderer _renderer = null;

        internal DataSourceRendererFactory(Icon icon)
        {
            _renderer = new DataSourceRenderer(icon);
        }

        public PropertyView.IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
    }

    #endregion
}
