namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Text;
    using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;

	#region VariableDataSourceItem
	/// <summary>
	/// An item in the symbol source tree displayed by the data source editor.
	/// This item is used for program and function block variables.
	/// </summary>
	[TypeGuid("{C0359B42-FC7E-458d-9ECA-B18954398C4C}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("VariableDataSourceItem: {Name}")]
	public class VariableDataSourceItem : DataSourceItemBase, IVariableDataSourceItem
	{		

		#region Fields.
		[DefaultSerialization("AccessRight")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private DataSourceAccessRights _accessRight;

		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private string _stType;

		[DefaultSerialization("TypeClass")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private TypeClass _tc;

		[DefaultSerialization("AddrInfo")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private SerializableAddressInfo _addrInfo;
		
		#endregion

		#region Constructors/Destructors.
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDataSourceItem"/>.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public VariableDataSourceItem()
		{
		}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="variable">A IVariable implementation.</param>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="addressInfo">The address info.</param>
		public VariableDataSourceItem(IVariable variable, string stName, string stQualifiedName, IAddressInfo addressInfo)
			: this(stName, stQualifiedName)
		{
			if(variable == null)
				throw new ArgumentNullException("variable");

			if(addressInfo == null)
				throw new ArgumentNullException("addressinfo");

			// Checked before any field is set, so an unsupported address info fails without
			// leaving a half-built item.
			if(!SerializableAddressInfoFactory.Singleton.CanCreate(addressInfo))
				throw new ArgumentException("addressinfo");

			// Type
			_stType = variable.Type.ToString();
			// The type class is kept separately so callers can branch on it without parsing the
			// type string.
			_tc = variable.Type.Class;

			// Address info
			_addrInfo = SerializableAddressInfoFactory.Singleton.Create(addressInfo);

			/*** Icon ****/
			_stIcon = Utilities.GetIconFromVariable(variable);
			// _stIcon is serialized, so the base Icon getter can reload this icon after
			// deserialization.
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), _stIcon);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDataSourceItem"/>
		/// class.
		/// </summary>
		/// <remarks>Ctor for array elements.</remarks>
		public VariableDataSourceItem(ArrayDataSourceItem parentItem, IType type, string stName, string stQualifiedName, IAddressInfo addressInfo)
			: this(stName, stQualifiedName)
		{
			/* !!! Code repetition (see other ctors). */
			if(addressInfo == null)
				throw new ArgumentNullException("addressinfo");
			// Unlike the variable constructor, a null type is allowed here and leaves Type and
			// TypeClass at their defaults.
			if(!SerializableAddressInfoFactory.Singleton.CanCreate(addressInfo))
				throw new ArgumentException("addressinfo");

			// Type
			if (type != null)
			{
				_stType = type.ToString();
				_tc = type.Class;
			}
			// Address info
			_addrInfo = SerializableAddressInfoFactory.Singleton.Create(addressInfo);

			/*** Icon ****/
			//set icon of parent array
			this._icon = parentItem.Icon;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDataSourceItem"/>
		/// class.
		/// </summary>
		/// <remarks>Ctor for array elements.</remarks>
		public VariableDataSourceItem(ArrayDataSourceItem parentItem, IType type, string stName, string stQualifiedName, bool bEmptyAddrInfo)
			: this(stName, stQualifiedName)
		{
			// bEmptyAddrInfo is not read; this overload always creates an empty address info.
			if (type != null)
			{
				_stType = type.ToString();
				_tc = type.Class;
			}
			//set icon of parent array
			this._icon = parentItem.Icon;
			// Address info
			_addrInfo = SerializableAddressInfoFactory.Singleton.CreateEmpty();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDataSourceItem"/>
		/// class.
		/// A symbol without a Var-declaration
		/// </summary>
		/// <param name="variable">A IVariable implementation.</param>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="bEmptyAddrInfo">Not evaluated; the address info is always empty.</param>
		public VariableDataSourceItem(IVariable variable, string stName, string stQualifiedName, bool bEmptyAddrInfo)
			: this(stName, stQualifiedName)
		{
			if (variable == null)
				throw new ArgumentNullException("variable");

			if (variable.Type == null)
				throw new ArgumentNullException("variable.Type");

			// Type
			_stType = variable.Type.ToString();
			_tc = variable.Type.Class;

			/*** Icon ****/
			_stIcon = Utilities.GetIconFromVariable(variable);
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), _stIcon);
			// Never null after any public constructor, which Duplicate relies on when cloning it.
			_addrInfo = SerializableAddressInfoFactory.Singleton.CreateEmpty();
		}
		

		private VariableDataSourceItem(string stName, string stQualifiedName)
			: base(stName, stQualifiedName, Guid.Empty)
		{
			// New variables start with no access rights until set by the caller.
			_accessRight = DataSourceAccessRights.None;
		}
		#endregion

		#region Methods for IDataSourceItem.
		/// <summary>
		/// Duplicates the VariableDataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the VariableDataSourceItem.</returns>
		public override IDataSourceItem Duplicate()
		{
			VariableDataSourceItem duplicate = new VariableDataSourceItem();

			duplicate._accessRight = _accessRight;
			duplicate._stType = _stType;
			duplicate._tc = _tc;
			// Cloned so the duplicate does not share address info with the source; this throws if
			// _addrInfo is null.
			duplicate._addrInfo = (SerializableAddressInfo)_addrInfo.Clone();
			DuplicateBase(duplicate);
			return duplicate;
		}


		/// <summary>
		/// Builds the html documentation.
		/// </summary>
		/// <value>The html documentation.</value>
		public override string HtmlDocumentation
		{
			get
			{
				StringBuilder htmlBuilder= new StringBuilder();
				htmlBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				htmlBuilder.Append("<HTML>");
				htmlBuilder.Append("<BODY FONT=\"Tahoma\">");
				htmlBuilder.Append(QualifiedName);
				htmlBuilder.Append("</BODY>");
				htmlBuilder.Append("</HTML>");
				return htmlBuilder.ToString();
			}
		}		
		#endregion

		#region Type Methods.
		/// <summary>
		/// Gets the type acording to the variable.
		/// </summary>
		public override string Type
		{
			get { return _stType; }
		}


		/// <summary>
		/// Gets a types class, if available.
		/// </summary>
		public TypeClass TypeClass
		{
			get{ return _tc; }
		}

		#endregion

		#region Address info.
		/// <summary>
		/// Gets or sets an IAdressInfo object.
		/// </summary>
		public IAddressInfo AddressInfo
		{
			get { return _addrInfo; }
			set 
			{
				// The value is converted to a serializable copy, so later changes to the passed
				// object do not reach this item.
				if (SerializableAddressInfoFactory.Singleton.CanCreate(value))
					_addrInfo = SerializableAddressInfoFactory.Singleton.Create(value);
				else
					throw new ArgumentException("AddressInfo");
			}
		}
		#endregion

		#region Access right.
		/// <summary>
		/// Gets or sets a value indicating the access rights of this <see
		/// cref="VariableDataSourceItem"/>.
		/// </summary>
		public DataSourceAccessRights AccessRight
		{
			get { return _accessRight; }
			set { _accessRight = value; } 
		}
		#endregion
	}
	#endregion
}
