/*
 * Builds a read-only tree of IDN items for a selection table and gives the selection editors
 * access to the device's parameter set through its first connector. A node joins its parent's
 * child list when it is constructed, so the tree is built by creating each child with its parent.
 * Each column index maps to one text field of the item, and no cell can be edited.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3{using System;using System.Collections;using System.Collections.Generic;using System.ComponentModel;using System.Drawing;using System.Reflection;using System.Resources;using System.Windows.Forms;using PELTELOR.ElreVia.Controls;using PELTELOR.ElreVia.Controls.Controls;using PELTELOR.ElreVia.Core;using PELTELOR.ElreVia.Core.OnlineHelp;using PELTELOR.ElreVia.Core.LanguageModel;using PELTELOR.ElreVia.DeviceObject;using PELTELOR.ElreVia.DeviceEditor;using PELTELOR.ElreVia.OnlineUI;
/// <summary>
/// Only the help topic and a parameterless constructor are added; all behaviour comes from
/// ModuleIDNSelect.
/// </summary>
[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave_parameter.htm")]public class SlaveIDNSelect:ModuleIDNSelect{public SlaveIDNSelect(){}}
[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_drive_inoutputs.htm")]public class DriveIDNSelect:ModuleIDNSelect{public DriveIDNSelect(){}}
/// <summary>
/// Both arguments are cast to IDNSelectNode, and a null on either side counts as equal. Nodes are
/// ordered by their unsigned binary IDN, for example 5 against 12 gives -1. Returning -1, 0 or 1
/// avoids the wraparound that subtracting two uints would cause.
/// </summary>
class IDNSourceComparer:IComparer{public int Compare(object x,object y){IDNSelectNode oSourceX=(IDNSelectNode)x;IDNSelectNode oSourceY=(IDNSelectNode)y;if(oSourceX==null||oSourceY==null){return 0;}uint intX=oSourceX.ItemData.EIDN.Bin;uint intY=oSourceY.ItemData.EIDN.Bin;if(intY==intX){return 0;}if(intX<intY){return-1;}return 1;}}
/// <summary>
/// A node without a parent becomes its own root; any other node appends itself to its parent's
/// children, so child order follows creation order.
/// </summary>
class IDNSelectNode:ITreeTableNode{private const int COLUMN_INDEX=0;private const int COLUMN_NAME=1;private const int COLUMN_TYPE=2;private const int COLUMN_DEFAULT=3;private const int COLUMN_MINIMUM=4;private const int COLUMN_MAXIMUM=5;private const int COLUMN_UNIT=6;ArrayList _children=new ArrayList();IDNITEM _node;public IDNITEM ItemData{get{return _node;}}SercosIDNSelectModel _model;IDNSelectNode _root;IDNSelectNode _parent;public IDNSelectNode(IDNITEM item,SercosIDNSelectModel model,IDNSelectNode parent){if(parent==null){_root=this;}else{parent._children.Add(this);}this._node=item;this._model=model;this._parent=parent;}public object GetValue(int nColumnIndex){ILanguageModelConverter oConv=SystemInstances.LanguageModelMgr.GetConverterToIEC(true,true,DisplayMode.Compact);switch(nColumnIndex)
{case COLUMN_INDEX:
return _node.EIDN.ToString();
case COLUMN_NAME:
return _node.stName;
case COLUMN_TYPE:
return _node.stDataType;
case COLUMN_DEFAULT:
return _node.stDefault;
case COLUMN_MINIMUM:
return _node.stMinimum;
case COLUMN_MAXIMUM:
return _node.stMaximum;
case COLUMN_UNIT:
return _node.stDimension;
// Any index outside 0 to 6 throws.
default:
// SetValue always throws, matching IsEditable's false. SwapChildren does nothing, so child order
// stays fixed. GetChild returns null for an index past the end.
throw new ArgumentOutOfRangeException("nColumnIndex");}}public bool HasChildren{get{return ChildCount>0;}}public int ChildCount{get{return _children.Count;}}public void SetValue(int nColumnIndex,object value){throw new InvalidOperationException("This cell is read-only.");}public int GetIndex(ITreeTableNode node){return _children.IndexOf(node);}public void SwapChildren(int nIndex1,int nIndex2){}public ITreeTableNode GetChild(int nIndex){if(nIndex<_children.Count){return(ITreeTableNode)_children[nIndex];}else{return null;}}public bool IsEditable(int nColumnIndex){return false;}public ITreeTableNode Parent{get{return null;}}}
/// <summary>
/// GetParameterSet returns null when there is no device object. If GetHost cannot reach a host
/// through the first connector, any exception is swallowed and the device object itself is
/// returned.
/// </summary>
class DeviceParameterSetProvider:IParameterSetProvider{IDeviceEditorFrame _deviceEditor;public DeviceParameterSetProvider(IDeviceEditorFrame deviceEditor){_deviceEditor=deviceEditor;}public IParameterSet GetParameterSet(bool bToModify){IDeviceObject deviceObject=_deviceEditor.GetDeviceObject(bToModify);return deviceObject==null?null:deviceObject.Connectors[0].HostParameterSet;}public IDeviceObject GetHost(){try{IConnector3 connector=(IConnector3)_deviceEditor.GetDeviceObject(false).Connectors[0];return connector.GetHost();}catch{}return _deviceEditor.GetDeviceObject(false);}}
}
