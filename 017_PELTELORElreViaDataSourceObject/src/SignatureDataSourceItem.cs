namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Drawing;
	using System.Text;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;
	
	#region SignatureDataSourceItem
	/// <summary>
	/// An item in the symbol source tree displayed by the data source editor.
	/// This item is used for programs, function blocks and functions.
	/// </summary>
	[TypeGuid("{5E368E96-2033-4df7-B182-78073E229847}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("SignatureDataSourceItem: {Name}")]
	public class SignatureDataSourceItem : DataSourceItemBase , IStructuralDataSourceItem
	{		
		#region Fields.

		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private string _stType;

        /// <summary>
        /// Loaded once per type when the class is initialized; shared by all instances that have no
        /// object-specific icon.
        /// </summary>
        private static readonly Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(SignatureDataSourceItem), "PELTELOR.ElreVia.DataSourceObject.Resources.VarSmall.ico");
		#endregion
		#region Constructors/Destructors.
		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureDataSourceItem"/>
		/// class.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public SignatureDataSourceItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="signature">An ISignature implementation.</param>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="objectGuid">The guid of the POU this SignatureDataSourceItem represents.</param>
		public SignatureDataSourceItem(ISignature signature, string stName, string stQualifiedName, Guid objectGuid)
			: base(stName, stQualifiedName, objectGuid)
		{
			if(signature == null)
				throw new ArgumentNullException("signature");

			// Derived from the signature once; only the string is stored and serialized.
			_stType = Common.GetPOUTypeString(signature);

			// An empty guid means no project object exists to take an icon from, so the default
			// icon is used.
			if (objectGuid != Guid.Empty)
			{
				// The project handle is looked up from the library path, so icons of library POUs
				// come from their library project.
				_icon = Common.GetIcon(Utilities.FindProjectHandleFromLibraryPath(signature.LibraryPath), objectGuid);
			}

			if (_icon == null)
				_icon = SignatureDataSourceItem.DEFAULT_ICON;
		}
		#endregion

		#region Methods for IDataSourceItem.
		/// <summary>
		/// Duplicates the SignatureDataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the SignatureDataSourceItem.</returns>
		public override IDataSourceItem Duplicate()
		{
			SignatureDataSourceItem duplicate = new SignatureDataSourceItem();
			duplicate._stType = _stType;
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

		
		/// <summary>
		/// Builds Icon.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				// After loading, _icon is null because it is not serialized; it is rebuilt from
				// the primary project, which may differ from the library project used at
				// construction.
				if ( _icon == null && _guid != Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null) {
					_icon = Common.GetIcon(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guid);
				}
				if (_icon == null)
					_icon = SignatureDataSourceItem.DEFAULT_ICON;
				return _icon; 
			}
		}

		#endregion

		#region Type Methods
		/// <summary>
		/// Builds the type acording to the signature.
		/// </summary>
		public override string Type
		{
			get { return _stType; }
		}
		#endregion
	}
	#endregion
}
