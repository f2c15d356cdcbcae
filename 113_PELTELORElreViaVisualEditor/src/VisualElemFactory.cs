/*
 * Builds visual elements by asking the component manager for a generic visual element component
 * and configuring it through an init-data object passed to its Init. One Create overload starts
 * from a signature. The other starts from an element identification and passes its type name, an
 * id and hotkey objects, with the signature left null. SubElementType carries an optional enum
 * member/value pair inside the init data. A separate comparer orders identification objects by
 * their sort flag.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualObject;
  using PELTELOR.ElreVia.Core.Components;

	public class VisualElemFactory
	{
    /// <summary>
    /// Component type id given to ComponentManager.Singleton.CreateInstance by both Create
    /// overloads; the result is cast to IVisualElem, so the registered component must implement
    /// that interface or the cast throws InvalidCastException.
    /// </summary>
    private static readonly Guid GUID_GENERICVISUALELEM = new Guid("{F86C2928-8614-4cca-824B-E819AC4D58C4}");
    public const string GroupBoxElementName = "GroupBox";
		public const string GroupElementName = "Group";
		public const string GroupElementTypeName = "VisuFbGroup";

		/// <summary>
		/// Nothing here is checked for null; every argument is stored unchanged in a
		/// VisualElemInitData, and Init is called before the element is returned.
		/// </summary>
		public IVisualElem Create(ISignature signature, string stIdentifier, int iProjectHandle, Guid owningObject,
			bool bInitByDefault, ISubElementType subElementType)
		{
            IVisualElem visualElem = (IVisualElem)ComponentManager.Singleton.CreateInstance(GUID_GENERICVISUALELEM);
            
            IVisualElemInitData vizElemInitData = new VisualElemInitData(signature, stIdentifier, iProjectHandle,
				owningObject, bInitByDefault, subElementType);
			visualElem.Init(vizElemInitData);
			return visualElem;
		}

		public IVisualElem Create(IVisualElementIdentification element, string stIdent, int nId, int iProjectHandle,
			Guid owningObject, bool bInitByDefault, string stSubElement, IAvailableHotkeysProvider hotkeysProvider,
			IHotkeysConfiguration hotkeysConfig)
		{
			// The check runs before any component is created, because element is dereferenced for
			// SubElementMember and TypeName.
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
            IVisualElem visualElem = (IVisualElem)ComponentManager.Singleton.CreateInstance(GUID_GENERICVISUALELEM);
            
            // A null stSubElement means no sub-element type is passed on; otherwise the value is
            // paired with the element's SubElementMember, e.g. stSubElement "Top" gives
            // SubElementType(element.SubElementMember, "Top").
            SubElementType subElementType = stSubElement == null ? null :
				new SubElementType(element.SubElementMember, stSubElement);


			// This init data identifies the element by type name instead of by signature; its base
			// signature is always null.
			IVisualElemInitData vizElemInitData = new VisualElemInitDataWithRepository(element.TypeName, stIdent, nId,
				iProjectHandle, owningObject, bInitByDefault, subElementType, hotkeysProvider, hotkeysConfig);
			visualElem.Init(vizElemInitData);
			return visualElem;
		}
	}

	/// <summary>
	/// Holds the constructor values unchanged and exposes them read-only; no argument is validated,
	/// so null signature, identifier or sub-element type pass straight through to Init.
	/// </summary>
	public class VisualElemInitData : IVisualElemInitData
	{
		private ISignature _signature;
		private string _stIdentifier;
		private int _iProjectHandle;
		private Guid _owningObjectGuid;
		private bool _bInitByDefault;
		private ISubElementType _subElementType;

		public VisualElemInitData(ISignature signature, string stIdentifier, int iProjectHandle, Guid owningObjectGuid,
			bool bInitByDefault, ISubElementType subElementType)
		{
			_signature = signature;
			_stIdentifier = stIdentifier;
			_iProjectHandle = iProjectHandle;
			_owningObjectGuid = owningObjectGuid;
			_bInitByDefault = bInitByDefault;
			_subElementType = subElementType;
		}

		public ISignature Signature
		{
			get { return _signature; }
		}

		public string Identifier
		{
			get { return _stIdentifier; }
		}

		public Guid OwningObjectGuid
		{
			get { return _owningObjectGuid; }
		}

		public int ProjectHandle
		{
			get { return _iProjectHandle; }
		}

		public bool InitByDefault
		{
			get { return _bInitByDefault; }
		}

		public ISubElementType SubElementType
		{
			get { return _subElementType; }
		}
	}


	/// <summary>
	/// Adds type name, id and hotkey objects to the base data and implements IVisualElemInitData5;
	/// Signature is always null for this type.
	/// </summary>
	public class VisualElemInitDataWithRepository : VisualElemInitData, IVisualElemInitData5
	{
		private string _stType;
		private int _nId;
		private IAvailableHotkeysProvider _hotkeysProvider;
		private IHotkeysConfiguration _hotkeysConfig;

		public VisualElemInitDataWithRepository(string stType, string stIdentifier, int nId, int iProjectHandle, 
			Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType,
			IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
			: base(null, stIdentifier, iProjectHandle, owningObjectGuid, bInitByDefault, subElementType)
		{
			_stType = stType;
			_nId = nId;
			_hotkeysProvider = hotkeysProvider;
			_hotkeysConfig = hotkeysConfig;
		}

		public string TypeName
		{
			get { return _stType; }
		}

		public int Id
		{
			get { return _nId; }
		}

		/// <summary>
		/// Exposed as object, so callers must cast back to IAvailableHotkeysProvider; the value may
		/// be null if none was supplied.
		/// </summary>
		public object AvailableHotkeysProvider
		{
			get { return _hotkeysProvider; }
		}

		public object HotkeysConfiguration
		{
			get { return _hotkeysConfig; }
		}
	}


	/// <summary>
	/// Immutable pair of an enum member name and the chosen value for it; neither string is
	/// checked.
	/// </summary>
	public class SubElementType : ISubElementType
	{
		private string _stEnumMemberName;
		private string _stEnumValue;

		public SubElementType(string stEnumMemberName, string stEnumValue)
		{
			_stEnumMemberName = stEnumMemberName;
			_stEnumValue = stEnumValue;
		}

		public string EnumMemberName
		{
			get { return _stEnumMemberName; }
		}

		public string EnumValue
		{
			get { return _stEnumValue; }
		}
	}

	/// <summary>
	/// Orders IVisualElementIdentification4 objects by the integer returned from GetSortFlag,
	/// lowest first.
	/// </summary>
	class VisualElementIdentification4Comparer : IComparer
	{
		private static VisualElementIdentification4Comparer _instance = null;

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		internal static VisualElementIdentification4Comparer Instance
		{
			get 
			{
				if (null == _instance)
				{
					_instance = new VisualElementIdentification4Comparer();
				}
				return _instance; 
			}
		}

		private VisualElementIdentification4Comparer()
		{
		}

		/// <summary>
		/// Returns -1, 0 or 1 from the two sort flags, e.g. flags 2 and 5 give -1 and 5 and 2 give
		/// 1. Equal flags, null, or any argument that does not implement
		/// IVisualElementIdentification4 give 0.
		/// </summary>
		public int Compare(object x, object y)
		{
			int nRet = 0;
			if (x is IVisualElementIdentification4 && y is IVisualElementIdentification4)
			{
				IVisualElementIdentification4 identX = (IVisualElementIdentification4) x;
				IVisualElementIdentification4 identY = (IVisualElementIdentification4) y;
				int xFlag = identX.GetSortFlag();
				int yFlag = identY.GetSortFlag();
				if (xFlag < yFlag)
				{
					nRet = -1;
				}
				else if (xFlag > yFlag)
				{
					nRet = 1;
				}
			}
			return nRet;
		}
	}


}
