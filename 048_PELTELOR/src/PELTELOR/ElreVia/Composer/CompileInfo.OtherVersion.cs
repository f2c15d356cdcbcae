/*
 * Answers questions about IEC types, literals, constant expressions, declarations and variable
 * paths by delegating to the language model manager and its pre-compile utilities. Type names are
 * compiled with GetType, declarations are looked up through an evaluation context built from a
 * project handle, an application GUID and an object GUID, and constant expressions are folded with
 * a constant evaluator in such a context. Conversions between CLR values, literal values and IEC
 * literal text use the manager's converters, while range, kind and string-length checks reject
 * values before conversion. Most failures are reported as null or false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.PlcLogicObject;

using _3Core = PELTELOR.ElreVia.Core;
using _3Objects = PELTELOR.ElreVia.Core.Objects;
using _3LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using _3Utilities = PELTELOR.ElreVia.Utilities;
using _3DeviceObject = PELTELOR.ElreVia.DeviceObject;
using _3POUObject = PELTELOR.ElreVia.POUObject;
using _3DUTObject = PELTELOR.ElreVia.DUTObject;
using _3GVLObject = PELTELOR.ElreVia.GVLObject;
using _3LibManObject = PELTELOR.ElreVia.LibManObject;
using _3LogModel = PELTELOR.ElreVia.Core.LanguageModel;
using _3SysObj = PELTELOR.ElreVia.ApplicationObject;
using _3LogUti = PELTELOR.ElreVia.LanguageModelUtilities;
using _3Fun = PELTELOR.ElreVia.Utilities.Fun;

using PELTELOR.ElreVia.Composer.Resources;

namespace PELTELOR.ElreVia.Composer
{
	class CompileInfo : ICompileInfo3
	{
		/// <summary>
		/// Created lazily by Singleton on first access and reused afterwards; the static helpers
		/// use it to reach instance members such as IsEnumType.
		/// </summary>
		private static CompileInfo s_ci;
		/// <summary>
		/// Cached on first read of LMU, so the system instance is looked up only once.
		/// </summary>
		private static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities s_lmu;
		/// <summary>
		/// Owned by this instance and built in the constructor; pool library lookups go through it.
		/// </summary>
		private PoolLibSearcher m_libSearcher;
		
		public static LanguageModelUtilities.ILanguageModelUtilities LMU {
			get {
				if (s_lmu == null) {
					s_lmu = OH.GetSystemInstance<LanguageModelUtilities.ILanguageModelUtilities>();
				}
				return s_lmu;
			}
		}

		/// <summary>
		/// Every read re-casts the current pre-compile utilities of LMU; the cast throws if they do
		/// not implement the version 3 interface.
		/// </summary>
		public static LanguageModelUtilities.IPreCompileUtilities3 PCU {
			get {
				return (LanguageModelUtilities.IPreCompileUtilities3) LMU.PreCompileUtils;
			}
		}

		public static CompileInfo Singleton {
			get {
				if (s_ci == null) {
					s_ci = new CompileInfo();
				}
				return s_ci;
			}
		}

		public CompileInfo() {
			this.m_libSearcher = new PoolLibSearcher();
		}

		/// <summary>
		/// The derived declaration must be a function block or an interface and the base must be an
		/// interface; anything else throws. Matching is by equal project handle and
		/// case-insensitive name, so equally named interfaces from different projects do not match.
		/// </summary>
		public bool ImplementsInterface(IDecl dclDerived, IDecl dclItfBase)
		{
			if (dclDerived == null || dclItfBase == null) {
				throw new ArgumentNullException();
			}
			EDeclType tyDerived = dclDerived.DeclType;
			if (!((tyDerived == EDeclType.FunctionBlock || tyDerived == EDeclType.Interface) && 
			      dclItfBase.DeclType == EDeclType.Interface)) {
				throw new ArgumentException("ImplementsInterface: expected Fb or interface");
			}
			// An interface counts as implementing itself, so it is prepended to its own interface
			// list; a function block is checked only against the interfaces it has.
			IEnumerable<IDecl> ifcs = dclDerived.AllInterfaces;
			IEnumerable<IDecl> ifcsAndSelf = dclDerived.DeclType == EDeclType.Interface ?
				_3Fun.Join<IDecl>(_3Fun.Tuple(dclDerived), ifcs) : ifcs;
			return _3Fun.Exists
				(ifcsAndSelf,
				 delegate(IDecl dcl) {
					 return (dcl.Pos.ProjectHandle == dclItfBase.Pos.ProjectHandle &&
					         GenH.StrEqCI(dcl.Name, dclItfBase.Name)); });
		}
		
		public int FindPoolLibByTitleAndCompany(string stTitle, string stCompany)
		{
			return this.m_libSearcher.FindByTitleAndCompany(stTitle, stCompany);
		}
		
		/// <summary>
		/// Primitive types need no calling declaration and are parsed directly; the parsed type
		/// class is discarded. Enum types need the caller's position to find the enum, and any
		/// other type yields null.
		/// </summary>
		public object FromIECLiteral(IDecl dclCalling, string stValue, string stType)
		{
			if (stValue == null || stType == null) {
				throw new ArgumentNullException("value or stType");
			}

			if (IsPrimitiveType(stType)) {
				_3LogModel.TypeClass type;
				return PrimitiveFromIECLiteral(stValue, out type);
			}

			if (dclCalling == null) {
				throw new ArgumentNullException("dclCalling");
			}
			
			if (IsEnumType(dclCalling, stType)) {
				// remove ENUMTYPE.
				string[] arr = stValue.Split('.');
				string stEnumValue = arr[arr.Length - 1];
				if (_3Fun.Exists(this.EnumConstants(dclCalling, stType),
				                 delegate(string stEnumConst) { return GenH.StrEqCI(stEnumConst, stEnumValue); })) {
					return stEnumValue;
				} else {
					return null;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// True when the expression folds to a constant in the caller's context; the folded value
		/// itself is discarded.
		/// </summary>
		public bool IsConstantExpression(IDecl dclCalling, string stExpr)
		{
			if (dclCalling == null) {
				throw new ArgumentNullException("dclCalling");
			}
			_3LogModel.ILiteralValue v;
			return TryToGetConstantExpressionValue(dclCalling, stExpr, out v);
		}

		/// <summary>
		/// An unknown type yields false. Enum literals are checked by name through FromIECLiteral;
		/// all other literals are parsed, checked by kind and length, and must convert to raw bytes
		/// for the target type. Any exception during these checks yields false.
		/// </summary>
		public bool IsValidLiteral(IDecl dclCalling, string stLit, string stType)
		{
			_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;
			_3LogModel.IType t = CompileInfo.GetType(stType);
			if (t == null) {
				return false;
			}
			if (t.Class == _3LogModel.TypeClass.Enum) {
				return this.FromIECLiteral(dclCalling, stLit, stType) != null;
			} else {
				try {
					_3LogModel.TypeClass type;
					object op = CompileInfo.PrimitiveFromIECLiteral(stLit, out type);
					int strlen;
					// A string length expression that does not fold to a constant makes every
					// literal invalid for that type.
					if (!GetStringLenIfStringType(dclCalling, t, out strlen)) {
						return false;
					}
					// The branch follows the parsed literal's class, and the target type must have
					// the same class. Example: for a target of length 5, a parsed string of 6
					// characters fails the length test.
					if (type == _3LogModel.TypeClass.String) {
						// STRING literals must also contain only ASCII characters; WSTRING
						// literals below have no such restriction.
						return t != null && op != null && t.Class == _3LogModel.TypeClass.String 
							&& (op as string).Length <= strlen
							&& HasOnlyASCIICharacters(op as string)
							&& lmgr.ConvertToRaw(op, t, Guid.Empty, _3LogModel.ByteOrder.Default) != null;
					} else if (type == _3LogModel.TypeClass.WString) {
						return t != null && op != null && t.Class == _3LogModel.TypeClass.WString 
							&& (op as string).Length <= strlen
							&& lmgr.ConvertToRaw(op, t, Guid.Empty, _3LogModel.ByteOrder.Default) != null;
					} else {
						return t != null && op != null && lmgr.ConvertToRaw(op, t, Guid.Empty, _3LogModel.ByteOrder.Default) != null;
					}
				} catch {
					return false;
				}
			}
		}
		
		/// <summary>
		/// Returns the declared length of a STRING or WSTRING when its length expression folds to a
		/// constant, and false with -1 when it does not. Without a length expression string types
		/// get 80 and every other type gets 0, both reported as success.
		/// </summary>
		private static bool GetStringLenIfStringType
			(IDecl dclCalling, _3LogModel.IType t, out int iStringLen) {
			_3LogModel.IExpression expr = null;
			if (t is _3LogModel.IStringType) {
				expr = (t as _3LogModel.IStringType).LengthExpression;
			} else if (t is _3LogModel.IWStringType) {
				expr = (t as _3LogModel.IWStringType).LengthExpression;
			}
			if (expr != null) {
				_3LogModel.ILiteralValue v = null;
				if (CompileInfo.TryToGetConstantExpressionValue(dclCalling, expr, out v)) {
					iStringLen = (int)v.SignedLong;
					return true;
				} else {
					iStringLen = -1;
					return false;
				}
			} else {
				if (t is _3LogModel.IStringType || 
				    t is _3LogModel.IWStringType) {
					iStringLen = 80;
				} else {
					iStringLen = 0;
				}
				return true;
			}
		}
		
		/// <summary>
		/// Encodes the text with the ASCII encoder, decodes it back and compares with the input.
		/// The standard ASCII encoding replaces characters outside ASCII with '?', so "é" comes
		/// back as "?" and the comparison fails.
		/// </summary>
		public static bool HasOnlyASCIICharacters(string str)
        {
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();

            System.Text.Encoder ascii_encoder = ascii.GetEncoder();
            int bytesUsed, charsUsed;
            byte[] bytes = new byte[str.Length];
            bool completed;
            char[] chars = new char[str.Length];

            ascii_encoder.Convert(str.ToCharArray(), 0, str.Length, 
					bytes, 0, str.Length, true, 
					out bytesUsed, out charsUsed, out completed);

            // Each ASCII character takes exactly one byte, so a count mismatch or an incomplete
            // conversion already rules the text out.
            if (!completed || charsUsed != bytesUsed)
            {
                return false;
            }
            System.Text.Decoder ascii_decoder = ascii.GetDecoder();
            ascii_decoder.Convert(bytes, 0, str.Length, chars, 0, str.Length, true, 
					out bytesUsed, out charsUsed, out completed);
            if (!completed || charsUsed != bytesUsed)
            {
                return false;
            }
            string s = new string(chars);
            if (s.Equals(str))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Returns null for an unknown type, a non-bool value for a boolean-like type, a value
		/// outside the pre-checked range, or any exception during conversion.
		/// </summary>
		public static string PrimitiveToIECLiteral(object value, string stType)
		{
			_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;

			_3LogModel.IConverterToIEC conv = 
				lmgr.GetConverterToIEC(true, true, _3LogModel.DisplayMode.Decimal);
			try {
				_3LogModel.ICompiledType ct = CompileInfo.GetType(stType);
				if (ct == null) {
					return null;
				}
				// boolean types accept only boolean values
				if ((ct.Class == _3LogModel.TypeClass.Bool) || (ct.Class == _3LogModel.TypeClass.Bit) || (ct.Class == _3LogModel.TypeClass.Enm_NONCODEGEN))
				{if (!(value is bool)){return null;}}
				
				// check limits of integer and real values
				if ((ct.IsInteger && CompileInfo.PreCheckIntegerRange(value, ct.Class) == false)
				    || (ct.Class == _3LogModel.TypeClass.Real && CompileInfo.PreCheckRealRange(value) == false))
				{return null;}

				
				// The converter's text for string classes is split into its first and last
				// characters and the part between them; only the inner part is escaped for the
				// string class, then the ends are put back.
				if (ct.Class == _3LogModel.TypeClass.String || ct.Class == _3LogModel.TypeClass.WString) {
					string st = conv.GetLiteralText(value, ct.Class);
					return st[0] + ExtST.Escape(st.Substring(1, st.Length - 2), ct.Class) + st[st.Length - 1];
				}
				return conv.GetLiteralText(value, ct.Class);
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Limit check for REAL/ LREAl.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static bool PreCheckRealRange(object value)
		{
			// Float values always fit; a double is accepted only within the single-precision
			// range, so 1e39 is rejected, and any other value type passes to the converter.
			if (value is float) { 
				return true;
			}
			if (value is double) { 
				double dbvalue = (double)value; 
				return (dbvalue >= System.Single.MinValue && dbvalue <= System.Single.MaxValue); 
			}
			return true;
		}
		
		/// <summary>
		/// limit check for integer value.
		/// it has been return true, if overcase. then, check on compiler.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static bool PreCheckIntegerRange(object value, _3LogModel.TypeClass tc)
		{
			// The 64-bit classes return true here, as do all classes not listed in the switch;
			// only the listed 8, 16 and 32 bit classes get a bounds check.
			if (tc == _3LogModel.TypeClass.ULInt || tc == _3LogModel.TypeClass.LInt || tc == _3LogModel.TypeClass.LWord)
			{
				return true;
			}
			long min = 0;
			long max = 0;
			
			switch (tc)
			{
				case _3LogModel.TypeClass.Int8:
					min = (long)System.SByte.MinValue;
					max = (long)System.SByte.MaxValue;
					break;
				case _3LogModel.TypeClass.Byte:
				case _3LogModel.TypeClass.UInt8:
					min = (long)System.Byte.MinValue;
					max = (long)System.Byte.MaxValue;
					break;
				case _3LogModel.TypeClass.Int16:
					min = (long)System.Int16.MinValue;
					max = (long)System.Int16.MaxValue;
					break;
				case _3LogModel.TypeClass.Word:
				case _3LogModel.TypeClass.UInt16:
					min = (long)System.UInt16.MinValue;
					max = (long)System.UInt16.MaxValue;
					break;
				case _3LogModel.TypeClass.Int32:
					min = (long)System.Int32.MinValue;
					max = (long)System.Int32.MaxValue;
					break;
				case _3LogModel.TypeClass.DWord:
				case _3LogModel.TypeClass.UInt32:
					min = (long)System.UInt32.MinValue;
					max = (long)System.UInt32.MaxValue;
					break;
				default:
					return true;
			}
			long lnvalue;
			// The value is checked through its text form, so text that does not parse as a 64-bit
			// integer, such as "3.5", fails. Example: 300 for Byte parses but exceeds 255, so the
			// caller returns null.
			if (!Int64.TryParse(value.ToString(), out lnvalue))  {return false;}
			
			return (lnvalue >= min && lnvalue <= max);
		}

		/// <summary>
		/// The converter reports both the value and the type class it found; when it throws, the
		/// result is null with class Void, which callers use as the failure signal.
		/// </summary>
		public static object PrimitiveFromIECLiteral(string st, out _3LogModel.TypeClass type)
		{
			_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;
			_3LogModel.IConverterFromIEC fcv = lmgr.GetConverterFromIEC();
			object ret = null;
			_3LogModel.TypeClass tt = default(_3LogModel.TypeClass);
			try{
				fcv.GetLiteralValue(st, ref ret, ref tt);
				type = tt;
				return ret;
			}catch (Exception) {
				type = _3LogModel.TypeClass.Void;
				return null;
			}
		}
		
		/// <summary>
		/// True when the compiled form of the type name is one the pre-compile utilities consider
		/// primitive.
		/// </summary>
		public bool IsPrimitiveType(string stType)
		{
			return PCU.IsPrimitiveType(CompileInfo.GetType(stType));
		}
		
		public static bool IsPrimitiveTypeS(_3LogModel.ICompiledType ct)
		{
			return PCU.IsPrimitiveType(ct);
		}
		
		/// <summary>
		/// Only user-defined types can qualify; the declaration is looked up in the scope of the
		/// type's own source position.
		/// </summary>
		public bool IsInterfaceType(IIECType t) {
			if (!(t is IIECUserDefType)) {
				return false;
			}
			IIECUserDefType ud = (IIECUserDefType) t;	
			IDecl dcl = FindDeclaration(ud.Pos.ProjectHandle, 
			                            ud.Pos.ObjectGuid,
			                            t.Name);
			return dcl != null && dcl.DeclType == EDeclType.Interface;
		}
		
		public bool IsFBOrStructType(IIECType t) {
			if (!(t is IIECUserDefType)) {
				return false;
			}
			IIECUserDefType ud = (IIECUserDefType) t;	
			IDecl dcl = FindDeclaration(ud.Pos.ProjectHandle, 
			                            ud.Pos.ObjectGuid,
			                            t.Name);
			return dcl != null && 
					(dcl.DeclType == EDeclType.FunctionBlock ||
			         dcl.DeclType == EDeclType.Struct);
		}
		
		public bool IsIntegralType(IIECType t) {
			return TypeH.IsIntegral(t.LMMType.Class);
		}
		
		/// <summary>
		/// Creates a scanner over the name and asks it to match an identifier token; a positive
		/// match result counts as a valid identifier.
		/// </summary>
		public static bool IsIECIdent(string stName)
		{
			_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;
			_3LogModel.IScanner sc;
			sc = lmgr.CreateScanner(stName, true, true, true, true);
			_3LogModel.IToken tok;
			return sc.Match(_3LogModel.TokenType.Identifier, true, out tok) > 0;
		}
		
		public bool IsIECIdentifier(string st) {
			return IsIECIdent(st);
		}
		
		/// <summary>
		/// Resolves the enum in the project and object scope of the calling declaration.
		/// </summary>
		public bool IsEnumType(IDecl dclCalling, string stType)
		{
			ISourcePos pos = dclCalling.Pos;
			return IsEnumTypeS(pos.ProjectHandle, pos.ObjectGuid, stType);
		}
		
		public static bool IsEnumTypeS(int nProj, Guid gdObj, string stType)
		{
			return GetEnumSig(nProj, gdObj, stType) != null;
		}
		
		/// <summary>
		/// Throws when the calling declaration is missing or the type is not an enum visible from
		/// it; otherwise yields the original spelling of each enum constant.
		/// </summary>
		public IEnumerable<string> EnumConstants(IDecl dclCalling, string stType) {
			if (dclCalling == null) {
				throw new ArgumentNullException("dclCalling");
			}
			
			ISourcePos pos = dclCalling.Pos;
			_3LogModel.ISignature2 es = GetEnumSig(pos.ProjectHandle, pos.ObjectGuid, stType);
			if (es == null) {
				throw new ArgumentException("Enum not found");
			}
			return _3Fun.Map<_3LogModel.IVariable, string>
				(delegate(_3LogModel.IVariable v) { return v.OrgName; }, "", es.Constant);
		}

		/// <summary>
		/// Three tests must all pass: the type name compiles to the Enum class, a declaration with
		/// that name is found from the given scope, and its signature is a predefined enum
		/// signature. Otherwise null.
		/// </summary>
		public static _3LogModel.ISignature2 GetEnumSig(int nProj, Guid gdObj, string stType)
		{
			_3LogModel.ICompiledType t = CompileInfo.GetType(stType);
			if (t != null && t.Class == _3LogModel.TypeClass.Enum) {
				IDecl d = CompileInfo.FindDeclarationS(nProj, gdObj, stType);
				if (d == null) {
					return null;
				}
				if (!IsEnumSig(d.Signature)) {
					return null;
				}
				return d.Signature;
			}
			return null;
		}

		/// <summary>
		/// Collects the library manager item path from the context project, within the given
		/// application, to the attracted project. With more than one item the top is discarded and
		/// the project of the next item is returned; a short path or an item without a project
		/// falls back to the context project.
		/// </summary>
		public static int GetAttractingProjectHandle(int nContextProj, Guid gdContextApp, int nAttractedProj)
		{
			Stack<_3LibManObject.ILibManItem> s = new Stack<_3LibManObject.ILibManItem>();
			LibH.GetItemPathFromProjectRec
				(s, LibH.GetProjectFromHandle(nContextProj), gdContextApp, LibH.GetProjectFromHandle(nAttractedProj));
			if (s.Count > 1) {
				s.Pop();
				_3Core.IProject p = LibH.GetProjectFromLibManItem(s.Peek());
				if (p == null) {
					return nContextProj;
				}
				return p.Handle;
			} else {
				return nContextProj;
			}
		}
		
		/// <summary>
		/// Returns the GUID of the first ancestor stub that is an application object, or Guid.Empty
		/// when there is none.
		/// </summary>
		public static Guid GetParentApp(int nProj, Guid gdObj)
		{	
			_3Objects.IMetaObjectStub stub = _3Fun.Find(OH.HasObjType<_3SysObj.IApplicationObject>, OH.Ancestors(OH.GetStub(nProj, gdObj)));
			if (stub == null) {
				return Guid.Empty;
			}
			return stub.ObjectGuid;
		}
		
		/// <summary>
		/// The attracting project is computed from the primary project and the object's parent
		/// application, so library objects are evaluated as seen from the primary project.
		/// </summary>
		public static _3LogUti.IEvaluationContext GetEvaluationContext(int nProjPos, Guid gdPos)
		{
			_3LogUti.IPreCompileUtilities2 pcu = CompileInfo.LMU.PreCompileUtils as _3LogUti.IPreCompileUtilities2;
			return pcu.CreateContext2(nProjPos, CompileInfo.GetAttractingProjectHandle(Common.PrimaryProject().Handle, 
			                                                                    CompileInfo.GetParentApp(nProjPos, gdPos),
			                                                                    nProjPos), gdPos);
		}
		
		/// <summary>
		/// Literals are read straight from the parse tree with no context; anything else is folded
		/// by a constant evaluator in the calling declaration's evaluation context.
		/// </summary>
		public static bool TryToGetConstantExpressionValue
			(IDecl dclCalling, string stExpr, out _3LogModel.ILiteralValue val) {
			_3LogModel.IScanner sc =
				_3Core.SystemInstances.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
			_3LogModel.IParser2 parser =
				(_3LogModel.IParser2) _3Core.SystemInstances.LanguageModelMgr.CreateParser(sc);
			_3LogModel.IExpression ex = parser.ParseExpression();
			if (ex.IsLiteral) {
				val = ex.Literal(null);
				return true;
			} else {
				return TryToGetConstantExpressionValue
					(CompileInfo.GetEvaluationContext(dclCalling.Pos.ProjectHandle, dclCalling.Pos.ObjectGuid),
				     stExpr, out val);
			}
		}

		public static bool TryToGetConstantExpressionValue
			(IDecl dclCalling, _3LogModel.IExpression Expr, out _3LogModel.ILiteralValue val) {
			if (Expr.IsLiteral) {
				val = Expr.Literal(null);
				return true;
			} else {
				return TryToGetConstantExpressionValue
					(CompileInfo.GetEvaluationContext(dclCalling.Pos.ProjectHandle, dclCalling.Pos.ObjectGuid),
				     Expr, out val);
			}
		}

		/// <summary>
		/// Only LanguageModelUtilitiesException is turned into a null value; other exceptions from
		/// the evaluator reach the caller. A null result means the expression is not constant.
		/// </summary>
		private static bool TryToGetConstantExpressionValue
			(_3LogUti.IEvaluationContext eva, string stExpr, out _3LogModel.ILiteralValue val) {
			_3LogUti.IPreCompileUtilities2 pcu = CompileInfo.LMU.PreCompileUtils as _3LogUti.IPreCompileUtilities2;
			_3LogUti.IConstantEvaluator c = pcu.CreateConstantEvaluator(eva);
			try{
			val = c.Evaluate(stExpr);
			} catch (LanguageModelUtilitiesException) {
				val = null;
			}
			if (val != null) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Same as the string overload but evaluates an already parsed expression, which lets array
		/// bounds and string lengths be folded without re-parsing.
		/// </summary>
		private static bool TryToGetConstantExpressionValue
			(_3LogUti.IEvaluationContext eva, _3LogModel.IExpression Expr,
			 out _3LogModel.ILiteralValue val) {
			_3LogUti.IPreCompileUtilities2 pcu = CompileInfo.LMU.PreCompileUtils as _3LogUti.IPreCompileUtilities2;
			_3LogUti.IConstantEvaluator c = pcu.CreateConstantEvaluator(eva);
			try{
			val = c.Evaluate(Expr);
			} catch (LanguageModelUtilitiesException) {
				val = null;
			}
			if (val != null) {
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Null when the expression does not fold to a constant; a missing calling declaration
		/// throws.
		/// </summary>
		public static _3LogModel.ILiteralValue FromConstantExpressionToLiteralValue(IDecl dclCalling, string stExpr)
		{
			if (dclCalling == null) {
				throw new ArgumentNullException("dclCalling");
			}
			
			_3LogModel.ILiteralValue v;
			if (TryToGetConstantExpressionValue(dclCalling, stExpr, out v)) {
				return v;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Enum types pass the expression text through unchanged. Otherwise the expression is
		/// folded and converted only when the literal kind suits the target class; exceptions from
		/// the kind check or conversion give null, but exceptions from evaluation are not caught
		/// here.
		/// </summary>
		public static string FromConstantExpressionToIEC(IDecl dclCalling, string stExpr, string stType, _3LogModel.TypeClass type)
		{
			if (Singleton.IsEnumType(dclCalling, stType)) {
				return stExpr;
			}
			
			_3LogModel.ILiteralValue v = null;
			v = FromConstantExpressionToLiteralValue(dclCalling, stExpr);
			if (v != null) {
				try {
					if (IsValidLiteralValue(v, type)) {
						return IECFromLiteralValue(v, type);
					}
				} catch {
					return null;
				}
			}
			return null;
		}
		
		/// <summary>
		/// REAL and LREAL accept integer literals as well as doubles. The integer, date and time
		/// classes accept only signed or unsigned long literals. Any class not listed, including
		/// Enum, is rejected.
		/// </summary>
		private static bool IsValidLiteralValue(_3LogModel.ILiteralValue val, _3LogModel.TypeClass type) {
			switch (type) {
				case _3LogModel.TypeClass.Enm_NONCODEGEN:
				case _3LogModel.TypeClass.Bit:
				case _3LogModel.TypeClass.Bool:
					return val.KindOf == _3LogModel.KindOfLiteral.BoolValue;
				case _3LogModel.TypeClass.Real:
				case _3LogModel.TypeClass.Lreal:
					return val.KindOf == _3LogModel.KindOfLiteral.Double ||
						val.KindOf == _3LogModel.KindOfLiteral.SignedLong ||
						val.KindOf == _3LogModel.KindOfLiteral.UnsignedLong;
				case _3LogModel.TypeClass.LInt: 
				case _3LogModel.TypeClass.Int:
				case _3LogModel.TypeClass.Int16:
				case _3LogModel.TypeClass.Int32:
				case _3LogModel.TypeClass.Int8:
				case _3LogModel.TypeClass.SInt:
				case _3LogModel.TypeClass.UInt:
				case _3LogModel.TypeClass.UInt16:
				case _3LogModel.TypeClass.UInt32:
				case _3LogModel.TypeClass.UInt8:
				case _3LogModel.TypeClass.ULInt:
				case _3LogModel.TypeClass.USInt:
				case _3LogModel.TypeClass.LWord:
				case _3LogModel.TypeClass.DWord:
				case _3LogModel.TypeClass.Word:
				case _3LogModel.TypeClass.Byte:
				case _3LogModel.TypeClass.Date:
				case _3LogModel.TypeClass.Dt:
				case _3LogModel.TypeClass.Time:
				case _3LogModel.TypeClass.Tod:
					return val.KindOf == _3LogModel.KindOfLiteral.SignedLong ||
						val.KindOf == _3LogModel.KindOfLiteral.UnsignedLong;
				case _3LogModel.TypeClass.String:
				case _3LogModel.TypeClass.WString:
					return val.KindOf == _3LogModel.KindOfLiteral.String;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// Returns the folded value as a CLR string, bool, float, long or ulong depending on the
		/// literal kind; other kinds and non-constant expressions give null.
		/// </summary>
		public object FromConstantExpression(IDecl dclCalling, string stExpr) {
			_3LogModel.ILiteralValue v = null;
			v = FromConstantExpressionToLiteralValue(dclCalling, stExpr);
			if (v != null) {
				_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;
				_3LogModel.IConverterToIEC conv = lmgr.GetConverterToIEC(false, false, _3LogModel.DisplayMode.Decimal);
				switch (v.KindOf) {
				case _3LogModel.KindOfLiteral.String:
					return v.String;
				case _3LogModel.KindOfLiteral.BoolValue:
					return v.Bool;
				case _3LogModel.KindOfLiteral.Double:
					return v.Float;
				case _3LogModel.KindOfLiteral.SignedLong:
					return v.SignedLong;
				case _3LogModel.KindOfLiteral.UnsignedLong:
					return v.UnsignedLong;
				}
			}
			return null;
		}
		
		/// <summary>
		/// An enum signature must be predefined and of the ENUM_FUNC operator type; null counts as
		/// not an enum.
		/// </summary>
		private static bool IsEnumSig(_3LogModel.ISignature sig)
		{
			return sig != null && 
				sig.POUType == _3LogModel.Operator.ENUM_FUNC &&
				sig.GetFlag(_3LogModel.SignatureFlag.Predefined);
		}
		
		private static _3LogModel.ICompiledType2 GetType(string stType)
		{
			return CompileInfo.PCU.GetCompiledType(stType);
		}
		
		/// <summary>
		/// Wraps the found signature in a new Decl each call, so two lookups of the same type give
		/// distinct objects.
		/// </summary>
		public static IDecl FindDeclarationS(int nProj, Guid gdObj, string stTypeName) 
		{
			_3LogModel.ISignature2 s = FindTypeSignature2FromCallingObj(nProj, gdObj, stTypeName);
			if (s != null) {
				return new Decl(s);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Searches with empty application and object GUIDs, so only the type's project handle
		/// scopes the lookup.
		/// </summary>
		public static IDecl FindDeclarationRS(IIECUserDefType dr)
		{
			_3LogModel.ISignature2 s = FindTypeSignature2(dr.Pos.ProjectHandle,
			                                              Guid.Empty,
			                                              Guid.Empty,
			                                              dr.Name);
			if (s != null) {
				return new Decl(s);
			} else {
				return null;
			}
		}

		public IDecl FindDeclaration(int nProj, Guid gdObj, string stTypeName) 
		{
			return CompileInfo.FindDeclarationS(nProj, gdObj, stTypeName);
		}

		/// <summary>
		/// Walks up from the calling object through parent stubs until it reaches an application
		/// object or Guid.Empty; that application, or Guid.Empty, scopes the search along with the
		/// calling object. A project handle of -1 or an empty name throws.
		/// </summary>
		private static _3LogModel.ISignature2 FindTypeSignature2FromCallingObj(int nProj, Guid gdObj, string stTypeName)
		{
			if (nProj == -1 ||
			    String.IsNullOrEmpty(stTypeName)) {
				throw new ArgumentException("FindTypeSignature2FromCallingObj");
			}
	                Guid gdApp = gdObj;
            while (gdApp != Guid.Empty && !OH.HasObjType<_3SysObj.IApplicationObject>(nProj, gdApp))
            {
                _3Objects.IMetaObjectStub stub = OH.GetStub(nProj, gdApp);
                gdApp = stub.ParentObjectGuid;
            }
            return FindTypeSignature2(nProj, gdApp, gdObj, stTypeName);
        }

        private static _3LogModel.ISignature2 FindTypeSignature2(int nProj, Guid gdApp, Guid gdObj, string stTypeName)
		{
            _3LogModel.ISignature2 sig = CompileInfo.PCU.FindTypeSignature2(GetContext(nProj, gdApp, gdObj), stTypeName);
			return sig;
		}
		
		public IEnumerable<_3LogModel.ISignature2> AllInterfaces(_3LogModel.ISignature2 sig) {
			_3LogModel.ILanguageModelManager4 lmgr = (_3LogModel.ILanguageModelManager4) _3Core.SystemInstances.LanguageModelMgr;
			return lmgr.GetAllInterfaces(sig);
		}

        /// <summary>
        /// Returns null with an empty message when there is no initializer. For user-defined types
        /// only enums are accepted, and their initializer text is returned as written. Literals are
        /// returned as written; other expressions are folded in the given context and converted for
        /// the variable's type class, and a failure gives null with an error message.
        /// </summary>
        public static string GetPrimitiveInitialValueLit(_3LogUti.IEvaluationContext ctxEval, _3LogModel.IType vType, _3LogModel.IExpression ei, out string stErrorMsg)
		{
			stErrorMsg = ""; //no error message
			if (ei == null) {
				return null;
			}
			if (vType is _3LogModel.IUserdefType2) {
				if (CompileInfo.IsEnumTypeS(CompileInfo.GetProjectHandle(ctxEval), ctxEval.ScopeIdentification, vType.ToString())) {
						return ei.ToString();
					}
					stErrorMsg = Strings.CompileInfo_InitValueInvalidEnum;
					return null;
			}
			if (ei.IsLiteral) {
				return ei.ToString();
			} else {
				_3LogModel.ILiteralValue v;
				if (CompileInfo.TryToGetConstantExpressionValue(ctxEval, ei.ToString(), out v)) {
					string stIEC = CompileInfo.IECFromLiteralValue(v, vType.Class);
					if (stIEC != null) {
						return stIEC;
					}
				}
            stErrorMsg = Strings.CompileInfo_InitValueInvalidLit;
            return null;
			}
		}
		
		/// <summary>
		/// Converts a folded value to IEC literal text for the target class; literal kinds not
		/// handled in the switch give null.
		/// </summary>
		public static string IECFromLiteralValue(_3LogModel.ILiteralValue val, _3LogModel.TypeClass type)
		{
			_3LogModel.ILanguageModelManager lmgr = _3Core.SystemInstances.LanguageModelMgr;
			_3LogModel.IConverterToIEC conv = 
				lmgr.GetConverterToIEC(true, true, _3LogModel.DisplayMode.Decimal);
					
			switch (val.KindOf) {
			case _3LogModel.KindOfLiteral.String:
				return conv.GetLiteralText(val.String, type);
			case _3LogModel.KindOfLiteral.BoolValue:
				return conv.GetLiteralText(val.Bool, type);
			case _3LogModel.KindOfLiteral.Double:
				return conv.GetLiteralText(val.Float, type);
			case _3LogModel.KindOfLiteral.SignedLong:
				object v = val.SignedLong;
				// For DATE and DT a signed value counts as seconds after the epoch built here, so
				// 86400 becomes one day after it; for TIME it counts as milliseconds after the
				// zero DateTime, so 1500 becomes 1.5 seconds. The converter then formats that
				// DateTime.
				if (type == _3LogModel.TypeClass.Date || type == _3LogModel.TypeClass.Dt) {
					DateTime dateEpoch = new DateTime(1970, 1, 1, 0, 0, 0);
					v = dateEpoch.AddSeconds(val.SignedLong);
				} else if (type == _3LogModel.TypeClass.Time) {
					DateTime timeZero = new DateTime(1, 1, 1, 0, 0, 0);
					v = timeZero.AddMilliseconds(val.SignedLong);
				}
				return conv.GetLiteralText(v, type);
			case _3LogModel.KindOfLiteral.UnsignedLong:
				return conv.GetLiteralText(val.UnsignedLong, type);
			}
			return null;
		}

        /// <summary>
        /// Only a null access path throws; an empty one is passed on. The initial value is
        /// determined in the context of the declaration's signature. On success the variable's own
        /// type decides the literal; otherwise the result is null and the message is the name of
        /// the result code.
        /// </summary>
        public static string GetInitialValueLit(IDecl dclContext, string stAccessPath, _3Utilities.Pair<IDecl, IVar> pVar, out string stErrorMsg)
		{
			// needed in sequence of declarations editor. parameter may be empty
			if (stAccessPath == null) {
				throw new ArgumentException("stAccessPath");
			}
			
			_3LogModel.IExpression ei;
			_3LogUti.IEvaluationContext ctx;
			_3LogUti.InitialValueResult esiv = PCU.DetermineInitialValue(GetContext(dclContext), stAccessPath, out ei, out ctx);
			if (esiv == _3LogUti.InitialValueResult.Success) {
          		object pl = pVar.first.Pos;
				return GetPrimitiveInitialValueLit(ctx, pVar.second.Type.LMMType, ei, out stErrorMsg);
          
			}
			stErrorMsg = esiv != _3LogUti.InitialValueResult.Success ? esiv.ToString() : null;
			return null;
		}

		/// <summary>
		/// Contexts without the second context interface carry no project handle, so the primary
		/// project is assumed.
		/// </summary>
		private static int GetProjectHandle(_3LogUti.IEvaluationContext context)
		{
			IEvaluationContext2 ctx2 = context as IEvaluationContext2;
			if (ctx2 != null) {
				return ctx2.ProjectHandle;
			}
			return _3Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
		}
		
		/// <summary>
		/// Same fallback as GetProjectHandle, but for the attracting project handle.
		/// </summary>
		private static int GetAttractingProjectHandle(_3LogUti.IEvaluationContext context)
		{
			IEvaluationContext2 ctx2 = context as IEvaluationContext2;
			if (ctx2 != null) {
				return ctx2.AttractingProjectHandle;
			}
			return _3Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
		}

        private static _3LogUti.IEvaluationContext GetContext(IDecl dcl)
		{
			return CompileInfo.PCU.GetContextFromSignature(Common.PrimaryProject().Handle, dcl.Signature as _3LogModel.ISignature);
		}
		
		/// <summary>
		/// Objects of the primary project get a context scoped by application and object; other
		/// projects get a context in which the primary project is the attracting project.
		/// </summary>
		private static _3LogUti.IEvaluationContext GetContext(int nProj, Guid gdApp, Guid gdObj)
		{
			int nPrimPrj = Common.PrimaryProject().Handle;
			if (nProj == nPrimPrj) {
				return CompileInfo.PCU.CreateContext(gdApp, gdObj);
			} else {
				return CompileInfo.PCU.CreateContext2(nProj, nPrimPrj, gdObj);
			}
		}
		
		/// <summary>
		/// Selects which variables of a function block FindVarP searches; structs ignore it and
		/// always search their members.
		/// </summary>
		public enum EVarSection {
			Input, Output, All
		}

        /// <summary>
        /// Returns the variable at the end of the resolved path, or null when any step fails.
        /// </summary>
        public static IVar FindVar(ICompileInfo ci, IDecl dcl, CompileInfo.EVarSection vsec, IInstanceAccess varPath)
		{
			IList<_3Utilities.Pair<IDecl, IVar>> p = FindVarP(ci, dcl, vsec, varPath);
			if (p.Count != 0) {
				return p.Last().second;
			} else {
				return null;
			}
		}

        /// <summary>
        /// Resolves an access path step by step into a chain of declaration and variable pairs, and
        /// returns an empty list as soon as a step fails. Example: for a member access "fb1.x" it
        /// yields (dcl, fb1) followed by (declaration of fb1's type, x).
        /// </summary>
        public static IList<_3Utilities.Pair<IDecl, IVar>> FindVarP(ICompileInfo ci, IDecl dcl, CompileInfo.EVarSection vsec, IInstanceAccess pathVar)
		{
			IEnumerable<IVar> vars;
			IVar vres;

			// A plain variable name is matched case-insensitively among the variables of the
			// current declaration that the section selects.
			if (pathVar is IVariableAccess) {
				IVariableAccess vacc = (IVariableAccess) pathVar;
				vars = GetVars(dcl, vsec);
				vres =
					_3Fun.Find(delegate(IVar v) { return GenH.StrEqCI(vacc.Variable, v.Name); }, vars);
				if (vres == null) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				} else {
					return _3Fun.Tuple(_3Fun.Pair(dcl, vres));
				}
			} else if (pathVar is IIndexAccess) {
				// The base must resolve to an array variable with one index per declared range,
				// and each index must lie within the bounds that fold to constants. The indexed
				// variable is then appended, paired with the same declaration as its base.
				IIndexAccess idx = (IIndexAccess) pathVar;
				IList<_3Utilities.Pair<IDecl, IVar>> res = FindVarP(ci, dcl, vsec, idx.Base);
				if (res.Count == 0) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				}
				
				IDecl dclLast = res.Last().first;
				IVar varLast = res.Last().second;
				IIECArrayType arr = varLast.Type as IIECArrayType;
				if (arr == null || idx.Indices.Count != arr.Ranges.Count) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				}
				for (int i = 0; i != idx.Indices.Count; ++i) {
					if (IsNotInRange(dcl, idx.Indices[i], arr.Ranges[i])) {
						return new List<_3Utilities.Pair<IDecl, IVar>>();
					}
				}
				IVar vi;
				vi = new VarIndexed(dclLast, varLast, idx.Indices);
				return (IList<_3Utilities.Pair<IDecl, IVar>>) _3Fun.Join(res, (_3Fun.Tuple(_3Fun.Pair(dclLast, vi))));
			} else if (pathVar is IMemberAccess) {
				// The left side's type name is resolved to a declaration from the left
				// declaration's scope, and the right side is resolved inside that declaration;
				// both chains are concatenated.
				IMemberAccess memb = (IMemberAccess) pathVar;
				IList<_3Utilities.Pair<IDecl, IVar>> res = FindVarP(ci, dcl, vsec, memb.Left);
				if (res.Count == 0) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				}
				IDecl dclLast = res.Last().first;
				IVar varLast = res.Last().second;
				IDecl dclCont = ci.FindDeclaration(dclLast.Pos.ProjectHandle,
				                                   dclLast.Pos.ObjectGuid,
				                                   varLast.Type.Name);
				if (dclCont == null) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				}
				IList<_3Utilities.Pair<IDecl, IVar>> res2 = FindVarP(ci, dclCont, vsec, memb.Right);
				if (res2.Count == 0) {
					return new List<_3Utilities.Pair<IDecl, IVar>>();
				}
				return (IList<_3Utilities.Pair<IDecl, IVar>>) _3Fun.Join(res, res2);
			} else {
				return new List<_3Utilities.Pair<IDecl, IVar>>();
			}
		}

        /// <summary>
        /// An index counts as out of range only when a bound folds to a constant and the index lies
        /// beyond it. Example: with bounds 1..10, index 0 is out of range; if the upper bound does
        /// not fold, only the lower bound is checked.
        /// </summary>
        private static bool IsNotInRange(IDecl decl, long lIndex, IArrayRange rng) {
			long l;
			long u;
			return (GetLongLitVal(decl, rng.Lower, out l) &&
			        lIndex < l) ||
				(GetLongLitVal(decl, rng.Upper, out u) && 
				 lIndex > u);
		}
		
		/// <summary>
		/// Unsigned values above Int64.MaxValue and non-integer literals are rejected, so their
		/// bounds are treated as unknown.
		/// </summary>
		private static bool GetLongLitVal(IDecl decl, _3LogModel.IExpression e, out long l) {
			_3LogModel.ILiteralValue lv;
			l = 0;
			if (!TryToGetConstantExpressionValue(decl, e, out lv)) {
				return false;
			}
			if (lv.KindOf == _3LogModel.KindOfLiteral.SignedLong) {
				l = lv.SignedLong;
				return true;
			} else if (lv.KindOf == _3LogModel.KindOfLiteral.UnsignedLong) {
				if (lv.UnsignedLong > Int64.MaxValue) {
					return false;
				} else {
					l = (long) lv.UnsignedLong;
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Function blocks give their inputs, outputs or all variables by section; structs give
        /// their members as locals; other declaration types give null.
        /// </summary>
        private static IEnumerable<IVar> GetVars(IDecl dclCur, CompileInfo.EVarSection vsec) {
			switch (dclCur.DeclType) {
			case EDeclType.FunctionBlock:
				switch (vsec) {
				case CompileInfo.EVarSection.Input:
					return dclCur.Inputs;
				case CompileInfo.EVarSection.Output:
					return dclCur.Outputs;
				default:
					return dclCur.AllVariables;
				}
			case EDeclType.Struct:
				return dclCur.Locals;
			default:
				return null;
			}
		}
		
		/// <summary>
		/// Both names must compile, and the first type must be compatible with the second; any
		/// exception counts as not assignable.
		/// </summary>
		public static bool IsAssignableTo(string stIECType1, string stIECType2)
		{
			try {
				_3LogModel.ICompiledType2 st1 = CompileInfo.GetType(stIECType1);
				_3LogModel.ICompiledType2 st2 = CompileInfo.GetType(stIECType2);
				return st1 != null && st2 != null && st1.IsCompatible(st2, null);
			} catch (Exception) {
				return false;
			}			
		}
		
		/// <summary>
		/// Classes must match first. Primitive types compare by value equality; enums are equal
		/// when both declarations are found from their project scope and share a library path;
		/// other types compare their base types recursively when a type is not its own base, and
		/// otherwise count as unequal.
		/// </summary>
		private static bool TypesEqualS(int nProj1, _3LogModel.ICompiledType ct1, int nProj2, _3LogModel.ICompiledType ct2)
		{
			if (ct1 == null || ct2 == null) {
				return false;
			}
			if (ct1.Class != ct2.Class) {
				return false;
			}
			if (IsPrimitiveTypeS(ct1)) {
				return ct1.Equals(ct2);
			}
			if (ct1.Class == _3LogModel.TypeClass.Enum) {
				IDecl d1 = FindDeclarationS(nProj1, Guid.Empty, ct1.ToString());
				IDecl d2 = FindDeclarationS(nProj2, Guid.Empty, ct2.ToString());
				return d1 != null && d2 != null && 
					d1.Signature.LibraryPath == d2.Signature.LibraryPath;
			}
			if (ct1.BaseType != ct1) {
				return TypesEqualS(nProj1, ct1.BaseType, nProj2, ct2.BaseType);
			}
			return false;
		}
		
		/// <summary>
		/// Null type names or negative project handles throw. One scanner and parser pair is reused
		/// by re-initialising the scanner for each type text before parsing it.
		/// </summary>
		public bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2) {
			if (stType1 == null || stType2 == null) {
				throw new ArgumentNullException("stType2");
			}
			if (nProj1 < 0 || nProj2 < 0) {
				throw new ArgumentException("nProj");
			}

			_3LogModel.ILanguageModelManager lmgr =
				_3Core.SystemInstances.LanguageModelMgr;
			_3LogModel.IScanner sc = lmgr.CreateScanner("", false, false, false, false);
			_3LogModel.IParser3 pa = (_3LogModel.IParser3) lmgr.CreateParser(sc);
			sc.Initialize(stType1);
			_3LogModel.ICompiledType c1 = pa.ParseTypeDeclaration();
			sc.Initialize(stType2);
			_3LogModel.ICompiledType c2 = pa.ParseTypeDeclaration();
			return TypesEqualS(nProj1, c1, nProj2, c2);
		}

        /// <summary>
        /// Bundles the variable and its declaration into a pair and defers to GetInitialValueLit.
        /// </summary>
        public string GetInitialValue(IDecl dclContext, string stAccessPath, IDecl dclVar, IVar v, out string stErrorMsg)
		{
			return GetInitialValueLit(dclContext, stAccessPath, _3Fun.Pair(dclVar, v), out stErrorMsg);
		}
	}
}
