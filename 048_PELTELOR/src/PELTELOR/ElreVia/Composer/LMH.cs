/*
 * Classifies language-model signatures and types (structs, unions, function blocks, interfaces,
 * primitives, arrays) and decides which variables and types count as supported, resolving
 * user-defined types to their signatures through the compile context. Members and Vars collect a
 * signature's variables, optionally also those of its base signatures, and the union check uses
 * them to look for representant attributes. The array helpers unwrap nested array types down to
 * the innermost element type and expand every index combination into strings wrapped in ".[" and
 * "]". The module helpers recognize persistence managers by module name, recognize channels and
 * data storages by whether the function block implements an interface from the persistence
 * library, and read persistence group lists from per-instance data.
 */
namespace PELTELOR.ElreVia.Composer
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    internal static class LMH
    {
        /// <summary>
        /// For structs and function blocks only inputs, outputs, plain variables and static
        /// variables are returned, and Vars also drops properties; any other signature returns
        /// sig.All unfiltered, so bRecursive has no effect there.
        /// </summary>
        public static IEnumerable<IVariable> Members(ICompileContext comcon, ISignature2 sig, bool bRecursive)
        {
            if ((IsStruct(sig) || (sig.POUType == Operator.FunctionBlock)))
            {
                return Vars(comcon, sig, delegate(IVariable v) {
                    return (v.GetFlag(VarFlag.Input) || v.GetFlag(VarFlag.Output) || v.GetFlag(VarFlag.Variable)) || v.GetFlag(VarFlag.StaticVariable);
                }, bRecursive);
            }
            return sig.All;
        }

        /// <summary>
        /// With bRecursive the signatures come from IterateNull, starting at sig and stepping
        /// through GetBaseSignature, which yields null once a signature has no single resolvable
        /// base; without it only sig itself is used. The filtered variables of each signature are
        /// concatenated in that order.
        /// </summary>
        private static IEnumerable<IVariable> Vars(ICompileContext comcon, ISignature2 sig, Fun1<IVariable, bool> filter, bool bRecursive)
        {
            ILanguageModelManager4 lmm4 = (ILanguageModelManager4) SystemInstances.LanguageModelMgr;
            // The caller's predicate is combined with a test that rejects any variable carrying
            // the property attribute.
            Fun1<IVariable, bool> f = Fun.And<IVariable>(filter, Fun.Not<IVariable>(new Fun1<IVariable, bool>(LMH.IsProperty)));
            IEnumerable<ISignature2> sigs = bRecursive ? Fun.IterateNull<ISignature2>(sig, sig_ => LMH.GetBaseSignature(comcon, sig_)) : Fun.Tuple<ISignature2>(new ISignature2[] { sig });
            return Fun.Join<IVariable>(Fun.Map<ISignature2, IEnumerable<IVariable>>(sig_ => Fun.Filter<IVariable>(f, sig_.All), sigs));
        }

        private static bool IsProperty(IVariable v)
        {
            return v.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
        }

        /// <summary>
        /// A variable counts as constant if any one of the Const, S3ReadOnly or Constant flags is
        /// set.
        /// </summary>
        public static bool IsConst(IVariable var)
        {
            if (!var.GetFlag(VarFlag.Const))
            {
                return (var.GetFlag(VarFlag.S3ReadOnly) || var.GetFlag(VarFlag.Constant));
            }
            return true;
        }

        /// <summary>
        /// The base expression is resolved in a scope created for the signature's own Id; null is
        /// returned when there is no base expression, when nothing matches, or when the lookup
        /// finds more than one signature.
        /// </summary>
        private static ISignature2 GetBaseSignature(ICompileContext comcon, ISignature2 sig)
        {
            if (sig.BaseExpression != null)
            {
                IScope2 extended = (IScope2) comcon.CreateIScope(sig.Id);
                ISignature[] signatureArray = extended.FindSignature(sig.BaseExpression);
                if ((signatureArray != null) && (signatureArray.Length == 1))
                {
                    return (ISignature2) signatureArray[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Callers must check for TypeClass.UserDef first or catch the exception, as
        /// IsStructOrFBType and IsSupportedUnionType do.
        /// </summary>
        public static ISignature2 GetUserDefSignature(ICompileContext comcon, IType t)
        {
            if (t.Class != TypeClass.UserDef)
            {
                throw new Exception("GetUserDefSignature: Not a userdef type");
            }
            IUserdefType type = (IUserdefType) t;
            return (ISignature2) comcon.GetSignatureById(type.SignatureId);
        }

        public static bool IsInstanceSignature(ISignature sig)
        {
            // Structs, unions, function blocks, programs and type action blocks are the signatures
            // treated as having instances.
            return ((((IsStruct(sig) || IsUnion(sig)) || (sig.POUType == Operator.FunctionBlock)) || (sig.POUType == Operator.Program)) || (sig.POUType == Operator.TypeActionBlock));
        }

        public static bool IsStruct(ISignature sig)
        {
            // S3AnyType separates structs from unions: a Type with AggregateInit is a struct only
            // while that flag is clear, so no signature passes both IsStruct and IsUnion.
            return ((sig.POUType == Operator.Type) && (sig.GetFlag(SignatureFlag.AggregateInit) && !sig.GetFlag(SignatureFlag.S3AnyType)));
        }

        public static bool IsUnion(ISignature sig)
        {
            // A forward-declared Type is excluded here and reported by IsInterface instead.
            return ((sig.POUType == Operator.Type) && (sig.GetFlag(SignatureFlag.S3AnyType)) && !sig.GetFlag(SignatureFlag.S3ForwardDeclared));
        }

        public static bool IsInterface(ISignature sig)
        {
            if (sig.POUType != Operator.Interface)
            {
                return ((sig.POUType == Operator.Type) && sig.GetFlag(SignatureFlag.S3ForwardDeclared));
            }
            return true;
        }

        /// <summary>
        /// SubRange and Enum count as primitive; every other class, including UserDef and array
        /// types, falls through to false.
        /// </summary>
        public static bool IsPrimitiveType(IType t)
        {
            switch (t.Class)
            {
                case TypeClass.Bool:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                case TypeClass.Real:
                case TypeClass.LReal:
                case TypeClass.String:
                case TypeClass.WString:
                case TypeClass.Time:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.TimeOfDay:
                case TypeClass.SubRange:
                case TypeClass.Enum:
                case TypeClass.LTime:
                    return true;
            }
            return false;
        }

        public static bool IsStructOrFBType(ICompileContext comcon, IType t)
        {
            if (t.Class != TypeClass.UserDef)
            {
                return false;
            }
            return IsStructOrFBType(GetUserDefSignature(comcon, t));
        }

        public static bool IsStructOrFBType(ISignature2 sig)
        {
            return (IsStruct(sig) || (sig.POUType == Operator.FunctionBlock));
        }

        /// <summary>
        /// Structs and function blocks qualify by type alone, while a union also needs a
        /// representant, which depends on the variable.
        /// </summary>
        public static bool IsStructOrFBOrUnionType(ICompileContext comcon, IVariable var, IType t)
        {
            return (IsStructOrFBType(comcon, t) || IsSupportedUnionType(comcon, var, t));
        }

        public static bool IsSupportedUnionType(ICompileContext comcon, IVariable var, IType t)
        {
            if (t.Class != TypeClass.UserDef)
            {
                return false;
            }
            ISignature2 sigUnion = GetUserDefSignature(comcon, t);
            if (IsUnion(sigUnion))
            {
                return HasRepresentant(comcon, var, sigUnion);
            }
            return false;
        }

        /// <summary>
        /// The union is supported when the variable itself names a set representant, or otherwise
        /// when at least one union member has a representant or a persistence group.
        /// </summary>
        private static bool HasRepresentant(ICompileContext comcon, IVariable varUnion, ISignature2 sigUnion)
        {
            if (AttrH.GetUnionSetRepresentant(varUnion) == null)
            {
                // A union is neither a struct nor a function block, so Members returns
                // sigUnion.All unfiltered here, properties included.
                return Fun.Exists<IVariable>(Members(comcon, sigUnion, false), (Fun1<IVariable, bool>) (v => (AttrH.GetUnionRepresentant(v) != null) || (AttrH.GetPersistenceGroup(v) != null)));
            }
            return true;
        }

        public static bool IsSupportedBaseType(ICompileContext comcon, IVariable var, IType t)
        {
            return (IsPrimitiveType(t) || IsStructOrFBOrUnionType(comcon, var, t));
        }

        public static bool IsSupportedType(ICompileContext comcon, IVariable var, IType t)
        {
            // The base check looks at t, while the array check looks at var.Type, so an array
            // variable is accepted by the element type it contains.
            return (IsSupportedBaseType(comcon, var, t) || IsSupportedArrayType(comcon, var));
        }

        public static bool IsSupportedArrayType(ICompileContext comcon, IVariable var)
        {
            return IsOfArrayType(comcon, var, new Func<ICompileContext, IVariable, IType, bool>(LMH.IsSupportedBaseType));
        }

        /// <summary>
        /// Nested arrays (arrays whose base is again an array) are unwrapped to the innermost
        /// element type, and pred receives that type together with the original array variable.
        /// </summary>
        public static bool IsOfArrayType(ICompileContext comcon, IVariable var, Func<ICompileContext, IVariable, IType, bool> pred)
        {
            if (!(var.Type is IArrayType))
            {
                return false;
            }
            IArrayType type = (IArrayType) var.Type;
            while (type.Base is IArrayType)
            {
                type = (IArrayType) type.Base;
            }
            return pred(comcon, var, type.Base);
        }

        /// <summary>
        /// One list of index strings is built per nesting level, outermost first, and the levels
        /// are combined as a cartesian product through AllPairs, so an array of 2 elements whose
        /// base is an array of 3 yields 6 strings, with the outer index varying slowest.
        /// </summary>
        public static IEnumerable<string> EnumerateArrayIndicesRec(IScope scope, IArrayType tArr)
        {
            List<IEnumerable<string>> ranges = new List<IEnumerable<string>>();
            while (tArr != null)
            {
                ranges.Add(ListH.Create<string>(EnumerateArrayIndices(scope, tArr)));
                // The loop ends when the base is no longer an array type, so the element type
                // itself contributes no range.
                tArr = tArr.Base as IArrayType;
            }
            return Fun.Foldl1<IEnumerable<string>>(ranges, new Fun2<IEnumerable<string>, IEnumerable<string>, IEnumerable<string>>((s1, s2) => LMH.AllPairs<string, string, string>(s1, s2, GenH.Intersperse(string.Empty))));
        }

        private static IEnumerable<string> EnumerateArrayIndices(IScope scope, IArrayType tArr)
        {
            // Each dimension becomes an ArrayRange, each range its list of index strings, and the
            // dimensions of this one level are combined by AllPairs joined with ","; every
            // combined string is then wrapped as ".[" + ... + "]", so ARRAY[1..2, 3..4] gives 4
            // strings, the first being ".[1,3]".
            return Fun.Map<string, string>(st => ".[" + st + "]", string.Empty, Fun.Foldl1<IEnumerable<string>>(Fun.Map<ArrayRange, IEnumerable<string>>(new Fun1<ArrayRange, IEnumerable<string>>(LMH.EnumerateRange), Fun.Map<IArrayDimension, ArrayRange>(d => ArrayRange.Create(scope, d), (IEnumerable<IArrayDimension>) tArr.Dimensions)), new Fun2<IEnumerable<string>, IEnumerable<string>, IEnumerable<string>>((s1, s2) => LMH.AllPairs<string, string, string>(s1, s2, GenH.Intersperse(",")))));
        }

        private static IEnumerable<string> EnumerateRange(ArrayRange r)
        {
            // Produces the consecutive indices starting at Min with step 1, Length of them; a
            // range with Max below Min has Length 0.
            return Fun.Map<int, string>(new Fun1<int, string>(LMH.IntToStr), Fun.SeqI(r.Min, 1, r.Length));
        }

        private static string IntToStr(int i)
        {
            // The invariant culture keeps the generated index text free of locale-specific number
            // formatting.
            return i.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// The result is built eagerly, with us in the outer loop, so its order is u-major, and vs
        /// is enumerated again for each u; the count is |us| * |vs|, and it is empty if either
        /// input is empty.
        /// </summary>
        private static IEnumerable<W> AllPairs<U, V, W>(IEnumerable<U> us, IEnumerable<V> vs, Fun2<U, V, W> f)
        {
            List<W> list = new List<W>();
            foreach (U u in us)
            {
                foreach (V v in vs)
                {
                    list.Add(f(u, v));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the element type of the innermost array, following the same unwrapping as
        /// IsOfArrayType.
        /// </summary>
        public static IType GetArrayBaseRec(IArrayType t)
        {
            while (t.Base is IArrayType)
            {
                t = (IArrayType) t.Base;
            }
            return t.Base;
        }

        public static bool IsPersistenceManager(IModuleInstance mi)
        {
            return GenH.ModuleNameMatches("PersistenceManager", mi);
        }

        public static bool IsPersistenceManager(IModule md)
        {
            // The module name is compared case-insensitively.
            return GenH.StrEqCI("PersistenceManager", md.ModuleName);
        }

        public static bool IsPersistenceChannel(ICompileInfo ci, IModuleRepository mrep, IModuleInstance mi)
        {
            // mrep.Find can return null, which the IModule overload turns into false.
            return IsPersistenceChannel(ci, mrep.Find(mi.ModulePath));
        }

        public static bool IsPersistenceChannel(ICompileInfo ci, IModuleInstanceObject mio)
        {
            return IsPersistenceChannel(ci, mio.MetaData);
        }

        public static bool IsPersistenceChannel(ICompileInfo ci, IModule md)
        {
            if (md == null)
            {
                return false;
            }
            return IsPersistenceChannel(ci, md.FBDeclaration);
        }

        public static bool IsPersistenceChannel(ICompileInfo ci, IDecl dclFB)
        {
            return ImplementsPersistenceInterface(ci, dclFB, "IPersistenceChannel");
        }

        /// <summary>
        /// Returns false when the persistence library has no handle (-1), when the named interface
        /// declaration is not found in it, or when the function block does not implement it.
        /// </summary>
        private static bool ImplementsPersistenceInterface(ICompileInfo ci, IDecl dclFB, string stIface)
        {
            int persistenceLibHandle = LibH.GetPersistenceLibHandle(ci);
            if (persistenceLibHandle == -1)
            {
                return false;
            }
            IDecl a = ci.FindDeclaration(persistenceLibHandle, Guid.Empty, stIface);
            return ((a != null) && ci.ImplementsInterface(dclFB, a));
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
            if (md == null)
            {
                return false;
            }
            return IsDataStorage(ci, md.FBDeclaration);
        }

        public static bool IsDataStorage(ICompileInfo ci, IDecl dclFB)
        {
            return ImplementsPersistenceInterface(ci, dclFB, "IDataStorage");
        }

        /// <summary>
        /// Managers are recognized by module name, channels by the interface they implement.
        /// </summary>
        public static bool HasPersistenceGroups(ICompileInfo ci, IModule md)
        {
            return (IsPersistenceManager(md) || IsPersistenceChannel(ci, md));
        }

        /// <summary>
        /// When the instance data holds no group list, the manager excludes nothing and an empty
        /// list is returned.
        /// </summary>
        public static IList<string> GetExcludedGroups(IModuleInstance miPersManager)
        {
            IList<string> groupsInternal = GetGroupsInternal(miPersManager);
            if (groupsInternal == null)
            {
                return Fun.Tuple<string>(new string[0]);
            }
            return groupsInternal;
        }

        /// <summary>
        /// When the instance data holds no group list, the channel falls back to a single group
        /// named after its instance.
        /// </summary>
        public static IList<string> GetGroups(IModuleInstance miPersChannel)
        {
            IList<string> groupsInternal = GetGroupsInternal(miPersChannel);
            if (groupsInternal == null)
            {
                return Fun.Tuple<string>(new string[] { miPersChannel.InstanceName });
            }
            return groupsInternal;
        }

        private static IList<string> GetGroupsInternal(IModuleInstance mi)
        {
            return GetPersistenceInstanceData(mi).Groups;
        }

        public static PersistenceInstanceData GetPersistenceInstanceData(IModuleInstance mi)
        {
            return (PersistenceInstanceData) mi.GetInstanceData(StandardExtension.SPrefix, PersistenceInstanceDataFactory.SDataId);
        }

        public static IEnumerable<string> InstancePaths(ICompileContext comcon, ISignature sig)
        {
            IVariable[] variableArray;
            ISignature[] signatureArray;
            // Only the path strings are kept; the variables and signatures returned through the
            // out parameters are discarded.
            return ((ICompileContext8) comcon).InstancePaths(sig, out variableArray, out signatureArray, true, false, true);
        }

        /// <summary>
        /// Holds the inclusive lower and upper bounds of one array dimension, both evaluated to
        /// integers.
        /// </summary>
        private class ArrayRange
        {
            private int m_iMax;
            private int m_iMin;

            public ArrayRange(int iMin, int iMax)
            {
                this.m_iMin = iMin;
                this.m_iMax = iMax;
            }

            public int Min
            {
                get
                {
                    return this.m_iMin;
                }
            }

            public int Max
            {
                get
                {
                    return this.m_iMax;
                }
            }

            /// <summary>
            /// Bounds are inclusive, so 3..5 gives 1 + 5 - 3 = 3; a reversed range gives 0, and the
            /// checked arithmetic throws OverflowException when the span does not fit in an int,
            /// e.g. int.MinValue..int.MaxValue.
            /// </summary>
            public int Length
            {
                get
                {
                    if (this.m_iMax >= this.m_iMin)
                    {
                        return checked((1 + this.m_iMax) - this.m_iMin);
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Both bounds must evaluate to integers in the given scope, otherwise an exception is
            /// thrown; bOk is initialized because LowerBorderInt takes it by ref, while the upper
            /// flag is passed as out.
            /// </summary>
            public static LMH.ArrayRange Create(IScope scope, IArrayDimension dim)
            {
                bool bOk = false;
                int iMin = dim.LowerBorderInt(ref bOk, scope);
                bool bOkUpper = false;
                int iMax = dim.UpperBorderInt(out bOkUpper, scope);
                if (!(bOk && bOkUpper))
                {
                    throw new Exception("Invalid array dimensions: cannot determine bounds");
                }
                return new LMH.ArrayRange(iMin, iMax);
            }
        }
    }
}
