/*
 * Answers language-model questions for persistence composition: which variables of a struct or
 * function block count as members, which types are supported, and which index suffixes an array
 * yields. It also tells whether a module is a persistence manager, channel or data storage. Member
 * collection can follow the chain of base signatures through GetBaseSignature. Array suffixes come
 * from one integer range per dimension, crossed within each nested array level and then across
 * levels, with the first dimension varying slowest.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;

	using PELTELOR.ElreVia.Utilities;

	internal static class LMH
	{
		/// <summary>
		/// For a struct or function block, only variables flagged as external input, in-out, output
		/// or access are returned, and properties are dropped. Any other signature yields sig.All
		/// unfiltered, and bRecursive is then ignored.
		/// </summary>
		public static IEnumerable<IVariable> Members(ICompileContext comcon, ISignature2 sig, bool bRecursive)
		{
			if (IsStruct(sig) || (sig.POUType == Operator.DECL_FB))
			{
				Fun1<IVariable, bool> varfilter = delegate(IVariable v) 
				{
					return
						v.GetFlag(VarFlag.ExternalInput) ||
						v.GetFlag(VarFlag.ExternalInOut) ||
						v.GetFlag(VarFlag.ExternalOutput) ||
						v.GetFlag(VarFlag.ExternalAccess);
				};
				return Vars(comcon, sig, varfilter, bRecursive);
			}
			else
				return sig.All;
		}

		/// <summary>
		/// With bRecursive the signatures visited start at sig and follow GetBaseSignature until it
		/// yields null, so inherited variables come after the derived ones. Without it, only sig is
		/// searched.
		/// </summary>
		private static IEnumerable<IVariable> Vars(ICompileContext comcon, ISignature2 sig,
			Fun1<IVariable, bool> filter, bool bRecursive)
		{
			ILanguageModelManager4 lmMgr = (ILanguageModelManager4)SystemInstances.LanguageModelMgr;
			// The caller's filter is combined with a test that rejects properties, so no caller
			// can let a property through.
			Fun1<IVariable, bool> f = Fun.And(filter, Fun.Not<IVariable>(IsProperty));
			IEnumerable<ISignature2> sigs = bRecursive ?
				Fun.IterateNull(sig, delegate(ISignature2 sig_) { return GetBaseSignature(comcon, sig_); }) :
				Fun.Tuple<ISignature2>(sig);
			// Each signature's variables are filtered on their own and the results are
			// concatenated in signature order.
			return Fun.Join(Fun.Map(delegate(ISignature2 sig_) { return Fun.Filter(f, sig_.All); }, sigs));
		}

		private static bool IsProperty(IVariable v)
		{
			return v.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
		}

		public static bool IsConst(IVariable var)
		{
			return
				var.GetFlag(VarFlag.Constant) || var.GetFlag(VarFlag.DotnetConstant) ||
				var.GetFlag(VarFlag.EnumConst);
		}

		/// <summary>
		/// Returns null when there is no base expression, and also when resolving it in a scope
		/// built from the signature's id gives no match or more than one. A null ends the base
		/// chain in Vars.
		/// </summary>
		private static ISignature2 GetBaseSignature(ICompileContext comcon, ISignature2 sig) 
		{
			if (sig.BaseExpression != null) 
			{
				IScope2 scope = (IScope2)comcon.CreateIScope(sig.Id);
				ISignature[] a = scope.FindSignature(sig.BaseExpression);
				if (a != null && a.Length == 1)
					return (ISignature2)a[0];
			}
			return null;
		}

		/// <summary>
		/// Throws for any type whose class is not USERDEF, so callers must check the class first,
		/// as IsStructOrFBType does.
		/// </summary>
		public static ISignature2 GetUserDefSignature(ICompileContext comcon, IType t)
		{
			if (t.Class != TypeClass.USERDEF)
				throw new Exception("GetUserDefSignature: Not a userdef type");
			IUserdefType ut = (IUserdefType)t;
			return (ISignature2)comcon.GetSignatureById(ut.SignatureId);
		}

		public static bool IsInstanceSignature(ISignature sig)
		{
			return 
				IsStruct(sig) ||
				sig.POUType == Operator.DECL_FB ||
				sig.POUType == Operator.DECL_ITF ||
				sig.POUType == Operator.DECL_CLASS;
		}

		/// <summary>
		/// A DECL_STRUCT counts as a struct only with the MultiBit flag set and the Union flag
		/// clear. Unions are handled separately by IsUnion, which does not look at MultiBit.
		/// </summary>
		public static bool IsStruct(ISignature sig)
		{
			return sig.POUType == Operator.DECL_STRUCT && sig.GetFlag(SignatureFlag.MultiBit) && !sig.GetFlag(SignatureFlag.Union);
		}

		public static bool IsUnion(ISignature2 sig) 
		{
			return sig.POUType == Operator.DECL_STRUCT && sig.GetFlag(SignatureFlag.Union);
		}

		/// <summary>
		/// Subranges and enums count as primitive along with the elementary, time, date and string
		/// classes. Every other class returns false.
		/// </summary>
		public static bool IsPrimitiveType(IType t)
		{
			switch (t.Class)
			{
			case TypeClass.BOOL_T: case TypeClass.SINT_T: case TypeClass.INT_T: case TypeClass.DINT_T:
			case TypeClass.LINT_T: case TypeClass.BYTE_T: case TypeClass.WORD_T: case TypeClass.DWORD_T:
			case TypeClass.LWORD_T: case TypeClass.USINT_T: case TypeClass.UINT_T: case TypeClass.UDINT_T:
			case TypeClass.ULINT_T: case TypeClass.TIME_T: case TypeClass.LTIME_T: case TypeClass.REAL_T: 
			case TypeClass.LREAL_T: case TypeClass.T_TOD: case TypeClass.T_DT:
			case TypeClass.BIT_T: case TypeClass.STRING_T: case TypeClass.WSTRING_T: case TypeClass.T_DATE:
			case TypeClass.SUBRANGE_T: case TypeClass.ENUM_T:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Only a user-defined type can pass, and only if its signature is a struct by IsStruct or
		/// a function block.
		/// </summary>
		public static bool IsStructOrFBType(ICompileContext comcon, IType t)
		{
			if (t.Class == TypeClass.USERDEF)
			{
				ISignature sig = GetUserDefSignature(comcon, t);
				return IsStruct(sig) || sig.POUType == Operator.DECL_FB;
			}
			return false;
		}

		public static bool IsSupportedBaseType(ICompileContext comcon, IType t)
		{
			return IsPrimitiveType(t) || IsStructOrFBType(comcon, t);
		}

		public static bool IsSupportedType(ICompileContext comcon, IType t)
		{
			return IsSupportedBaseType(comcon, t) || IsSupportedArrayType(comcon, t);
		}

		public static bool IsSupportedArrayType(ICompileContext comcon, IType t)
		{
			return IsOfArrayType(comcon, t, IsSupportedBaseType);
		}

		/// <summary>
		/// Nested array levels are stripped first, so the predicate sees only the innermost element
		/// type. For example, an array of arrays of INT is tested as INT. A non-array type returns
		/// false without calling the predicate.
		/// </summary>
		public static bool IsOfArrayType(ICompileContext comcon, IType t, 
			Fun2<ICompileContext, IType, bool> pred)
		{
			if (t is IArrayType)
			{
				IArrayType ta = (IArrayType)t;
				while (ta.Base is IArrayType)
					ta = (IArrayType)ta.Base;
				return pred(comcon, ta.Base);
			}
			return false;
		}

		/// <summary>
		/// Each nested array level adds one list of suffixes. The fold then crosses them left to
		/// right, so the outermost level varies slowest. For example, if the outer level yields two
		/// suffixes and the inner one three, the result has six entries.
		/// </summary>
		public static IEnumerable<string> EnumerateArrayIndicesRec(IScope scope, IArrayType tArr)
		{
			List<IEnumerable<string>> lssIndices = new List<IEnumerable<string>>();
			while (tArr != null)
			{
				lssIndices.Add(ListH.Create(EnumerateArrayIndices(scope, tArr)));
				tArr = tArr.Base as IArrayType;
			}
			return Fun.Foldl1(lssIndices,
				delegate(IEnumerable<string> s1, IEnumerable<string> s2) 
					{ return AllPairs(s1, s2, GenH.Intersperse(""));});
		}

		/// <summary>
		/// Within one level, the ranges of all dimensions are crossed, and the index strings are
		/// combined with the "," intersperser. Each result is then wrapped as "." + "[" + indices +
		/// "]".
		/// </summary>
		private static IEnumerable<string> EnumerateArrayIndices(IScope scope, IArrayType tArr)
		{
			IEnumerable<ArrayRange> rgRanges = Fun.Map(
				delegate(IArrayDimension dim) { return ArrayRange.Create(scope, dim); },
				tArr.Dimensions);
			return Fun.Map(
				delegate(string st) { return "." + "[" + st + "]"; },
				string.Empty,
				Fun.Foldl1(Fun.Map(EnumerateRange, rgRanges),
					delegate(IEnumerable<string> s1, IEnumerable<string> s2) 
						{ return AllPairs(s1, s2, GenH.Intersperse(","));}));
		}

		/// <summary>
		/// Yields r.Length consecutive integers starting at r.Min, formatted with the invariant
		/// culture. For example, min 1 and max 3 give "1", "2", "3".
		/// </summary>
		private static IEnumerable<string> EnumerateRange(ArrayRange r)
		{
			return Fun.Map(IntToStr, Fun.SeqI(r.Min, 1, r.Length));
		}

		private static string IntToStr(int i)
		{
			return i.ToString(NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// The result is built eagerly. The first sequence is the outer loop, so its elements vary
		/// slowest. Either sequence being empty gives an empty result.
		/// </summary>
		private static IEnumerable<W> AllPairs<U, V, W>(IEnumerable<U> us, IEnumerable<V> vs, Fun2<U, V, W> f)
		{
			List<W> l = new List<W>();
			foreach (U u in us)
				foreach (V v in vs)
					l.Add(f(u, v));
			return l;
		}

		/// <summary>
		/// Strips nested array levels in the same way as IsOfArrayType and returns the innermost
		/// element type.
		/// </summary>
		public static IType GetArrayBaseRec(IArrayType t)
		{
			while (t.Base is IArrayType)
				t = (IArrayType)t.Base;
			return t.Base;
		}

		public static bool IsPersistenceManager(IModuleInstance mi)
		{
			// The module name is compared against the literal "PersistenceManager". The IModule
			// overload compares it case-insensitively.
			return GenH.ModuleNameMatches("PersistenceManager", mi);
		}

		public static bool IsPersistenceManager(IModule md)
		{
			return GenH.StrEqCI("PersistenceManager", md.ModuleName);
		}

		public static bool IsPersistenceChannel(ICompileInfo ci, IModuleRepository mrep, IModuleInstance mi)
		{
			return IsPersistenceChannel(ci, mrep.Find(mi.ModulePath));
		}

		public static bool IsPersistenceChannel(ICompileInfo ci, IModuleInstanceObject mio)
		{
			return IsPersistenceChannel(ci, mio.MetaData);
		}

		/// <summary>
		/// A module that is not found, for example because mrep.Find returned null in the overload
		/// above, is not a channel.
		/// </summary>
		public static bool IsPersistenceChannel(ICompileInfo ci, IModule md)
		{
			return md != null && IsPersistenceChannel(ci, md.FBDeclaration);
		}

		public static bool IsPersistenceChannel(ICompileInfo ci, IDecl dclFB)
		{
			return ImplementsPersistenceInterface(ci, dclFB, "IPersistenceChannel");
		}

		/// <summary>
		/// Returns false when LibH reports -1 for the persistence library handle, or when that
		/// library has no declaration named stIface. Otherwise the answer comes from
		/// ci.ImplementsInterface.
		/// </summary>
		private static bool ImplementsPersistenceInterface(ICompileInfo ci, IDecl dclFB, string stIface)
		{
			int iLib = LibH.GetPersistenceLibHandle(ci);
			if (iLib == -1)
				return false;
			IDecl dclIface = ci.FindDeclaration(iLib, Guid.Empty, stIface);
			return dclIface != null && ci.ImplementsInterface(dclFB, dclIface);
		}

		public static bool IsDataStorage(ICompileInfo ci, IModuleInstanceObject mio)
		{
			return IsDataStorage(ci, mio.MetaData);
		}

		public static bool IsDataStorage(ICompileInfo ci, IModuleRepository mrep, IModuleInstance mi)
		{
			return IsDataStorage(ci, mrep.Find(mi.ModulePath));
		}

		public static bool IsDataStorage(ICompileInfo ci, IModule md)
		{
			return md != null && IsDataStorage(ci, md.FBDeclaration);
		}

		public static bool IsDataStorage(ICompileInfo ci, IDecl dclFB)
		{
			return ImplementsPersistenceInterface(ci, dclFB, "IDataStorage");
		}

		public static bool HasPersistenceGroups(ICompileInfo ci, IModule md)
		{
			return IsPersistenceManager(md) || IsPersistenceChannel(ci, md);
		}

		/// <summary>
		/// When the manager instance has no group list, this returns an empty list, so nothing is
		/// excluded.
		/// </summary>
		public static IList<string> GetExcludedGroups(IModuleInstance miPersManager)
		{
			IList<string> rgGroups = GetGroupsInternal(miPersManager);
			return rgGroups == null ? Fun.Tuple<string>() : rgGroups;
		}

		/// <summary>
		/// When the channel instance has no group list, it defaults to a single group named after
		/// the instance itself.
		/// </summary>
		public static IList<string> GetGroups(IModuleInstance miPersChannel)
		{
			IList<string> rgGroups = GetGroupsInternal(miPersChannel);
			return rgGroups == null ? Fun.Tuple(miPersChannel.InstanceName) : rgGroups;
		}

		private static IList<string> GetGroupsInternal(IModuleInstance mi)
		{
			return GetPersistenceInstanceData(mi).Groups;
		}

		/// <summary>
		/// The cast assumes the instance data stored under this prefix and id is a
		/// PersistenceInstanceData. Any other object there makes the cast throw.
		/// </summary>
		public static PersistenceInstanceData GetPersistenceInstanceData(IModuleInstance mi)
		{
			return (PersistenceInstanceData)
				mi.GetInstanceData(StandardExtension.SPrefix, PersistenceInstanceDataFactory.SDataId);
		}

		/// <summary>
		/// The context must also implement ICompileContext8, or the cast throws. The variables and
		/// POUs returned through the out parameters are discarded.
		/// </summary>
		public static IEnumerable<string> InstancePaths(ICompileContext comcon, ISignature sig)
		{
			ICompileContext8 comcon8 = (ICompileContext8)comcon;
			IVariable[] ssVars;
			ISignature[] ssPous;
			return comcon8.InstancePaths(sig, out ssVars, out ssPous, true, false, true);
		}

		private class ArrayRange
		{
			private int m_iMin, m_iMax;

			public ArrayRange(int iMin, int iMax)
			{
				m_iMin = iMin;
				m_iMax = iMax;
			}

			public int Min { get { return m_iMin; } }

			public int Max { get { return m_iMax; } }

			public int Length
			{
				// An upper bound below the lower one gives 0. For example, min 1 and max 3 give 1
				// + 3 − 1 = 3. The checked arithmetic throws OverflowException when the count
				// exceeds int.
				get{ return m_iMax < m_iMin ? 0 : checked(1 + m_iMax - m_iMin); }
			}

			/// <summary>
			/// Both bounds are evaluated in the given scope. If either cannot be evaluated, the
			/// method throws rather than guessing a range.
			/// </summary>
			public static ArrayRange Create(IScope scope, IArrayDimension dim)
			{
				bool bValidLower, bValidUpper;
				int nLower = dim.LowerBorderInt(out bValidLower, scope);
				int nUpper = dim.UpperBorderInt(out bValidUpper, scope);
				if (!bValidLower || !bValidUpper)
					throw new Exception("Invalid array dimensions: cannot determine bounds");
				return new ArrayRange(nLower, nUpper);
			}
		}
	}
}
