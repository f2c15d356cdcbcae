namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Text;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	#region ArrayDataSourceDimension
	/// <summary>
	/// A dimension of an array data source node.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuidAttribute("{BC06ED39-6DE3-467D-ABD7-EB00DD6DF106}")]
	public class ArrayDataSourceDimension : GenericObject2, IArrayDataSourceDimension
	{		
		#region Fields.

		/// <summary>
		/// Bounds are stored as given; nothing checks that the lower bound does not exceed the
		/// upper one.
		/// </summary>
		[DefaultSerialization("LowBound")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private int _iLowerBound;

		[DefaultSerialization("UpBound")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private int _iUpperBound;

		#endregion
		#region Constructors/Destructors.
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArrayDataSourceDimension"/>
		/// class.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public ArrayDataSourceDimension()
		{
		}
		

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArrayDataSourceDimension"/>
		/// class.
		/// </summary>
		/// <param name="iLowerBound">The lower bounding value of the
		/// dimension.</param>
		/// <param name="iUpperBound">The upper bounding value of the
		/// dimension.</param>
		public ArrayDataSourceDimension(int iLowerBound, int iUpperBound)
		{
			_iLowerBound = iLowerBound;
			_iUpperBound = iUpperBound;
		}
		#endregion

		#region Properties.

		/// <summary>
		/// Gets the upper bound.
		/// </summary>
		/// <value>Upper bound.</value>
		public int UpperBound
		{
			get { return _iUpperBound;}
		}

		/// <summary>
		/// Gets the lower bound.
		/// </summary>
		/// <value>Lower bound.</value>
		public int LowerBound
		{
			get { return _iLowerBound;}
		}
		#endregion
	}
	#endregion

	#region ArrayDataSourceItem
	/// <summary>
	/// An item in the symbol source tree displayed by the data source editor.
	/// This item is used for program and function block array variables.
	/// </summary>
	[TypeGuidAttribute("{6903BEE6-51AC-4C2A-A7CC-5AC193218E44}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("ArrayDataSourceDimension: {Name}")]
	public class ArrayDataSourceItem : DataSourceItemBase, IArrayDataSourceItem
	{		
		#region Fields.
		/// <summary>
		/// Never null, so Type and Duplicate can loop over it without a check, even for an item
		/// loaded with no dimensions.
		/// </summary>
		[DefaultSerialization("Dimensions")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private ArrayDataSourceDimension[] _dimensions = new ArrayDataSourceDimension[0];

		[DefaultSerialization("BaseType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ClassDefault)]
		private string _stBaseType = string.Empty;

		#endregion
		#region Constructors/Destructors.

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArrayDataSourceItem"/>.
		/// </summary>
		/// <remarks>This constructor is necessary for deserialization. The
		/// only reason why this constructor exists is to set field values
		/// requiring non-null values.</remarks>
		public ArrayDataSourceItem()
		{
		}
		

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArrayDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="stBaseType">The base type.</param>
		/// <param name="lowerBounds">Lower bounds of all dimensions.</param>
		/// <param name="upperBounds">Upper bounds of all dimensions.</param>
		public ArrayDataSourceItem(string stName, string stQualifiedName, string stBaseType, int[] lowerBounds, int[] upperBounds)
			: base(stName, stQualifiedName, Guid.Empty)
		{
			if(lowerBounds == null)
				throw new ArgumentNullException("lowerBounds");

			if(upperBounds == null)
				throw new ArgumentNullException("upperBounds");

			// Bounds are paired by index, so both arrays must list the same number of dimensions.
			if(lowerBounds.Length != upperBounds.Length)
				throw new ArgumentException("inconsistent number of dimensions", "lowerBounds, upperBounds");
			
			// Checked after the base constructor, which has already thrown for a null name.
			if(stName == null)
				throw new ArgumentNullException("stName");

			if(stQualifiedName == null)
				throw new ArgumentNullException("stQualifiedName");

			if(stBaseType == null)
				throw new ArgumentNullException("stBaseType");
						
			ArrayList dimensions = new ArrayList(lowerBounds.Length);

			for(int i = 0; i < lowerBounds.Length; i++)
				dimensions.Add(new ArrayDataSourceDimension(lowerBounds[i], upperBounds[i]));

			this._dimensions = new ArrayDataSourceDimension[dimensions.Count] ;
			dimensions.CopyTo(_dimensions);
			this._stBaseType = stBaseType;
		}

		
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArrayDataSourceItem"/>
		/// class.
		/// </summary>
		/// <param name="icon">The icon.</param>
		/// <param name="stName">A name.</param>
		/// <param name="stQualifiedName">A qualified name.</param>
		/// <param name="stBaseType">The base type.</param>
		/// <param name="lowerBounds">Lower bounds of all dimensions.</param>
		/// <param name="upperBounds">Upper bounds of all dimensions.</param>
		public ArrayDataSourceItem(Icon icon, string stName, string stQualifiedName, string stBaseType, int[] lowerBounds, int[] upperBounds)
			: this(stName, stQualifiedName, stBaseType, lowerBounds, upperBounds)
		{
			// Not serialized: after loading, _stIcon is empty, so Icon returns null.
			_icon = icon;
		}
		#endregion
		#region Properties.
		/// <summary>
		/// Gets the array dimensions.
		/// </summary>
		/// <value>Array Dimensions.</value>
		public IArrayDataSourceDimension[] Dimensions
		{
			get { return _dimensions; }
		}
		

		/// <summary>
		/// Gets the array base type.
		/// </summary>
		/// <value>Base type.</value>
		public string BaseType
		{
			get { return _stBaseType; }
		}

	#endregion
		#region Methods for IDataSourceItem.
		/// <summary>
		/// Duplicates the ArrayDataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the ArrayDataSourceItem.</returns>
		public override IDataSourceItem Duplicate()
		{
			ArrayDataSourceItem duplicate = new ArrayDataSourceItem();
			
			// Each dimension is cloned so the duplicate shares no dimension objects with the
			// source.
			duplicate._dimensions = new ArrayDataSourceDimension[_dimensions.Length];
			for (int i = 0; i < _dimensions.Length; i++) 
				duplicate._dimensions[i] = (ArrayDataSourceDimension)_dimensions[i].Clone();

			duplicate._stBaseType = _stBaseType;
			DuplicateBase(duplicate);
			
			return duplicate;
		}


		/// <summary>
		/// Gets Html documentation for this <see
		/// cref="ArrayDataSourceItem"/>.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				StringBuilder htmlBuilder = new StringBuilder();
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
		/// Gets the Type acording to the variable.
		/// </summary>
		public override string Type
		{
			get 
			{
				StringBuilder sb = new StringBuilder();
				// Builds the declaration text, e.g. bounds 0..9 and 1..3 with base type INT give
				// "ARRAY [0..9, 1..3] OF INT".
				sb.Append("ARRAY [");
				for (int i = 0; i < _dimensions.Length; i++)
				{
					sb.AppendFormat("{0}..{1}", _dimensions[i].LowerBound, _dimensions[i].UpperBound);
					if (i < _dimensions.Length - 1)
						sb.Append(", ");
				}
				sb.AppendFormat("] OF {0}", _stBaseType);
				return sb.ToString();
			}
		}
		#endregion
	}
	#endregion
}
