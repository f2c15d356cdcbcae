using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Predifened elementary types IEC type.
	/// </summary>
	class IECType : IIECType
	{
		private IType m_t;

		public IECType( IType t )
		{
			if (t==null)
				throw new ArgumentNullException("t");
			this.m_t = t;
		}

		#region IIECType Members

		/// <summary>
		/// Short name.
		/// </summary>
		public string Name
		{
			get { return m_t.ToString(); }
		}

		/// <summary>
		/// Return the qualified name as valid in the context of a specific application
		/// </summary>
		public string GetQualifiedName(int nProj, Guid gdApp )
		{
			// Elementary types need no namespace, so the project and application are ignored.
			return Name;
		}

		/// <summary>
		/// Get the underlying LMM type.
		/// </summary>
		public IType LMMType
		{
			get { return this.m_t; }
		}

		/// <summary>
		/// Get the printable name for debugging
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		#endregion
	}



	/// <summary>
	/// Pointer to another type. Implements IIECType and IIECPointerType.
	/// </summary>
	class IECPointerType : IIECType, IIECPointerType
	{
		private ISourcePos m_pos;
		private IPointerType m_tp;
		
		public IECPointerType( ISourcePos pos, IPointerType tp )
		{
			if (pos==null || tp == null)
				throw new ArgumentNullException();
			
			m_pos = pos;
			m_tp = tp;
		}

		#region IIECType Members

		/// <summary>
		/// Short name.
		/// </summary>
		public string Name
		{
			get { return m_tp.ToString(); }
		}

		/// <summary>
		/// Return the qualified name as valid in the context of a specific application
		/// </summary>
		public string GetQualifiedName(int nProj, Guid gdApp)
		{
			// Example: POINTER TO a user type that resolves to namespace N gives "POINTER TO N.T";
			// the prefix follows the base type recursively.
			return "POINTER TO " + Base.GetQualifiedName( nProj, gdApp );
		}

		#endregion

		#region IIECPointerType Members

		/// <summary>
		/// Get the referenced type of the pointer.
		/// </summary>
		public IIECType Base
		{
			get { return Var.ConvertType( this.m_pos, m_tp.Base ); }
		}

		/// <summary>
		/// Get the underlying LMM type.
		/// </summary>
		public IType LMMType
		{
			get { return this.m_tp; }
		}
		
		/// <summary>
		/// Get the printable name for debugging
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
		#endregion
	}


	/// <summary>
	/// Array of another type. Implements IIECType and IIECArrayType.
	/// </summary>
	class IECArrayType : IIECType, IIECArrayType
	{
		private ISourcePos m_pos;
		private IArrayType m_ta;

		public IECArrayType( ISourcePos pos, IArrayType ta )
		{
			if (pos == null || ta == null)
				throw new ArgumentNullException();

			m_pos = pos;
			m_ta = ta;
		}

		#region IIECType Members

		/// <summary>
		/// Short name.
		/// </summary>
		public string Name
		{
			get { return this.m_ta.ToString(); }
		}

		/// <summary>
		/// Return the qualified name as valid in the context of a specific application
		/// </summary>
		public string GetQualifiedName(int nProj, Guid gdApp )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			foreach (IArrayDimension dim in m_ta.Dimensions)
			{
				// Bounds are printed from their expressions, e.g. "[0..9, 1..3]" for a
				// two-dimensional array.
				if (sb.Length > 0)
					sb.Append( ", " );
				sb.AppendFormat( "{0}..{1}", dim.LowerBorder.ToString(), dim.UpperBorder.ToString() );
			}

			// Example: "ARRAY[0..9] OF INT". The element type is qualified with the same project
			// and application.
			return string.Format( "ARRAY[{0}] OF {1}", sb.ToString(), Base.GetQualifiedName( nProj, gdApp ) );
		}

		#endregion

		#region IIECArrayType Members

		/// <summary>
		/// Get the underlying LMM type.
		/// </summary>
		public IType LMMType
		{
			get { return this.m_ta; }
		}

		/// <summary>
		/// Get base type of the array ("mother" type).
		/// </summary>
		public IIECType Base
		{
			get { return Var.ConvertType( this.m_pos, this.m_ta.Base ); }
		}

		/// <summary>
		/// A list of ranges (dimensions) of this array.
		/// </summary>
		public IList<IArrayRange> Ranges
		{
			get
			{
				// The cast assumes Fun.Map returns a list; bounds stay expressions and are not
				// evaluated.
				return (IList<IArrayRange>)Fun.Map<IArrayDimension, IArrayRange>( ( d ) => new ArrayRange( d.LowerBorder, d.UpperBorder ) as IArrayRange, m_ta.Dimensions );
			}
		}

		#endregion
	}



	/// <summary>
	/// Holds unevaluated bound expressions; either may be whatever the array dimension supplied.
	/// </summary>
	class ArrayRange : IArrayRange
	{
		private IExpression m_eLower;
		private IExpression m_eUpper;

		public ArrayRange( IExpression eLower, IExpression eUpper )
		{
			this.m_eLower = eLower;
			this.m_eUpper = eUpper;
		}

		#region IArrayRange Members

		/// <summary>
		/// Return the expression that denotes the lower bound.
		/// </summary>
		public IExpression Lower
		{
			get { return m_eLower; }
		}

		/// <summary>
		/// Return the expression that denotes the upper bound.
		/// </summary>
		public IExpression Upper
		{
			get { return m_eUpper; }
		}

		#endregion
	}






	/// <summary>
	/// Absolute (namespace wise) qualified name of an IEC type.
	/// </summary>
	class IECUserDefType : IIECUserDefType, IIECType
	{
		private ISourcePos m_pos;
		private string m_stName;
		private IUserdefType2 m_tud;

		public IECUserDefType( ISourcePos pos, string stName, IUserdefType2 tud )
		{
			// No null checks here: a fallback type may carry a position with an empty GUID.
			m_pos = pos;
			m_stName = stName;
			m_tud = tud;
		}


		#region IIECUserDefType Members

		/// <summary>
		/// Get the position of this type.
		/// </summary>
		public ISourcePos Pos
		{
			get { return this.m_pos; }
		}

		/// <summary>
		/// Get the shortest unique name in the context of the project the is returned by Pos
		/// </summary>
		public string Name
		{
			get { return this.m_stName; }
		}

		/// <summary>
		/// Get the qualified name that is unique also outside the project where the
		/// type is originated.
		/// </summary>
		public string GetQualifiedName(int nProj, Guid gdApp)
		{
			// A namespace prefix is added only if the originating project still exists and a
			// namespace is found for it from the target application; otherwise the plain name is
			// returned.
			if (OH.ProjectExists( this.m_pos.ProjectHandle ))
			{
				DPath ns = LibH.GetNamespaceFromLibHandle( nProj, gdApp, m_pos.ProjectHandle );
				if (ns != null)
					return (ns + Name).ToString();
				else
					return Name;
			}
			else
				return Name;
		}

		/// <summary>
		/// Get the underlying LMM type.
		/// </summary>
		public IType LMMType
		{
			get { return this.m_tud; }
		}
		
		/// <summary>
		/// Get the printable name for debugging
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		#endregion
	}
}
