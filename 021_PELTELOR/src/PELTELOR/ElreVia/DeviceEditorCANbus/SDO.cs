/*
 * Exposes an ODObject through the ISDO interface. Each property reads or writes a field of the
 * wrapped object directly, so changes are seen by anyone holding that same ODObject. The static
 * helpers convert in both directions. SDOToODObject copies the property values into a new ODObject
 * when given an ISDO that is not an SDO.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.EdsFiles;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	class SDO: ISDO
	{
		private ODObject _object;
		
		/// <summary>
		/// Starts with its own fresh ODObject.
		/// </summary>
		public SDO()
		{
			this._object = new ODObject();
		}
		
		/// <summary>
		/// Wraps the given object itself, so the SDO and the caller share one ODObject.
		/// </summary>
		public SDO(ODObject obj)
		{
			_object = obj;
		}
		
		internal ODObject ODObj
		{
			get 
			{ 
				return _object; 
			}
		}
		
		public bool AbortIfError
		{
			get
			{
				return _object.bAbortWhenError;
			}
			set
			{
				_object.bAbortWhenError = value;
			}
		}
		
		public string Comment
		{
			get
			{
				return _object.sComment;
			}
			set
			{
				_object.sComment = value;
			}
		}
		
		public TypeClass DataType
		{
			get
			{
				return _object.eDataType;
			}
			set
			{
				_object.eDataType = value;
			}
		}
		
		public uint Index
		{
			get
			{
				return _object.uiIndex;
			}
			set
			{
				_object.uiIndex = value;
			}
		}
		
		public uint JumpToLine
		{
			get
			{
				return _object.uiJumpLine;
			}
			set
			{
				_object.uiJumpLine = value;
			}
		}

		public bool JumpToLineIfError
		{
			get
			{
				return _object.bJumpLineWhenError;
			}
			set
			{
				_object.bJumpLineWhenError = value;
			}
		}
		
		public string Name
		{
			get
			{
				return _object.sName;
			}
			set
			{
				_object.sName = value;
			}
		}
		
		public ushort SubIndex
		{
			get
			{
				return _object.usSubIndex;
			}
			set
			{
				_object.usSubIndex = value;
			}
		}
		
		/// <summary>
		/// Setting SDOType.Null also sets the access rights to none. Any other value leaves the
		/// access rights unchanged.
		/// </summary>
		public SDOType Type
		{
			get
			{
				return _object.eSDOType;
			}
			set
			{
				_object.eSDOType = value;
				if(value == SDOType.Null)
					_object.eAccessRights = AccessType.none;
			}
		}
		
		public string Value
		{
			get
			{
				return _object.sValue;
			}
			set
			{
				_object.sValue = value;
			}
		}
		
		/// <summary>
		/// Needs an SDO instance. For any other ISDO the cast gives null, and reading ODObj then
		/// throws.
		/// </summary>
		internal static ODObject ISDOToODObject(ISDO sdo)
		{
			return (sdo as SDO).ODObj;
		}
		
		internal static SDO ODObjectToSDO(ODObject obj)
		{
			return new SDO(obj);
		}
		
		/// <summary>
		/// For a foreign ISDO, the new ODObject gets the ten ISDO property values. Its access
		/// rights are not set here.
		/// </summary>
		internal static ODObject SDOToODObject(ISDO sdo)
		{
			ODObject ret = null;
			if(sdo is SDO)
				ret = (sdo as SDO).ODObj;
			else
			{
				ret = new ODObject();
				ret.uiIndex = sdo.Index;
				ret.usSubIndex = sdo.SubIndex;
				ret.eDataType = sdo.DataType;
				ret.eSDOType = sdo.Type;
				ret.sName = sdo.Name;
				ret.sValue = sdo.Value;
				ret.sComment = sdo.Comment;
				ret.bAbortWhenError = sdo.AbortIfError;
				ret.bJumpLineWhenError = sdo.JumpToLineIfError;
				ret.uiJumpLine = sdo.JumpToLine;
			}
			return ret;
		}
	}
}
