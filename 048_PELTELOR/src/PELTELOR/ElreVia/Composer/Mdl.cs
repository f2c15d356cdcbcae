/*
 * Classifies type classes, maps typed literal operators to type classes and checks literal values
 * against optional min/max bounds after parsing them through the language model's converter. The
 * rest of the file holds small immutable holders for module declarations. MDecl, Sec and Def pair
 * a syntax object with resolved data such as sections, a value or an entry spec. MDeclSyn2,
 * EntrySyn, SecSyn and DefSyn keep the parsed names, modifiers, source positions and comment
 * tokens. The prefix wrappers present an existing syntax entry under a dotted, qualified name
 * without copying it.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.Composer
{

	/// <summary>
	/// Helper functions for types.
	/// </summary>
	internal static class TypeH
	{
		/// <summary>
		/// The result depends only on op: an untyped literal becomes AnyInt, each typed literal
		/// operator its matching class, and any other operator throws.
		/// </summary>
		public static TypeClass DetermineTypeClass(bool bNegative, ulong ulVal, Operator op)
		{
			switch (op)
			{
				case Operator.UntypedLit: return TypeClass.AnyInt;
				case Operator.SintLit: return TypeClass.Sint;
				case Operator.UsintLit: return TypeClass.Usint;
				case Operator.IntLit: return TypeClass.Int;
				case Operator.UintLit: return TypeClass.Uint;
				case Operator.DintLit: return TypeClass.Dint;
				case Operator.UdintLit: return TypeClass.Udint;
				case Operator.LintLit: return TypeClass.Lint;
				case Operator.UlintLit: return TypeClass.Ulint;
				case Operator.ByteLit: return TypeClass.Byte;
				case Operator.WordLit: return TypeClass.Word;
				case Operator.DwordLit: return TypeClass.Dword;
				case Operator.LwordLit: return TypeClass.Lword;
				default: throw new Exception("Invalid operator");
			}
		}

		/// <summary>
		/// Checks if the given min. and max. values are in the limits of the given type.
		/// </summary>
		/// <param name="Max">Max. value.</param>
		/// <param name="Min">Min. value.</param>
		/// <param name="Type">Type to be checked against.</param>
		/// <param name="stError">Error message.</param>
		/// <returns>True if the limits are ok.</returns>
		public static bool IsMinMaxInLimits(string Max, string Min, string Type, ref string stError)
		{
			// Resolves the named type through CompileInfo.PCU and uses only its class for both
			// checks below.
			TypeClass tyClass = CompileInfo.PCU.GetCompiledType(Type).Class;
			// Checks Max against the lower bound Min, then Min against the upper bound Max, so
			// together they demand Min <= Max. Example: Max "10", Min "20": the first call
			// compares 10 < 20 and returns false, so the second call never runs. Range failures
			// leave stError empty; only parse, class-mismatch and exception failures fill it. When
			// both calls run, the second call's message is the one kept.
			return IsValueInLimits(Max, Min, null, tyClass, out stError) && IsValueInLimits(Min, null, Max, tyClass, out stError); 
		}

		/// <summary>
		/// Determines whether given min. and max. values 
		/// and the given value are in the limits of the given type class.
		/// </summary>
		/// <param name="stVal">Value</param>
		/// <param name="stMin">Min. value</param>
		/// <param name="stMax">Max. value</param>
		/// <param name="tc">Type class</param>
		/// <param name="stError">Error message (out).</param>
		/// <returns>True if the limits are ok.</returns>
		public static bool IsValueInLimits(string stVal, string stMin, string stMax, TypeClass tc, out string stError)
		{
			// Empty on success and also when the value is simply out of range.
			stError = string.Empty;
			try
			{
				ILanguageModelManager lmMgr = SystemInstances.LanguageModelMgr;
				IConverterFromIEC frmConv = lmMgr.GetConverterFromIEC();

				TypeClass tyClassMin = TypeClass.None;
				object objMin = null;
				// A null bound means that side is unbounded; the value itself is always parsed.
				if (stMin != null)
				{
					frmConv.GetLiteralValue(stMin, out objMin, out tyClassMin);
				}
				TypeClass tyClassMax = TypeClass.None;
				object objMax = null;
				if (stMax != null)
				{
					frmConv.GetLiteralValue(stMax, out objMax, out tyClassMax);
				}
				TypeClass tyClassVal = TypeClass.None;
				object objVal = null;
				// The converter returns the parsed object and the class it read from the literal;
				// a null object is treated as an unparsable literal.
				frmConv.GetLiteralValue(stVal, out objVal, out tyClassVal);
				if (objVal == null)
				{
					stError = string.Format(Strings.TypeH_CouldNotParse_1, stVal); 
					return false;
				}
				if (objMax == null && stMax != null)
				{
					stError = string.Format(Strings.TypeH_CouldNotParse_1, stMax);
					return false;
				}
				if (objMin == null && stMin != null)
				{
					stError = string.Format(Strings.TypeH_CouldNotParse_1, stMin);
					return false;
				}
				// && binds tighter than ||, so each bound is compared only when present. A bound
				// whose literal class differs from the value's literal class fails before any
				// numeric comparison.
				if (objMin != null && tyClassMin != tyClassVal ||  objMax != null && tyClassMax != tyClassVal)
				{
					stError = Strings.TypeH_LimitsOrValueNotSame; 
					return false;
				}
				// The comparison is chosen by tc from the caller, not by the parsed literal
				// classes. Objects are turned into text and reparsed as long, ulong, double or
				// DateTime. Example: tc Dint, value "-5", min "0": -5 < 0, so the method returns
				// false with an empty message.
				if (IsSignedIntegral(tc))
				{
					if (objMin != null && long.Parse(objVal.ToString()) < long.Parse(objMin.ToString())) return false;
					if (objMax != null && long.Parse(objVal.ToString()) > long.Parse(objMax.ToString())) return false;
				}
				else if (IsUnsignedIntegral(tc))
				{
					// A negative value's text makes ulong.Parse throw OverflowException. The catch
					// below turns it into the error message.
					if (objMin != null && ulong.Parse(objVal.ToString()) < ulong.Parse(objMin.ToString())) return false;
					if (objMax != null && ulong.Parse(objVal.ToString()) > ulong.Parse(objMax.ToString())) return false;
				}
				else if (IsReal(tc))
				{
					if (objMin != null && double.Parse(objVal.ToString()) < double.Parse(objMin.ToString())) return false;
					if (objMax != null && double.Parse(objVal.ToString()) > double.Parse(objMax.ToString())) return false;
				}
				else if (IsTime(tc))
				{
					// Time-class values that parse to DateTime compare as dates; any other parsed
					// object is compared as an unsigned integer.
					if (typeof(DateTime).IsAssignableFrom(objVal.GetType()))
					{
						if (objMin != null && DateTime.Parse(objVal.ToString()) < DateTime.Parse(objMin.ToString())) return false;
						if (objMax != null && DateTime.Parse(objVal.ToString()) > DateTime.Parse(objMax.ToString())) return false;
					}
					else
					{
						if (objMin != null && ulong.Parse(objVal.ToString()) < ulong.Parse(objMin.ToString())) return false;
						if (objMax != null && ulong.Parse(objVal.ToString()) > ulong.Parse(objMax.ToString())) return false;
					}
				}
				else
				{
					// Reached for every class outside the signed, unsigned, real and time groups.
					stError = Strings.TypeH_NoNumeric; 
					return false;
				}
				return true;
			}
			catch (OverflowException exc)
			{
				stError = exc.Message;
				return false;
			}
			catch (FormatException exc)
			{
				stError = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// Gets an integral value object from the given type class. 
		/// </summary>
		/// <param name="bNegative">Negative.</param>
		/// <param name="ulVal">Value.</param>
		/// <param name="tc">Type class.</param>
		/// <returns>Signed (long) or unsigned (ulong) value.</returns>
		public static object GetIntegralVal(bool bNegative, ulong ulVal, TypeClass tc)
		{
			// For signed classes the result is always a long, whatever the width (Sint through
			// Lint). For unsigned classes ulVal is returned as is, with no width check.
			if (IsSignedIntegral(tc))
			{
				// The magnitude 2^63 (9223372036854775808) cannot be cast to long, so a negative
				// value of that size is mapped directly to long.MinValue. Other magnitudes above
				// long.MaxValue throw OverflowException from the checked cast.
				if (bNegative && ulVal == (ulong)long.MaxValue + 1)
				{
					return long.MinValue;
				}
				else if (bNegative) return checked(0 - (long)ulVal);
				else return checked((long)ulVal);
			}
			else if (IsUnsignedIntegral(tc)) return ulVal;
			throw new Exception("Invalid type class");
		}

		/// <summary>
		/// Determines whether the type class is signed integral.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is signed integral.</returns>
		public static bool IsSignedIntegral(TypeClass tc)
		{
			// Only these four classes count as signed.
			switch (tc)
			{
				case TypeClass.Sint:
				case TypeClass.Int:
				case TypeClass.Dint:
				case TypeClass.Lint:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether the type class is unsigned integral.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is unsigned integral.</returns>
		public static bool IsUnsignedIntegral(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.Dword:
				case TypeClass.Lword:
				case TypeClass.Usint:
				case TypeClass.Uint:
				case TypeClass.Udint:
				case TypeClass.Ulint:
				// AnyInt, the class of untyped literals, counts as unsigned. IsValueInLimits
				// therefore compares it with ulong, and GetIntegralVal returns it as ulong.
				case TypeClass.AnyInt:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether the type class is real.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is real.</returns>
		public static bool IsReal(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.Real:
				case TypeClass.Lreal:
				case TypeClass.AnyReal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether the type class is date 'n time.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is date 'n time.</returns>
		public static bool IsTime(TypeClass tc)
		{
			switch (tc)
			{
				// Time is grouped with the date classes, so IsValueInLimits handles it in the same
				// branch.
				case TypeClass.Time:
				case TypeClass.Date: 
				case TypeClass.Dt: 
				case TypeClass.Tod: 
				case TypeClass.AnyDate:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether the type class is numeric.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is numeric.</returns>
		public static bool IsNumeric(TypeClass tc) { return IsSignedIntegral(tc) || IsUnsignedIntegral(tc) || IsReal(tc); }

		/// <summary>
		/// Determines whether the type class is integral.
		/// </summary>
		/// <param name="tc">Typeclass.</param>
		/// <returns>True if type class is integral.</returns>
		public static bool IsIntegral(TypeClass tc) { return IsSignedIntegral(tc) || IsUnsignedIntegral(tc); }

		/// <summary>
		/// Keys compare case-insensitively under the invariant culture. Two pairs whose keys differ
		/// only in case make Dictionary.Add throw ArgumentException. No pairs gives an empty
		/// dictionary.
		/// </summary>
		public static IDictionary<string, T> CreateDict<T>(params Pair<string, T>[] pairs)
		{
			var dict = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
			foreach (Pair<string, T> pair in pairs) dict.Add(pair.first, pair.second);
			return dict;
		}
	}

	#region Decl

	/// <summary>
	/// Module declaration.
	/// </summary>
	internal class MDecl : IMDecl
	{
		/// <summary>
		/// Syntax, implementing declaration, imported base module and resolved sections, all fixed
		/// at construction.
		/// </summary>
		private IMDeclSyn	m_mds;
		private IDecl		m_fb;
		private IMDecl		m_mdBase;
		private IEnumerable<ISec> m_secs;


		public MDecl(IMDeclSyn mds, IDecl fb, IMDecl mdBase, IEnumerable<ISec> secs)
		{
			// At least one of fb and mdBase must be given; a null syntax, a null section list or a
			// null section inside it is rejected.
			if (mds == null || secs == null || 
				Fun.Exists(secs, s => s == null) ||
				mdBase == null && fb == null) throw new ArgumentNullException("MDecl");
			m_mds = mds;
			m_fb = fb;
			m_mdBase = mdBase;
			m_secs = secs;
		}

		public IMDeclSyn DeclSyn { get { return m_mds; } }
		public IDecl ImplementedBy { get { return m_fb; } }
		public IMDecl Imports { get { return m_mdBase; } }
		public IEnumerable<ISec> Sections { get { return m_secs; } }

		public override string ToString() { return m_mds.ToString(); }
	}

	/// <summary>
	/// Section.
	/// </summary>
	internal class Sec : ISec, IEntry2, IEntry
	{
		private ISecSyn			m_syn;
		private IEnumerable<IEntry>	m_entries;
		private IEntrySpec		m_entSpec;


		public Sec(ISecSyn syn, IEnumerable<IEntry> entries, IEntrySpec entSpec)
		{
			if (syn == null || entries == null || 
				Fun.Exists(entries, e => e == null)) throw new ArgumentNullException("Sec");
			m_syn		= syn;
			m_entries	= entries;
			m_entSpec	= entSpec;
		}

		/// <summary>
		/// Both properties return the same syntax object, typed for the two interfaces.
		/// </summary>
		public IEntrySyn			EntrySyn	{ get { return m_syn; } }
		public ISecSyn				SecSyn		{ get { return m_syn; } }
		public IEnumerable<IEntry>	Entries		{ get { return m_entries; } }

		public override string ToString() { return m_syn.ToString(); }

		#region IEntry2 Members

		public IEntrySpec Spec
		{
			get { return m_entSpec; }
		}

		#endregion
	}

	/// <summary>
	/// Definition.
	/// </summary>
	internal class Def : IDef, IEntry2, IEntry
	{
		private IDefSyn		m_syn;
		private object		m_val;
		private IEntrySpec	m_entSpec;


		/// <summary>
		/// Only the syntax is required; val and entSpec may be null.
		/// </summary>
		public Def(IDefSyn syn, object val, IEntrySpec entSpec)
		{
			if (syn == null) throw new ArgumentNullException("Def");
			m_syn		= syn;
			m_val		= val;
			m_entSpec	= entSpec;
		}

		public IEntrySyn	EntrySyn	{ get { return m_syn; } }
		public IDefSyn		DefSyn		{ get { return m_syn; } }
		public object		Value		{ get { return m_val; } }

		public override string ToString() { return m_syn.ToString(); }

		#region IEntry2 Members

		public IEntrySpec Spec
		{
			get { return m_entSpec; }
		}

		#endregion
	}

	#endregion

	#region Syn

	/// <summary>
	/// Module declaration syntax.
	/// </summary>
	internal class MDeclSyn2 : IMDeclSyn2, IMDeclSyn
	{
		private EntrySyn				m_eName;
		private EntrySyn				m_eImplementedBy;
		private EntrySyn				m_eImports;
		private IList<ISecSyn>			m_secs;
		private ISourcePos				m_pos;

		private IMTokenComment			m_CommentToken;


		/// <summary>
		/// The name, sections and position are required; the comment, ImplementedBy and Imports may
		/// be null, and ToString omits the clauses that are null.
		/// </summary>
		public MDeclSyn2(EntrySyn eName, IMTokenComment modComment, EntrySyn eImplementedBy, EntrySyn eImports, IList<ISecSyn> secs, ISourcePos pos)
		{
			if (eName == null || secs == null || pos == null) throw new ArgumentNullException("MDecl");
			m_eName				= eName;
			m_eImplementedBy	= eImplementedBy;
			m_eImports			= eImports;
			m_secs				= secs;
			m_pos				= pos;
			m_CommentToken		= modComment;
		}

		public IEntrySyn ModuleName { get { return m_eName; } }
		public IEntrySyn ImplementedBy { get { return m_eImplementedBy; } }
		public IEntrySyn Imports { get { return m_eImports; } }
		public IList<ISecSyn> Sections { get { return m_secs; } }
		public ISourcePos Pos { get { return m_pos; } }
		public IMTokenComment Comment { get { return m_CommentToken; } }

		public override string ToString()
		{
			// Example: module M implemented by F with no imports gives "MODULE M IMPLEMENTED_BY F
			// " with a trailing space.
			string stII = ImplementedBy == null ? "" : "IMPLEMENTED_BY " + ImplementedBy.Name + " ";
			string stI  = Imports == null ? "" : "IMPORTS " + Imports.Name;
			return string.Format("MODULE {0} {1}{2}", ModuleName.Name, stII, stI);
		}
	}

	/// <summary>
	/// Entry syntax.
	/// </summary>
	internal class EntrySyn : IEntrySyn2, IEntrySyn
	{
		private IList<string>	m_modifiers;
		private string			m_stName;
		private ISourcePos		m_pos;

		private IMTokenComment	m_CommentToken;

		public EntrySyn(IList<string> modifiers, string stName, ISourcePos pos, IMTokenComment Comment)
		{
			if (modifiers == null || stName == null || pos == null) throw new ArgumentNullException("Entry");
			m_modifiers		= modifiers;
			m_stName		= stName;
			m_pos			= pos;
			m_CommentToken	= Comment;
		}

		public EntrySyn(string stName, ISourcePos pos, IMTokenComment Comment): this(Fun.Tuple<string>(), stName, pos, Comment) { }

		public IList<string>	Modifiers	{ get { return m_modifiers; } }
		public string			Name		{ get { return m_stName; } }
		public ISourcePos		Pos			{ get { return m_pos; } }
		
		public IMTokenComment	Comment		{ get { return m_CommentToken; } }

		/// <summary>
		/// Returns "" for no modifiers, otherwise ListH.ToStr of them plus a trailing space, so
		/// callers can put it directly before the name.
		/// </summary>
		public static string ModStr(IList<string> mods) { return mods.Count == 0 ? "" : "" + ListH.ToStr(mods) + " "; }
	}

	/// <summary>
	/// Wrapper classes for prefixed entries.
	/// </summary>
	internal class EntrySynPrefixWrapper : IEntrySyn
	{
		private IEntrySyn	m_entrySyn;
		private string		m_stPrefix;


		public EntrySynPrefixWrapper(IEntrySyn entSyn, string stPrefix)
		{ 
			m_entrySyn	= entSyn;
			m_stPrefix	= stPrefix;
		}

		#region IEntrySyn Members

		IList<string> IEntrySyn.Modifiers { get { return m_entrySyn.Modifiers; } }
		/// <summary>
		/// An empty prefix leaves the name as is; prefix "A" with name "X" gives "A.X".
		/// </summary>
		string IEntrySyn.Name { get { return m_stPrefix == string.Empty ? m_entrySyn.Name : m_stPrefix + "." + m_entrySyn.Name; } }
		ISourcePos IEntrySyn.Pos { get { return m_entrySyn.Pos; } }

		#endregion
	}

	/// <summary>
	/// Name comes from the base wrapper's explicit IEntrySyn implementation; ValTokens is passed
	/// through unchanged.
	/// </summary>
	internal class DefSynPrefixWrapper : EntrySynPrefixWrapper, IDefSyn, IEntrySyn
	{
		private IDefSyn m_defSyn;

		public DefSynPrefixWrapper(IDefSyn defSyn, string stPrefix) : base(defSyn, stPrefix)
		{
			m_defSyn		= defSyn;
		}

		#region IDefSyn Members

		public IList<IMToken> ValTokens { get { return m_defSyn.ValTokens; } }

		#endregion
	}

	/// <summary>
	/// Only the section's own name is prefixed: Target and Entries come from the wrapped section,
	/// so the entries keep their unprefixed names.
	/// </summary>
	internal class SecSynPrefixWrapper : EntrySynPrefixWrapper, ISecSyn, IEntrySyn
	{
		private ISecSyn	m_secSyn;

		public SecSynPrefixWrapper(ISecSyn secSyn, string stPrefix) : base(secSyn, stPrefix)
		{
			m_secSyn		= secSyn;
		}

		#region ISecSyn Members

		public string			Target	{ get { return m_secSyn.Target; } }
		public IList<IEntrySyn>	Entries	{ get { return m_secSyn.Entries; } }

		#endregion
	}

	/// <summary>
	/// Section syntax.
	/// </summary>
	internal class SecSyn : EntrySyn, ISecSyn, IEntrySyn
	{
		private string				m_stTarget;
		private IList<IEntrySyn>	m_entries;

		public SecSyn(IList<string> modifiers, string stName, string stTarget, IList<IEntrySyn> entries, ISourcePos pos, IMTokenComment Comment): 
			base(modifiers, stName, pos, Comment)
		{
			// The target must not be null; an empty target means none, and ToString then omits the
			// ": target" part. Example: section S with target T and no modifiers prints "SEC S :
			// T".
			if (stTarget == null || entries == null) throw new ArgumentNullException("Sec");
			m_stTarget	= stTarget;
			m_entries	= entries;
		}

		public string				Target	{ get { return m_stTarget; } }
		public IList<IEntrySyn>		Entries	{ get { return m_entries; } }

		public override string ToString() { return string.Format("{0}SEC {1} {2}", ModStr(Modifiers), Name, m_stTarget == "" ? "" : ": " + m_stTarget); }
	}

	/// <summary>
	/// Definition syntax.
	/// </summary>
	internal class DefSyn : EntrySyn, IDefSyn, IEntrySyn
	{
		private IList<IMToken>		m_vals;
		public DefSyn(IList<string> modifiers, string stName, IList<IMToken> vals, ISourcePos pos, IMTokenComment Comment): 
			base(modifiers, stName, pos, Comment)
		{
			if (vals == null) throw new ArgumentNullException("Def");
			m_vals		= vals;
		}

		public IList<IMToken>	ValTokens	{ get { return m_vals; } }

		/// <summary>
		/// With no value tokens this prints "X ;", otherwise "X = tokens ;", with any modifiers
		/// before the name.
		/// </summary>
		public override string ToString() { return m_vals.Count == 0 ? 
			                                        string.Format("{0}{1} ;", ModStr(Modifiers), Name) : 
			                                        string.Format("{0}{1} = {2} ;", ModStr(Modifiers), Name, ListH.ToStr(ValTokens));
		}
	}

	#endregion
}
