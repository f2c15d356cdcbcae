using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is a convenience class to get the declaration of an IEC POU.
	/// </summary>
	[DebuggerDisplay("{DeclType} {Name}")]
	class Decl : IDecl
	{
		#region Constructors and Fields

		/// <summary>
		/// Wrapped signature; never null after construction, so every member can dereference it
		/// without checks.
		/// </summary>
		private ISignature2 m_sig;
		/// <summary>
		/// Filled lazily by SubDecls on first call and then reused, so later changes to the method
		/// set are not picked up.
		/// </summary>
		private ISignature2[] m_allMethodsCache;
		/// <summary>
		/// Null until AllInterfaces is first read; after that the same collection instance is
		/// returned on every call.
		/// </summary>
		private ICollection<IDecl> m_allIfsCache;
		/// <summary>
		/// This signature followed by its base signatures, built once by Vars and reused for every
		/// variable query.
		/// </summary>
		private List<ISignature2> m_BaseSigCache;

		public Decl( ISignature2 sig )
		{
			if (sig == null)
				throw new ArgumentNullException("sig");
			this.m_sig = sig;
			this.m_allIfsCache = null;
		}

		#endregion

		#region IDecl Members

		/// <summary>
		/// The type of this declaration
		/// </summary>
		public EDeclType DeclType
		{
			get
			{
				// Functions count as actions or methods only through signature flags; a plain
				// function maps to Unknown.
				switch (m_sig.POUType)
				{
					case Operator.FuncBlock: return EDeclType.FunctionBlock;
					case Operator.Interface: return EDeclType.Interface;
					case Operator.Function:
						// The action flag is tested before the method flag, so a signature
						// carrying both reports Action.
						if (m_sig.GetFlag( SignatureFlag.Action ))
							return EDeclType.Action;
						else if (m_sig.GetFlag( SignatureFlag.Method ))
							return EDeclType.Method;
						else
							return EDeclType.Unknown;
					case Operator.Struct: return EDeclType.Struct;
					case Operator.Program: return EDeclType.Program;
					default: return EDeclType.Unknown;
				}
			}
		}

		/// <summary>
		/// The name of this declaration
		/// </summary>
		public string Name
		{
			get { return this.m_sig.OrgName; }
		}

		/// <summary>
		/// The position of this declaration, i.e. the position of the name of this declaration.
		/// </summary>
		public ISourcePos Pos
		{
			// A new SourcePos on every read; it points at the name expression, not the start of
			// the declaration.
			get { return new SourcePos( m_sig, m_sig.NameExpression.Position ); }
		}

		/// <summary>
		/// A list of attributes of this declaration.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IDeclAttrib> Attributes
		{
			get
			{
				return Fun.Map<string, IDeclAttrib>( (stKey) => new Attr( stKey, m_sig.GetAttributeValue( stKey ) ), this.m_sig.Attributes );
			}
		}


		/// <summary>
		/// A list of all declared input variables of this declaration,
		/// including those of its base blocks.
		/// </summary>
		public IEnumerable<IVar> Inputs
		{
			get { return Wrap( Vars( IsInput ) ); }
		}

		/// <summary>
		/// Same as in IDecl
		/// </summary>
		public IEnumerable<IVar> Outputs
		{
			get { return Wrap( Vars( IsOutput ) ); }
		}

		/// <summary>
		/// Same as in IDecl
		/// </summary>
		public IEnumerable<IVar> InOuts
		{
			get { return Wrap( Vars( IsInOut ) ); }
		}

		/// <summary>
		/// A list of locally declared variables of this function block, method, action
		/// or program (VAR), including those of its base blocks.
		/// </summary>
		public IEnumerable<IVar> Locals
		{
			get { return Wrap( Vars( IsLocal ) ); }
		}

		/// <summary>
		/// Same as in IDecl
		/// </summary>
		public IEnumerable<IVar> Temps
		{
			get { return Wrap( Vars( IsTemp ) ); }
		}

		/// <summary>
		/// Same as in IDecl
		/// </summary>
		public IEnumerable<IVar> Properties
		{
			get { return Wrap( Vars( IsProperty ) ); }
		}

		/// <summary>
		/// A collection of all variables, including inputs, outputs, locals, properties, etc.
		/// </summary>
		public IEnumerable<IVar> AllVariables
		{
			get { return Wrap( Vars( this.True ) ); }
		}

		/// <summary>
		/// Turns (signature, variable) pairs into Var objects so each variable keeps the signature
		/// it was declared in.
		/// </summary>
		private IEnumerable<IVar> Wrap( IEnumerable<Pair<ISignature2, IVariable2>> vs )
		{
			return Fun.Map<Pair<ISignature2, IVariable2>, IVar>( WrapVar, vs );
		}

		private IVar WrapVar( Pair<ISignature2, IVariable2> p )
		{
			return new Var( p.first, p.second );
		}

		#region Var-Getter

		private IEnumerable<Pair<ISignature2, IVariable2>> Vars( Fun1<IVariable, bool> filter )
		{
			// The first call casts the manager directly, so it throws if the manager is not an
			// ILanguageModelManager4, unlike SubDecls and BaseClass which fall back.
			if (this.m_BaseSigCache == null)
			{
				ILanguageModelManager4 lmm = (ILanguageModelManager4)SystemInstances.LanguageModelMgr;
				// Starts at this signature and follows GetBaseSignature until it yields null, so
				// the list holds this block first and then its ancestors.
				m_BaseSigCache = new List<ISignature2>( this.m_sig.IterateNull( lmm.GetBaseSignature ) );
			}

			// Results are ordered by signature: own variables first, then those of each base in
			// turn.
			return Fun.Map<ISignature2, IEnumerable<Pair<ISignature2, IVariable2>>>( (sig) => this.GetVarPairs( filter, sig ), m_BaseSigCache ).Join();
		}

		/// <summary>
		/// Each variable is cast to IVariable2, so every variable in sig.All is expected to
		/// implement it.
		/// </summary>
		private IEnumerable<Pair<ISignature2, IVariable2>> GetVarPairs( Fun1<IVariable, bool> filter, ISignature2 sig )
		{
			return Fun.Map<IVariable, Pair<ISignature2, IVariable2>>( (v) => PairH.Create( sig, (IVariable2)v ), filter.Filter( sig.All ) );
		}

		private static bool IsInput( IVariable v )
		{
			// Every kind filter excludes properties, so a property flagged Input shows up only in
			// Properties.
			return !IsProperty( v ) && v.HasFlag( VarFlag.Input );
		}

		private static bool IsOutput( IVariable v )
		{
			return !IsProperty( v ) && v.HasFlag( VarFlag.Output );
		}

		private static bool IsInOut( IVariable v )
		{
			return !IsProperty( v ) && v.HasFlag( VarFlag.InOut );
		}

		private static bool IsLocal( IVariable v )
		{
			return !IsProperty( v ) && v.HasFlag( VarFlag.Local );
		}

		private static bool IsTemp( IVariable v )
		{
			return !IsProperty( v ) && v.HasFlag( VarFlag.Temp );
		}

		private static bool IsProperty( IVariable v )
		{
			return v.HasAttribute( CompileAttributes.ATTRIBUTE_PROPERTY );
		}

		/// <summary>
		/// Accept-all filter used by AllVariables; it keeps properties too.
		/// </summary>
		private bool True( IVariable v )
		{
			return true;
		}
		#endregion

		/// <summary>
		/// A collection of all interfaces implemented by this block (recursively) 
		/// </summary>
		public ICollection<IDecl> AllInterfaces
		{
			get
			{
				if (this.m_allIfsCache == null)
				{
					CompileInfo ci = CompileInfo.Singleton;
					// Unique removes interfaces reached along several inheritance paths before
					// they are wrapped.
					this.m_allIfsCache = (ICollection<IDecl>)Fun.Map<ISignature2, IDecl>( (sigI) => new Decl( sigI ), ci.AllInterfaces( this.m_sig ).Unique() );
				}
				return this.m_allIfsCache;
			}
		}

		/// <summary>
		/// Sub-declarations of this block, e.g. all methods with a body for interfaces.
		/// </summary>
		public IEnumerable<IDecl> SubDecls
		{
			get
			{
				ILanguageModelManager4 lmm = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
				// Without an ILanguageModelManager4 an empty sequence is returned and nothing is
				// cached.
				if (lmm == null)
					return Fun.Tuple<IDecl>();

				if (this.m_allMethodsCache == null)
					this.m_allMethodsCache = lmm.GetAllMethods( this.m_sig );

				// New Decl wrappers are built on each enumeration, even though the method array
				// itself is cached.
				return Fun.Map<ISignature2, IDecl>( (sig) => new Decl( sig ), this.m_allMethodsCache );
			}
		}

		/// <summary>
		/// Get the base class, if existent.
		/// </summary>
		public IDecl BaseClass
		{
			get
			{
				ILanguageModelManager4 lmm = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
				if (lmm == null)
					return null;

				// Only the direct base; null when there is none.
				ISignature2 sigBase = lmm.GetBaseSignature( m_sig );
				if (sigBase != null)
					return new Decl( sigBase );
				else
					return null;
			}
		}

		#endregion

		/// <summary>
		/// Get the underlying ISignature object.
		/// </summary>
		public ISignature2 Signature
		{
			get { return this.m_sig; }
		}
	}
}
