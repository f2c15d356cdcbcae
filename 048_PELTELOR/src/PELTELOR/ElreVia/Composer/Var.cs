using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Representation of an IEC variable.
	/// </summary>
	[DebuggerDisplay( "{Name} : {Type.Name}" )]
	class Var : IVar
	{
		private IVariable m_v;
		private ISourcePos m_pos;

		public Var( ISignature2 sig, IVariable v )
		{
			if (sig == null || v == null)
				throw new ArgumentNullException();

			m_v = v;

			// Created once here from the declaring signature, so it refers to the block that
			// declares the variable, not a derived one.
			m_pos = new SourcePos( sig, m_v.SourcePosition );
		}

		#region IVar Members

		/// <summary>
		/// The name of this variable.
		/// </summary>
		public string Name
		{
			get { return m_v.OrgName; }
		}

		/// <summary>
		/// The position of the variable's name.
		/// </summary>
		public ISourcePos Pos
		{
			get { return m_pos; }
		}

		/// <summary>
		///  A list of attributes of this variable.
		/// </summary>
		public IEnumerable<IDeclAttrib> Attributes
		{
			get
			{
				return Fun.Map<string, IDeclAttrib>( (stKey) => new Attr( stKey, m_v.GetAttributeValue( stKey ) ), this.m_v.Attributes );
			}
		}

		/// <summary>
		/// The type of this variable.
		/// </summary>
		public IIECType Type
		{
			// Converted again on every read, so each call returns a new wrapper.
			get { return ConvertType( this.m_pos, this.m_v.Type ); }
		}


		/// <summary>
		/// Convert IType to IIECType (i.e. wrap a reference if necessary)
		/// </summary>
		public static IIECType ConvertType( ISourcePos varPos, IType t )
		{
			// Pointers and arrays keep the variable position so their element types can later
			// resolve user-defined types from the same project and object.
			if (t.Class == TypeClass.Pointer)
			{
				return new IECPointerType( varPos, (IPointerType)t );
			}
			if (t.Class == TypeClass.Array)
			{
				return new IECArrayType( varPos, (IArrayType)t );
			}
			if( t.Class == TypeClass.UserDef )
			{
				// User-defined types are looked up by name in the context of the variable's
				// project and object.
				return CreatUserDefType( varPos.ProjectHandle, varPos.ObjectGuid, (IUserdefType2)t );
			}
			return new IECType( t );
		}


		/* reuse existing userdef type struct */
		private static IIECUserDefType TypeFromDecl( IDecl dcl, IUserdefType2 tud )
		{
			return new IECUserDefType( dcl.Pos, dcl.Name, tud );
		}

		/* create a fake userdef type struct */
		private static IIECUserDefType CreatUserDefType( int nProj, Guid gdObj, IUserdefType2 tud )
		{
			IDecl dcl = CompileInfo.FindDeclarationS( nProj, gdObj, tud.NameExpression.ToString() );
			if (dcl != null)
				return TypeFromDecl( dcl, tud );
			else
				return new IECUserDefType( new SourcePosC( nProj, Guid.Empty, -1 ), tud.NameExpression.ToString(), tud );
		}


		/// <summary>
		/// Get the initial value of this variable in literal, or return null
		/// stErrorMsg may be filled with an error message, if the variable has an initialization,
		/// but it could not be parsed or convertet into literal
		/// </summary>
		public string GetInitialValueLit( out string stErrorMsg )
		{
			// The evaluation context comes from the variable's own project and object.
			return CompileInfo.GetPrimitiveInitialValueLit( CompileInfo.GetEvaluationContext( m_pos.ProjectHandle, m_pos.ObjectGuid ), Type.LMMType, m_v.Initial, out stErrorMsg );
		}

		/// <summary>
		/// Get the underlying variable object
		/// </summary>
		public IVariable Variable
		{
			get { return this.m_v; }
		}

		IVariable IVar.Var
		{
			get { return this.m_v; }
		}

		/// <summary>
		/// Get the kind of this variable.
		/// </summary>
		public EVarKind Kind
		{
			get
			{
				// The order matters: a variable with several flags reports the first one matched.
				if (m_v.GetFlag( VarFlag.Input ))
					return EVarKind.Input;
				else if (m_v.GetFlag( VarFlag.Output ))
					return EVarKind.Output;
				else if (m_v.GetFlag( VarFlag.InOut ))
					return EVarKind.InOut;
				else if (m_v.GetFlag( VarFlag.Local ))		// also properties!
				{
					// Properties and transition return values are both local variables and are
					// told apart only by attribute; the property check wins.
					if (m_v.HasAttribute( CompileAttributes.ATTRIBUTE_PROPERTY ))
						return EVarKind.Property;
					else if (m_v.HasAttribute( CompileAttributes.ATTRIBUTE_TRANSITION ))
						return EVarKind.TransitionRet;
					else
						return EVarKind.VAR;
				}
				else if (m_v.GetFlag( VarFlag.Temp ))
					return EVarKind.VAR_TEMP;
				else
					return EVarKind.Unknown;
			}
		}

		#endregion
	}


	/// <summary>
	/// Indexed access to array elements
	/// </summary>
	[DebuggerDisplay( "{Name} : {Type.Name}" )]
	class VarIndexed : IVar
	{
		private IDecl m_dclBase;
		private IVar m_vBase;
		private IList<long> m_indices;

		public VarIndexed( IDecl dclBase, IVar vBase, IEnumerable<long> indices )
		{
			if (dclBase==null || vBase == null || indices ==null)
				throw new ArgumentNullException();

			// Rejected up front so that the cast in Type cannot fail later.
			if (!(vBase.Type is IIECArrayType))
				throw new ArgumentException( "VarIndexed: vBase is not of array type" );


			this.m_dclBase = dclBase;
			this.m_vBase = vBase;
			// The indices are copied into a list, so later changes to the caller's sequence have
			// no effect.
			this.m_indices = ListH.Create( indices );
		}

		#region IVar Members

		/// <summary>
		/// The name of this variable.
		/// </summary>
		public string Name
		{
			// Example: base "a" with indices 1 and 2 gives "a[1,2]"; with no indices it gives
			// "a[]".
			get { return this.m_vBase.Name + GetIndexExp(); }
		}

		private string GetIndexExp()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( "[" );
			bool b = true;
			foreach (long l in m_indices)
			{
				if (b)
					b = false;
				else
					sb.Append( "," );

				sb.Append( l );
			}
			sb.Append( "]" );
			return sb.ToString();
		}

		/// <summary>
		/// The position of the variable's name.
		/// </summary>
		public ISourcePos Pos
		{
			// Position, attributes and kind all come from the array variable, because an element
			// has no declaration of its own.
			get { return this.m_vBase.Pos; }
		}

		/// <summary>
		///  A list of attributes of this variable.
		/// </summary>
		public IEnumerable<IDeclAttrib> Attributes
		{
			get { return this.m_vBase.Attributes; }
		}

		/// <summary>
		/// Get the type of the array element.
		/// </summary>
		public IIECType Type
		{
			get
			{
				return ((IIECArrayType)this.m_vBase.Type).Base;
			}
		}

		/// <summary>
		/// Get the initial value of this variable in literal, or return null
		/// stErrorMsg may be filled with an error message, if the variable has an initialization,
		/// but it could not be parsed or convertet into literal
		/// </summary>
		public string GetInitialValueLit( out string stErrorMsg )
		{
			// The initial value is resolved through the declaring block using the indexed name,
			// not the variable's own initializer.
			return CompileInfo.GetInitialValueLit( m_dclBase, this.Name, Fun.Pair( m_dclBase, (IVar)this ), out stErrorMsg );
		}

		/// <summary>
		/// Get the kind of this variable.
		/// </summary>
		public EVarKind Kind
		{
			get { return this.m_vBase.Kind; }
		}
		// An array element has no variable of its own.
		IVariable IVar.Var
		{
			get { return null; }
		}

		#endregion
	}
}
