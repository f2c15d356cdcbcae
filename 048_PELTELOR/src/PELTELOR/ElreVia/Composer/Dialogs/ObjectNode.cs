/*
 * Defines three tree-node kinds for a mapping tree: project objects, data elements under a device
 * parameter, and I/O declarations of a module instance. Each constructor attaches the node to its
 * parent's ChildNodes when a parent is given. Every node forwards ObjectGuid and ProjectHandle to
 * the wrapped ISVNode. Column 0 shows an icon and a label, and every other column shows an empty
 * string. Lookups through SystemInstances.ObjectMgr, such as object type, embedded types, dotted
 * path and module mapping, run lazily on first access and are cached in fields.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Plugins;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer.Dialogs
{
	//represents a node which is an object within the object list
	public class ObjectNode: TreeNode
	{
		/// <summary>
		/// The source entry for this node; every object-manager lookup here uses its ProjectHandle
		/// and ObjectGuid.
		/// </summary>
		ISVNode _node=null;
    /// <summary>
    /// Cache for ObjectType; it stays null, and is never queried, while the node's ObjectGuid is
    /// Guid.Empty.
    /// </summary>
    private Type _objectType = null;
    private Type[] _embeddedObjectTypes = null;
    /// <summary>
    /// Cached dotted full name; a null or empty result is recomputed on the next read rather than
    /// kept.
    /// </summary>
    private string _stDevPath = null;

		/// <summary>
		/// A null parent leaves the node unattached; otherwise the node adds itself to the parent's
		/// children, so nodes must be created parent-first.
		/// </summary>
		public ObjectNode(TreeNode parent, ISVNode node)
		{
			this.ParentNode = parent;
			_node=(ISVNode)node;
			if (this.ParentNode != null)
			{
				this.ParentNode.ChildNodes.Add(this);
			}
		}

		public override Object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
        // The stub is fetched again on every call for column 0 and is not cached, unlike
        // ObjectType.
        IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);

        return new IconLabelTreeTableViewCellData(GetImage(mos), GetObjectName(mos));
			}
			return string.Empty;
		}

    public override Type ObjectType
    {
      get
      {
        // The Guid.Empty test keeps a node without an object from querying the object manager;
        // once a type is found it is reused.
        if (_objectType == null && Guid.Empty != _node.ObjectGuid)
        {
          IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);
          _objectType = mos.ObjectType;
        }
        return _objectType;
      }
    }

    public override Type[] EmbeddedObjectTypes
    {
      get
      {
        if (_embeddedObjectTypes == null && Guid.Empty != _node.ObjectGuid)
        {
          IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);
          _embeddedObjectTypes = mos.EmbeddedObjectTypes;
        }
        return _embeddedObjectTypes;
      }
    }

		public override string OrgName
		{
			get
			{
        return _node.Name;
			}
		}

		/// <summary>
		/// Tries the richer IFrame2 complex icon first, without and then with the second flag, and
		/// falls back to GetIcon converted to a bitmap. Null results only if every source yields
		/// nothing.
		/// </summary>
		private static Image GetImage(IMetaObjectStub mos)
		{
			IFrame frame = SystemInstances.Engine.Frame;
			// The is-test also rejects a null frame, so no host frame goes straight to the
			// plain-icon fallback.
			if (frame != null && frame is IFrame2)
			{
				IFrame2 frame2 = frame as IFrame2;
				Image img = frame2.GetComplexIconForObject(mos, false);
				if (img != null)
				{
					return img;
				}
				else
				{
					img = frame2.GetComplexIconForObject(mos, true);
					if (img != null)
					{
						return img;
					}
				}
			}

			Icon icon = GetIcon(mos);
			if (icon != null)
			{
				return Bitmap.FromHicon(icon.Handle);
			}

			return null;
		}

		/// <summary>
		/// Same false-then-true order as GetImage, ending with the bundled Empty.ico when the frame
		/// has no icon or there is no frame.
		/// </summary>
		private static Icon GetIcon(IMetaObjectStub mos)
		{
			IFrame frame = SystemInstances.Engine.Frame;
			Icon icon = frame != null ? frame.GetIconForObject(mos, false) : null;
			if (icon == null && frame != null)
			{
				icon = frame.GetIconForObject(mos, true);
			}
			if (icon == null)
			{
				icon = MiscHelpers.LoadIcon("Empty.ico");
			}
			return icon;
		}

		/// <summary>
		/// Objects whose type implements IHasLocalizedDisplayName are opened for reading to get
		/// their localized name; all others use the stub's Name without loading the object.
		/// </summary>
		private static string GetObjectName(IMetaObjectStub mos)
		{
			if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
			{
				return ((IHasLocalizedDisplayName)SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).LocalizedDisplayName;
			}
			return mos.Name;
		}

		#region IChannelItemHost Members

    public override string DevPath
    {
      get
      {
        if (String.IsNullOrEmpty(_stDevPath))
        {
          _stDevPath = SystemInstances.ObjectMgr.GetDottedFullName(_node.ProjectHandle, _node.ObjectGuid);
        }

        return _stDevPath;
      }
    }

    public override Guid ObjectGuid
		{
			get
			{
				return _node.ObjectGuid;
			}
		}

		public override int ProjectHandle
		{
			get
			{
				return _node.ProjectHandle;
			}
		}

		#endregion

		#region ILookUpItem Members

		public override int Index
		{
			get
			{
				return _node.Index;
			}
		}

		#endregion
	}

	//represents a node which is a data element within an InfoTreeDevice
	public class DataElementNode: TreeNode
	{
		IDataElement _dataElement=null;
		IParameter _parameter=null;
		/// <summary>
		/// Connector number, nullable; it is only passed through to ConnectorID and into the path
		/// built for DevPath.
		/// </summary>
		int? _nConnector=null;
		ISVNode _node=null;
		/// <summary>
		/// Chain of data elements from the topmost DataElementNode ancestor down to this node's
		/// element.
		/// </summary>
		IDataElement4[] _dataElementPath;
    private string _stDevPath = null;

		/// <summary>
		/// With a null parent neither the path is built nor is the node attached, so
		/// DataElementPath stays null.
		/// </summary>
		public DataElementNode(MappingViewModel model, TreeNode parent, ISVNode node, IParameter param, IDataElement dataElement, int? nConnector)
		{
			Model = model;
			this.ParentNode = parent;
			_node = (ISVNode)node;
			this._parameter = param;
			this._dataElement = dataElement;
			this._nConnector = nConnector;
			if (this.ParentNode != null)
			{
				// A data-element parent passes on its chain plus this element: parent path [A, B]
				// and element C give a length-3 array [A, B, C]. Any other parent type starts a
				// fresh one-element chain.
				if (this.ParentNode is DataElementNode)
				{
					//copy parent path
					DataElementNode parentNode = this.ParentNode as DataElementNode;
					this._dataElementPath = new IDataElement4[parentNode.DataElementPath.Length + 1];
					parentNode.DataElementPath.CopyTo(this._dataElementPath, 0);
					// The as-cast stores null in the path when the element does not implement
					// IDataElement4.
					this._dataElementPath[this._dataElementPath.Length - 1] = (dataElement as IDataElement4);
				}
				else
				{
					//create new path
					this._dataElementPath = new IDataElement4[1];
					this._dataElementPath[0] = (dataElement as IDataElement4);
				}
				this.ParentNode.ChildNodes.Add(this);
			}
		}

		public int? ConnectorID
		{
			get
			{
				return _nConnector;
			}
		}

	  public IDataElement DataElement
	  {
	    get
	    {
				return _dataElement;
	    }
	  }

		public IParameter Parameter
		{
			get
			{
				return _parameter;
			}
		}

		public override Object GetValue(int nColumnIndex)
		{
			// Only mapped elements get a label, namely their IEC address; an element without
			// IoMapping shows an empty cell.
			if (nColumnIndex == 0 && this._dataElement.IoMapping != null)
			{        
				return new IconLabelTreeTableViewCellData(GetImage, this._dataElement.IoMapping.IecAddress);
			}

			return string.Empty;
		}

		/// <summary>
		/// Rebuilt on each read. Leaf parameters get an input or output channel icon, other leaves
		/// a parameter icon, elements with sub-elements a structured icon, and Empty.ico when
		/// loading fails.
		/// </summary>
		private Image GetImage
		{
			get
			{
				Icon icon = null;
				if (!_dataElement.HasSubElements)
				{
          if (_dataElement is IParameter)
          {
            // Any ChannelType other than Input, not only Output, gets the output icon.
            if ((_dataElement as IParameter).ChannelType == ChannelType.Input)
            {
              icon = MiscHelpers.LoadIcon("InputChannelSmall.ico");
            }
            else
            {
              icon = MiscHelpers.LoadIcon("OutputChannelSmall.ico");
            }
          }
          else
          {
            icon = MiscHelpers.LoadIcon("ParameterSmall.ico");
          }
				}
				else
				{
					icon = MiscHelpers.LoadIcon("StructuredParameterSmall.ico");
				}
				if (icon == null)
				{
					icon = MiscHelpers.LoadIcon("Empty.ico");
				}
				if (icon != null)
				{
					return Bitmap.FromHicon(icon.Handle);
				}
				return null;
			}
		}

		#region IChannelItemHost Members

    public override string DevPath
    {
      get
      {
        // Built once by the path helper from connector, parameter id and element chain; an empty
        // result is recomputed on the next read.
        if (String.IsNullOrEmpty(_stDevPath))
        {
          //we use a static method defined in ConnectionsModel to build the full path indipendently from the TreeNode
          _stDevPath = ConnectionsModel.GetParamName(ProjectHandle, ObjectGuid, ConnectorID, Parameter.Id, DataElementPath);
        }

        return _stDevPath;
      }
    }

    public IDataElement4[] DataElementPath
    {
      get
      {
        return _dataElementPath;
      }
    }

    public override Guid ObjectGuid
		{
			get
			{
				return _node.ObjectGuid;
			}
		}

		public override int ProjectHandle
		{
			get
			{
				return _node.ProjectHandle;
			}
		}

		#endregion
	}
	//represents a node which is a declaration of a ComposerModule
	public class ComposerNode : TreeNode
	{
		/// <summary>
		/// Cached mapping of the declaration; it remains null when the search found nothing.
		/// </summary>
		IIoMapping _mapping = null;
		/// <summary>
		/// Set before searching, so a failed search, such as a deleted module or no matching
		/// DeclId, is never repeated for this node.
		/// </summary>
		bool _bMappingSearch = false;
		IModuleIoDecl _ioDecl = null;
		ISVNode _node = null;
    private string _stDevPath = null;

		public ComposerNode(MappingViewModel model, TreeNode parent, ISVNode node, IModuleIoDecl ioDecl)
		{
			Model = model;
			_node = (ISVNode)node;
			_ioDecl = ioDecl;
			this.ParentNode = parent;
			if (this.ParentNode != null)
			{
				this.ParentNode.ChildNodes.Add(this);
			}
		}

		/// <summary>
		/// Gets the connection of this declaration.
		/// </summary>
		public IIoConnection Connection
		{
			get
			{
				// Without a mapping, a new IoMissingConnection is returned on each read instead of
				// null, so callers need no null check.
				if (FindMapping == null)
				{
					return new IoMissingConnection();
				}
				else
				{
					return FindMapping.Connection;
				}
			}
		}

		/// <summary>
		/// Gets (searching the first time it is called) the mapping of this declaration.
		/// </summary>
		public IIoMapping FindMapping
		{
			get
			{
				if (_mapping == null && !_bMappingSearch) //do search only once
				{
					_bMappingSearch = true;//indicate that search is done
					// If the module object is gone or is not an IModuleInstanceObject, the search
					// ends with no mapping, and the flag keeps it that way.
					if (SystemInstances.ObjectMgr.ExistsObject(_node.ProjectHandle, _node.ObjectGuid))//check if node (composer module) exists and retrieve it
					{
						IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(_node.ProjectHandle, _node.ObjectGuid);
						IModuleInstanceObject module = mo.Object as IModuleInstanceObject;
						if (module != null)
						{
							foreach (IIoMapping mapping in ((IModuleInstance)module).IoMapping)//do a search within mappings
							{
								// Matching is by declaration id, and the first mapping with that
								// DeclId wins.
								if (mapping.DeclId == _ioDecl.Id)
								{
									_mapping = mapping;//mapping found
									break;
								}
							}
						}
					}
				}
				return _mapping;
			}
		}

		public IModuleIoDecl IoDecl
		{ 
			get
			{
			  return _ioDecl;
			}
		}

    public override Object GetValue(int nColumnIndex)
    {
			// Nodes created without a declaration render an empty cell.
			if (nColumnIndex == 0 && _ioDecl != null)
      {
        return new IconLabelTreeTableViewCellData(GetImage, _ioDecl.Id);
      }
      return string.Empty;
    }

		private Image GetImage
		{
			get
			{
				Icon icon = null;       
				if (_ioDecl != null)
				{
					// Every direction other than Input shows the output-channel icon.
					if (_ioDecl.Dir == EModuleIo.Input)
					{
						icon = MiscHelpers.LoadIcon("InputChannelSmall.ico");
					}
					else
					{
						icon = MiscHelpers.LoadIcon("OutputChannelSmall.ico");
					}
				}
				if (icon == null)
				{
					icon = MiscHelpers.LoadIcon("Empty.ico");
				}
				if (icon != null)
				{
					return Bitmap.FromHicon(icon.Handle);
				}
				return null;
			}
		}

		#region IChannelItemHost Members

    public override string DevPath
    {
      get
      {
        if (String.IsNullOrEmpty(_stDevPath))
        {
          // The module's dotted name joined to the declaration id, for example "App.Mod" and id
          // "x" give "App.Mod.x".
          _stDevPath = SystemInstances.ObjectMgr.GetDottedFullName(_node.ProjectHandle, _node.ObjectGuid) + "." + _ioDecl.Id;
        }

        return _stDevPath;
      }
    }

    public override Guid ObjectGuid
		{
			get
			{
				return _node.ObjectGuid;
			}
		}

		public override int ProjectHandle
		{
			get
			{
				return _node.ProjectHandle;
			}
		}

		#endregion
	}
}
