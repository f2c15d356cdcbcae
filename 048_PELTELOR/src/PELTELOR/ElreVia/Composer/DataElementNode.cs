/*
 * Represents a parameter's data element as a node in the mapping tree, where nested data elements
 * become nested nodes. On construction, each node copies its parent's data element path and
 * appends its own element, so the path runs from the outermost element down to this one. Column 0
 * shows an icon chosen by element kind and channel direction, together with the element's IEC
 * address. DevPath passes the object, connector, parameter id and this path to
 * ConnectionsModel.GetParamName and caches the name it returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    public class DataElementNode : TreeNode
    {
        private IDataElement _dataElement;
        private IParameter _parameter;
        /// <summary>
        /// Optional connector id, passed unchanged to ConnectionsModel.GetParamName.
        /// </summary>
        private int? _nConnector;
        private ISVNode _node;
        /// <summary>
        /// One entry per level of DataElementNode nesting, from the outermost element down to this
        /// node's own element; it stays null when the node has no parent.
        /// </summary>
        private IDataElement4[] _dataElementPath;
        private string _stDevPath;

        public DataElementNode(MappingViewModel model, TreeNode parent, ISVNode node, IParameter param, IDataElement dataElement, int? nConnector)
        {
            this.Model = model;
            this.ParentNode = parent;
            _node = node;
            _parameter = param;
            _dataElement = dataElement;
            _nConnector = nConnector;

            if (ParentNode != null)
            {
                // A nested element extends its parent's path by one: a parent path [a, b] with
                // element c gives [a, b, c]. The copy gives each node its own array, so a child
                // never writes into its parent's path.
                if (ParentNode is DataElementNode)
                {
                    DataElementNode parentDataElementNode = ParentNode as DataElementNode;
                    _dataElementPath = new IDataElement4[parentDataElementNode.DataElementPath.Length + 1];
                    parentDataElementNode.DataElementPath.CopyTo(_dataElementPath, 0);
                    // The as cast stores null in the slot when the element does not implement
                    // IDataElement4.
                    _dataElementPath[_dataElementPath.Length - 1] = dataElement as IDataElement4;
                }
                else
                {
                    // A parent of any other node type starts a new path holding only this element.
                    _dataElementPath = new IDataElement4[1];
                    _dataElementPath[0] = dataElement as IDataElement4;
                }
                // The node joins its parent only after its path is built, so its DataElementPath
                // is already complete whenever the parent's children are read.
                ParentNode.ChildNodes.Add(this);
            }
        }

        public int? ConnectorID
        {
            get { return _nConnector; }
        }

        public IDataElement DataElement
        {
            get { return _dataElement; }
        }
        
        public IParameter Parameter
        {
            get { return _parameter; }
        }

        public override object GetValue(int nColumnIndex)
        {
            // Column 0 is filled only for elements that carry an IoMapping; all other cells are an
            // empty string.
            if (nColumnIndex == 0 && _dataElement.IoMapping != null)
            {
                return new IconLabelTreeTableViewCellData(GetImage, _dataElement.IoMapping.IecAddress);
            } 
            else
            {
                return string.Empty;
            }
        }

        private System.Drawing.Image GetImage
        {
            get 
            {
                System.Drawing.Icon icon = null;
                // Leaves that are parameters get an input or output icon by ChannelType, other
                // leaves get the parameter icon, and elements with sub-elements get the structured
                // icon.
                if (!_dataElement.HasSubElements)
                {
                    if (_dataElement is IParameter)
                    {
                        if ((_dataElement as IParameter).ChannelType == ChannelType.Input)
                            icon = MiscHelpers.LoadIcon("InputChannelSmall.ico");
                        else
                            icon = MiscHelpers.LoadIcon("OutputChannelSmall.ico");
                    }
                    else
                        icon = MiscHelpers.LoadIcon("ParameterSmall.ico");
                }
                else
                    icon = MiscHelpers.LoadIcon("StructuredParameterSmall.ico");
                
                // Falls back to Empty.ico, and returns null only if that also fails to load.
                if (icon == null)
                    icon = MiscHelpers.LoadIcon("Empty.ico");
                if (icon != null)
                    return System.Drawing.Bitmap.FromHicon(icon.Handle);
                return null;
            }
        }

        public override string DevPath
        {
            get 
            {
                // A null or empty name from GetParamName is not kept, so it is asked for again on
                // the next read.
                if (string.IsNullOrEmpty(_stDevPath))
                    _stDevPath = ConnectionsModel.GetParamName(ProjectHandle, ObjectGuid, ConnectorID, Parameter.Id, DataElementPath);
                return _stDevPath;
            }
        }

        public IDataElement4[] DataElementPath
        {
            get { return _dataElementPath; }
        }

        public override Guid ObjectGuid
        {
            get { return _node.ObjectGuid; }
        }

        public override int ProjectHandle
        {
            get { return _node.ProjectHandle; }
        }
    }
}
