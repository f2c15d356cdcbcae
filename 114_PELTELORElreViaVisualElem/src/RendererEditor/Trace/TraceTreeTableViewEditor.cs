/*
 * Edits a visual element's trace setting through a modal configuration dialog instead of an inline
 * control. BeginEdit reads the element's configured Application and DataSource names, finds the
 * application holding the element's data and the named data source object in the primary project,
 * and shows the dialog. It returns an invisible label whose Tag carries the result, which
 * AcceptEdit then returns as the new property value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
    /// <summary>
    /// Project, object and element are fixed at construction; the description tree and the
    /// configured names are read again on every BeginEdit.
    /// </summary>
    public class TraceTreeTableViewEditor : IPropertyViewEditor
    {
        Guid _gdObject;
        int _nProjectHandle;
        string _stDataSource;
        string _stApplication;
        
        GenericVisualElem _genericVisualElem;
        ITypeNodeTree _descriptionTree;

        public TraceTreeTableViewEditor(int nProjectHandle, Guid objectGuid, GenericVisualElem genericVisualElem)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _genericVisualElem = genericVisualElem;
        }

        /// <summary>
        /// Returns the string value of the single type node carrying stAttribute. Gives null when
        /// no node or several nodes match, or when the node is not a basic node or its value is not
        /// a string.
        /// </summary>
        private string GetConfiguredValue(string stAttribute)
        {
            string stValue = null;
            ITypeNode[] result = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttribute);
            if (result != null && 1 == result.Length)
            {
                IBasicTypeNode basicNode = result[0] as IBasicTypeNode;
                if (basicNode != null)
                {
                    stValue = basicNode.Value as string;
                }
            }
            return stValue;
        }


        #region IPropertyViewEditor Members

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ElementPacketBundle data = nodeDescription.Value as ElementPacketBundle;

			// Read first, because GetConfiguredValue searches this tree.
			_descriptionTree = _genericVisualElem.DescriptionTree;

            _stApplication = this.GetConfiguredValue("Application");
            _stDataSource = this.GetConfiguredValue("DataSource");
            
            int nHandle = -1;
            Guid gdApplicationObject = Guid.Empty;
            IDataSourceObject dso = null;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, _gdObject);
                // data is null here when the node value is not an ElementPacketBundle, and then no
                // application is looked up.
                IMetaObjectStub mos = (data != null) ? APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(mo, data.Element) : null;
                if (mos != null)
                {
                    gdApplicationObject = mos.ObjectGuid;
                }
                // The data source is matched by exact, case-sensitive name, and the first match is
                // used. dso stays null when no name is configured or nothing matches.
                if (!string.IsNullOrEmpty(_stDataSource))
                {
                    List<IObject> objects = APEnvironment.ObjectMgrUtilities.GetAllObjects(nHandle, typeof(IDataSourceObject));
                    if (objects != null && 0 < objects.Count)
                    {
                        bool dsFound = false;
                        int dsPos = 0;
                        while (!dsFound && dsPos < objects.Count)
                        {
                            if (objects[dsPos].MetaObject.Name.Equals(_stDataSource))
                            {
                                dsFound = true;
                            }
                            else
                            {
                                dsPos++;
                            }
                        }
                        if (dsFound)
                        {
                            dso = objects[dsPos] as IDataSourceObject;
                        }
                    }
                }
            }

            DialogResult dialogResult = DialogResult.Cancel;
            ITraceMgrPacket newPacket = null;

            // The dialog opens only for a bundle value with a primary project; otherwise
            // dialogResult stays Cancel and the original value is passed back.
            if (null != data && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                using (TraceConfigDialog traceConfigDialog = new TraceConfigDialog(nHandle, gdApplicationObject, _gdObject, data.Packet, data.Element, dso))
                {
                    dialogResult = traceConfigDialog.ShowDialogAndStorePosition();

                    newPacket = traceConfigDialog.ModifiedPacket;
                }
            }

            // The edit completes when the dialog closes, and the zero-size label only carries the
            // result in its Tag. On OK, data is non-null because the dialog was shown, and the new
            // bundle pairs the modified packet with the same element.
            bEditComplete = true;
            Label ret = new Label();
            ret.Size = new Size(0, 0);
            if (DialogResult.OK == dialogResult)
            {
                ElementPacketBundle epb = new ElementPacketBundle();
                epb.Packet = newPacket;
                epb.Element = data.Element;
                ret.Tag = epb;
            }
            else
            {
                ret.Tag = data;
            }

            return ret;
        }

        /// <summary>
        /// A Tag that is not a bundle, as when the node value was not one, leaves the node value
        /// unchanged.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            ElementPacketBundle destinationBundle = control.Tag as ElementPacketBundle;
            if (destinationBundle == null)
                return nodeDescription.Value;
            else
                return destinationBundle;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
}
