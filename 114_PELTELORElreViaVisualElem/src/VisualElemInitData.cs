/*
 * Carries the values a visual element receives in its Init call: a signature or type name, an
 * identifier, the owning object's Guid, a default-initialization flag and an optional sub-element
 * choice. VisualElemInitData stores them read-only from its constructor.
 * VisualElemInitDataWithRepository passes a null signature to the base and adds a type name
 * instead. SubElementType pairs an enum member name with a chosen enum value.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class VisualElemInitData : IVisualElemInitData
	{
		#region constructors

		public VisualElemInitData(ISignature signature, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
		{
			_signature = signature;
			_stIdentifier = stIdentifier;
			_owningObjectGuid = owningObjectGuid;
			_bInitByDefault = bInitByDefault;
			_subElementType = subElementType;
		}

		#endregion constructors


		#region IVisualElemInitData implementation
		
		public ISignature Signature
		{
			get
			{
				return _signature;
			}
		}
		
		public string Identifier
		{
			get
			{
				return _stIdentifier;
			}
		}
		
		public Guid OwningObjectGuid
		{
			get
			{
				return _owningObjectGuid;
			}
		}
		
		public bool InitByDefault
		{
			get
			{
				return _bInitByDefault;
			}
		}

		public ISubElementType SubElementType
		{
			get
			{
				return _subElementType;
			}
		}
		#endregion IVisualElemInitData implementation
		
		
		#region fields

		private ISignature _signature;
		private string _stIdentifier;
		private Guid _owningObjectGuid;
		private bool _bInitByDefault;
		private ISubElementType _subElementType;
		
		#endregion fields
	}
	
	internal class VisualElemInitDataWithRepository : VisualElemInitData, IVisualElemInitData2
	{
		#region constructors

		/// <summary>
		/// InputUtilities.GetObjectByType builds this with the installed element's type name, and
		/// passes a SubElementType only when that element lists sub-element types, otherwise null.
		/// </summary>
		public VisualElemInitDataWithRepository(string stType, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
			: base(null, stIdentifier, owningObjectGuid, bInitByDefault, subElementType)
		{
			_stType = stType;
		}

		#endregion constructors

		
		#region IVisualElemInitData2 members

		public string TypeName
		{
			get
			{
				return _stType;
			}
		}
		
		#endregion IVisualElemInitData2 members
		
		
		#region fields

		private string _stType;
		
		#endregion fields
	}
	
	internal class SubElementType : ISubElementType
	{
		#region constructors

		/// <summary>
		/// Neither string is checked, so either may be null, for example a null sub-element value
		/// passed into GetObjectByType.
		/// </summary>
		public SubElementType(string stEnumMemberName, string stEnumValue)
		{
			_stEnumMemberName = stEnumMemberName;
			_stEnumValue = stEnumValue;
		}

		#endregion constructors

		
		#region ISubElementType members

		public string EnumMemberName
		{
			get
			{
				return _stEnumMemberName;
			}
		}
		
		public string EnumValue
		{
			get
			{
				return _stEnumValue;
			}
		}
		
		#endregion ISubElementType members

		
		#region fields
		
		private string _stEnumMemberName;
		private string _stEnumValue;
		
		#endregion fields
	}
}
