/*
 * Answers compile-time questions about IEC declarations: whether a type is primitive, enum,
 * interface, FB or struct, whether a literal or constant expression fits a type, how IEC literal
 * text and .NET values convert into each other, and how variable access paths and initial values
 * resolve. Most answers come from the shared language model manager and from the pre-compile
 * utilities reached through PCU, which is built on the cached LMU. Type names first become
 * compiled types through GetType. User-defined names then resolve into declarations through an
 * evaluation context built from a project handle, the enclosing application and an object guid.
 * Constant expressions are handled in two stages: a plain literal is returned at once, and
 * anything else goes through a constant evaluator in that context.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Composer
{
	class CompileInfo : ICompileInfo3
	{
		/// <summary>
		/// Shared instance, created on the first read of Singleton; static helpers that need
		/// instance members, such as FromIECLiteral and IsEnumType, reach them through it.
		/// </summary>
		private static CompileInfo s_ci;
		/// <summary>
		/// Filled on the first read of LMU and reused on every later read.
		/// </summary>
		private static ILanguageModelUtilities s_lmu;
		/// <summary>
		/// Created with each instance and used only by FindPoolLibByTitleAndCompany.
		/// </summary>
		private PoolLibSearcher m_libSearcher;

		public static ILanguageModelUtilities LMU
		{
			get
			{
				if(s_lmu == null)
				{
					s_lmu = OH.GetSystemInstance<ILanguageModelUtilities>();
				}
				return s_lmu;
			}
		}

		/// <summary>
		/// Casts the pre-compile utilities of LMU on every access; nearly every lookup, context and
		/// evaluation below goes through this property.
		/// </summary>
		public static IPreCompileUtilities4 PCU
		{
			get
			{
				return (IPreCompileUtilities4)LMU.PreCompileUtils;
			}
		}

		public static CompileInfo Singleton
		{
			get
			{
				if(s_ci == null)
				{
					s_ci = new CompileInfo();
				}
				return s_ci;
			}
		}

		public CompileInfo()
		{
			m_libSearcher = new PoolLibSearcher();
		}

		/// <summary>
		/// Matches interfaces by project handle and case-insensitive name, not by object identity.
		/// When dclDerived is itself an interface, it is put in front of its own AllInterfaces, so
		/// an interface counts as implementing itself; an FB does not. Null arguments throw
		/// ArgumentNullException, and any other declaration kind throws ArgumentException.
		/// </summary>
		public bool ImplementsInterface(IDecl dclDerived, IDecl dclItfBase)
		{
			if(dclDerived == null || dclItfBase == null)
			{
				throw new ArgumentNullException();
			}
			if((dclDerived.DeclType != EDeclType.Fb && dclDerived.DeclType != EDeclType.Interface) || dclItfBase.DeclType != EDeclType.Interface)
			{
				throw new ArgumentException("ImplementsInterface: expected Fb or interface");
			}

			IEnumerable<IDecl> itfs = dclDerived.AllInterfaces;
			IEnumerable<IDecl> itfsConsts = dclDerived.DeclType == EDeclType.Interface ? Fun.Join<IDecl>(Fun.Tuple<IDecl>(dclDerived), itfs) : itfs;
			return itfsConsts.Exists(dcl => dcl.Pos.ProjectHandle == dclItfBase.Pos.ProjectHandle && dcl.Name.StrEqCI(dclItfBase.Name));
		}

		public int FindPoolLibByTitleAndCompany(string stTitle, string stCompany)
		{
			return m_libSearcher.FindByTitleAndCompany(stTitle, stCompany);
		}

		/// <summary>
		/// For primitive types the text is converted directly and dclCalling may be null; other
		/// types need dclCalling to locate the enum. A qualified value such as "Color.Red" is split
		/// on dots, and only "Red" is compared case-insensitively with the constant names; that
		/// segment is returned as written. Non-enum user-defined types and unmatched constants give
		/// null.
		/// </summary>
		public object FromIECLiteral(IDecl dclCalling, string stValue, string stType)
		{
			if(stValue == null || stType == null)
			{
				throw new ArgumentNullException("value or stType");
			}

			TypeClass tc;
			if(IsPrimitiveType(stType)) //hide enums
			{
				return PrimitiveFromIECLiteral(stValue, out tc);
			}
			else if(dclCalling == null)
			{
				throw new ArgumentNullException("dclCalling");
			}
			else if(IsEnumType(dclCalling, stType))
			{
				string[] vals = stValue.Split('.');
				string stEnumValue = vals[vals.Length - 1];
				if(EnumConstants(dclCalling, stType).Exists(stEnumConst => stEnumConst.StrEqCI(stEnumValue)))
				{
					return stEnumValue;
				}
			}
			return null;
		}

		public bool IsConstantExpression(IDecl dclCalling, string stExpr)
		{
			return IsConstantExpression(dclCalling, stExpr, PCU.CreateLibInfo());
		}

		public static bool IsConstantExpression(IDecl dclCalling, string stExpr, IGetLibInformation libInfo)
		{
			if(dclCalling == null)
			{
				throw new ArgumentNullException("dclCalling");
			}
			ILiteralValue val;
			return TryToGetConstantExpressionValue(dclCalling, stExpr, out val, libInfo);
		}

		public bool IsValidLiteral(IDecl dclCalling, string stLit, string stType)
		{
			return IsValidLiteral(dclCalling, stLit, stType, PCU.CreateLibInfo());
		}

		/// <summary>
		/// Unknown type names give false, and user-defined types are valid only when FromIECLiteral
		/// accepts the text as an enum constant. For other types the literal's class is detected
		/// from its text, and the value must convert to raw data for the declared type. Any
		/// exception on this path yields false.
		/// </summary>
		public static bool IsValidLiteral(IDecl dclCalling, string stLit, string stType, IGetLibInformation libInfo)
		{
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IType type = GetType(stType);
			if(type == null)
			{
				return false;
			}
			if(type.Class == TypeClass.T_USERDEF)
			{
				return Singleton.FromIECLiteral(dclCalling, stLit, stType) != null;				
			}

			try
			{
				TypeClass tc;
				object res = PrimitiveFromIECLiteral(stLit, out tc);
				int iStringLen = 0;
				// An unevaluable string length fails the whole check; for non-string types the
				// length stays 0 and the string branches below are not taken.
				if(!GetStringLenIfStringType(dclCalling, type, out iStringLen, libInfo))
				{
					return false;
				}


				if(tc == TypeClass.T_STRING)
				{
					// A STRING literal must be detected as STRING, fit the declared length and
					// hold only ASCII characters. With no length given the limit is 80, so an
					// 81-character literal is rejected.
					return type != null && res != null && type.Class == TypeClass.T_STRING && (res as string).Length <= iStringLen && HasOnlyASCIICharacters(res as string) && lmm.ConvertToRaw(res, type, Guid.Empty, ByteOrder.SystemDefault) != null;
				}
				else if(tc == TypeClass.T_WSTRING)
				{
					// Same length and class checks as STRING, but without the ASCII rule.
					return type != null && res != null && type.Class == TypeClass.T_WSTRING && (res as string).Length <= iStringLen && lmm.ConvertToRaw(res, type, Guid.Empty, ByteOrder.SystemDefault) != null;
				}
				else
				{
					return type != null && res != null && lmm.ConvertToRaw(res, type, Guid.Empty, ByteOrder.SystemDefault) != null;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gives the declared length of a STRING or WSTRING type. A length expression must evaluate
		/// to a constant: a length given by a constant equal to 20 yields 20. When it does not, the
		/// result is false with length -1. Without a length expression, string types get 80 and
		/// other types 0, both returning true.
		/// </summary>
		private static bool GetStringLenIfStringType(IDecl dclCalling, IType t, out int iStringLen, IGetLibInformation libInfo)
		{
			IExpression le = null;
			if(t is IStringType)
			{
				le = (t as IStringType).LengthExpression;
			}
			else if(t is IWStringType)
			{
				le = (t as IWStringType).LengthExpression;
			}
			if(le != null)
			{
				ILiteralValue iv = null;
				if(TryToGetConstantExpressionValue(dclCalling, le, out iv, libInfo))
				{
					// SignedLong is narrowed to int here.
					iStringLen = (int)iv.SignedLong;
					return true;
				}
				else
				{
					iStringLen = -1;
					return false;
				}
			}
			else
			{
				if(t is IStringType || t is IWStringType)
				{
					iStringLen = 80;
				}
				else
				{
					iStringLen = 0;
				}
			}
			return true;
		}

		public static bool HasOnlyASCIICharacters(string str)
		{
			// The encoder round trip below relies on ASCII using one byte per char, which is why
			// both buffers are sized to the string length.
			ASCIIEncoding encoding = new ASCIIEncoding();

			Encoder encoder = encoding.GetEncoder();
			Decoder decoder = encoding.GetDecoder();

			byte[] byteArray = new byte[str.Length];
			char[] charArray = new char[str.Length];

			int convertedChars;
			int usedBytes;
			bool completed;

			// Convert a Unicode Encoded string to its ASCII Encoded equivalent
			encoder.Convert(str.ToCharArray(), 0, str.Length, byteArray, 0, str.Length, true, out convertedChars, out usedBytes, out completed);

			// if (the complete Unicode string wasn't processed||
			// ...not all of it was Converted) then return false as
			// a ? was produced indicating a loss of data
			if(!completed || convertedChars != usedBytes)
			{
				return false;
			}

			// Convert from ASCII Encoded byte[] back to a Unicode Encoded String
			decoder.Convert(byteArray, 0, str.Length, charArray, 0, str.Length, true, out usedBytes, out convertedChars, out completed);

			// if (the complete ASCII reencoded string wasn't processed||
			// ...not all of it was Converted) then return false for safety sake
			if(!completed || convertedChars != usedBytes)
			{
				return false;
			}

			// Create a string out of the Unicode Converted char[]
			string newString = new string(charArray);

			// finally Perform the string compare between the original and
			//   'Re-Encoded-Converted' strings
			// return if the strings are equal, true for all
			//  ASCII compatible Unicode Strings, false otherwise
			if(newString.Equals(str))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static string PrimitiveToIECLiteral(object value, string stType)
		{
			// Returns null when the type is unknown, when the value fails a pre-check, or when the
			// converter throws.
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IConverterToIEC conver = lmm.GetConverterToIEC(true, true, DisplayMode.Format);
			try
			{
				ICompiledType ct = GetType(stType);
				if(ct == null)
				{
					return null;
				}
				// Boolean-like classes accept only .NET bool values; anything else gives null
				// before conversion.
				if((ct as IType).Class == TypeClass.T_BOOL || (ct as IType).Class == TypeClass.T_BIT || (ct as IType).Class == TypeClass.T_BITCONST)
				{
					if(!(value is bool))
						return null;
				}
				// Only integer classes and REAL are range-checked; LREAL and all other classes go
				// straight to the converter.
				if(ct.IsInteger && !PreCheckIntegerRange(value, (ct as IType).Class) || ((ct as IType).Class == TypeClass.T_REAL && !PreCheckRealRange(value)))
				{
					return null;
				}

				if((ct as IType).Class == TypeClass.T_STRING || (ct as IType).Class == TypeClass.T_WSTRING)
				{
					string res = conver.GetLiteralText(value, (ct as IType).Class);
					// The first and last characters of the converter output are kept as
					// delimiters, and only the text between them is escaped for the string class.
					return res[0] + ExtST.Escape(res.Substring(1, res.Length - 2), (ct as IType).Class) + res[res.Length - 1];
				}


				return conver.GetLiteralText(value, (ct as IType).Class);
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Only doubles are checked, and against float limits: 1e40 exceeds float.MaxValue and
		/// fails, while 1e30 passes. Floats and values of any other .NET type pass.
		/// </summary>
		private static bool PreCheckRealRange(object value)
		{
			if(value is float)
			{
				return true;
			}
			else if(value is double)
			{
				double dbl = (double)value;
				return dbl >= float.MinValue && dbl <= float.MaxValue;
			}
			return true;
		}

		/// <summary>
		/// Parses the value's text as long and compares it with the bounds of the class. For T_SINT
		/// the range is -128..127, so 200 fails, and "3.5" fails TryParse and returns false. ULINT,
		/// LINT and LWORD skip the check, and integer classes not listed in the switch give false.
		/// </summary>
		private static bool PreCheckIntegerRange(object value, TypeClass tc)
		{
			if(tc == TypeClass.T_ULINT || tc == TypeClass.T_LINT || tc == TypeClass.T_LWORD)
			{
				return true;
			}
			long mi = 0;
			long ma = 0;
			switch(tc)
			{
				case TypeClass.T_SINT:
					mi = SByte.MinValue;
					ma = SByte.MaxValue;
					break;
				case TypeClass.T_USINT:
				case TypeClass.T_BYTE:
					mi = 0;
					ma = byte.MaxValue;
					break;
				case TypeClass.T_INT:
					mi = Int16.MinValue;
					ma = Int16.MaxValue;
					break;
				case TypeClass.T_UINT:
				case TypeClass.T_WORD:
					mi = 0;
					ma = UInt16.MaxValue;
					break;
				case TypeClass.T_DINT:
					mi = Int32.MinValue;
					ma = Int32.MaxValue;
					break;
				case TypeClass.T_UDINT:
				case TypeClass.T_DWORD:
					mi = 0;
					ma = UInt32.MaxValue;
					break;
				default:
					return false;
			}
			long iVal;
			if(!long.TryParse(value.ToString(), out iVal))
			{
				return false;
			}
			return !(iVal < mi || iVal > ma);
		}

		/// <summary>
		/// The converter detects the literal's class from its text. On any exception the result is
		/// null with T_NONE, so callers test for null instead of catching.
		/// </summary>
		public static object PrimitiveFromIECLiteral(string st, out TypeClass type)
		{
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IConverterFromIEC conver = lmm.GetConverterFromIEC();
			object obj = null;
			TypeClass typeitf = default(TypeClass);
			try
			{
				conver.GetLiteralValue(st, out obj, out typeitf);
				type = typeitf;
				return obj;
			}
			catch(Exception)
			{
				type = TypeClass.T_NONE;
				return null;
			}
		}

		public bool IsPrimitiveType(string stType)
		{
			return PCU.IsPrimitiveType(PCU.GetCompiledType(stType));
		}

		public static bool IsPrimitiveTypeS(ICompiledType ct)
		{
			return PCU.IsPrimitiveType(ct);
		}

		/// <summary>
		/// Resolves the user-defined name in the project and object of the type's own position; any
		/// other type, or a name that resolves to nothing, gives false.
		/// </summary>
		public bool IsInterfaceType(IIECType t)
		{
			if(!(t is IIECUserDefType)) return false;
			IIECUserDefType dr = (IIECUserDefType)t;
			IDecl dcl = FindDeclaration(dr.Pos.ProjectHandle, dr.Pos.ObjectGuid, dr.Name);
			return dcl != null && dcl.DeclType == EDeclType.Interface;
		}

		public bool IsFBOrStructType(IIECType t)
		{
			if(!(t is IIECUserDefType)) return false;
			IIECUserDefType dr = (IIECUserDefType)t;
			IDecl dcl = FindDeclaration(dr.Pos.ProjectHandle, dr.Pos.ObjectGuid, dr.Name);
			return dcl != null && (dcl.DeclType == EDeclType.Fb || dcl.DeclType == EDeclType.Struct);
		}

		public bool IsIntegralType(IIECType t)
		{
			return TypeH.IsIntegral(t.LMMType.Class);
		}

		/// <summary>
		/// The scanner runs over the name itself; a Name token must match at its start, and the
		/// text must also be ASCII only.
		/// </summary>
		public static bool IsIECIdent(string stName)
		{
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IScanner sc = lmm.CreateScanner(stName, true, true, true, true);
			IToken tok;
			return sc.Match(TokenType.Name, true, out tok) > 0 && HasOnlyASCIICharacters(stName);
		}

		public bool IsIECIdentifier(string st)
		{
			return IsIECIdent(st);
		}

		public bool IsEnumType(IDecl dclCalling, string stType)
		{
			ISourcePos sp = dclCalling.Pos;
			return IsEnumTypeS(sp.ProjectHandle, sp.ObjectGuid, stType);
		}

		public static bool IsEnumTypeS(int nProj, Guid gdObj, string stType)
		{
			return GetEnumSig(nProj, gdObj, stType) != null;
		}

		/// <summary>
		/// Lists constants by their original names. A null dclCalling throws ArgumentNullException,
		/// and a type that is not an enum visible from the caller's position throws
		/// ArgumentException.
		/// </summary>
		public IEnumerable<string> EnumConstants(IDecl dclCalling, string stType)
		{
			if(dclCalling == null)
			{
				throw new ArgumentNullException("dclCalling");
			}
			ISourcePos sp = dclCalling.Pos;
			ISignature2 sig = GetEnumSig(sp.ProjectHandle, sp.ObjectGuid, stType);
			if(sig == null)
			{
				throw new ArgumentException("Enum not found");
			}
			else
			{
				return Fun.Map(new Fun1<IVariable, string>(v => v.OrgName), "", sig.Constant);
			}
		}

		/// <summary>
		/// Gives null for types that are not user-defined, for names that do not resolve, and for
		/// declarations whose signature fails IsEnumSig.
		/// </summary>
		public static ISignature2 GetEnumSig(int nProj, Guid gdObj, string stType)
		{
			ICompiledType ct = GetType(stType);
			if(ct != null && ct.Class == TypeClass.T_USERDEF)
			{
				IDecl dclEnum = FindDeclarationS(nProj, gdObj, stType);
				if(dclEnum == null)
				{
					return null;
				}
				if(!IsEnumSig(dclEnum.Signature))
				{
					return null;
				}
				return dclEnum.Signature;
			}
			return null;
		}

		/// <summary>
		/// Builds the library manager path from the context project to the attracted project. With
		/// at least two items, the top item is dropped and the project of the item beneath it is
		/// returned. With fewer items, or when that item is not a project, the context project is
		/// returned.
		/// </summary>
		public static int GetAttractingProjectHandle(int nContextProj, Guid gdContextApp, int nAttractedProj, IGetLibInformation libInfo)
		{
			Stack<ILibManItem> stackPathToAttracting = new Stack<ILibManItem>();
			LibH.GetItemPathFromProjectRec(stackPathToAttracting, LibH.GetProjectFromHandle(nContextProj), gdContextApp, LibH.GetProjectFromHandle(nAttractedProj), libInfo);
			if(stackPathToAttracting.Count > 1)
			{
				stackPathToAttracting.Pop();
				IProject projAttracting = LibH.GetProjectFromLibManItem(stackPathToAttracting.Peek());
				if(projAttracting == null)
				{
					//for example:
					//Project-Path in lib man: A(.prj) -> Lib1 -> Lib2
					//current pou is within Lib 2, the stubmanager within A has to be considered
					return nContextProj;
				}

				return projAttracting.Handle;
			}
			return nContextProj;
		}

		public static Guid GetParentApp(int nProj, Guid gdObj)
		{
			// Takes the first stub in the ancestor sequence of the object that is an application
			// object; the object's own guid is not returned unless Ancestors yields it.
			IMetaObjectStub app = Fun.Find(new Fun1<IMetaObjectStub, bool>(OH.HasObjType<IApplicationObject>), OH.Ancestors(OH.GetStub(nProj, gdObj)));
			if(app == null)
			{
				return Guid.Empty;
			}
			return app.ObjectGuid;
		}

		// The forms without library information that the part's callers use: each takes new
		// library information, as the instance members here do.
		public static IEvaluationContext GetEvaluationContext(int nProjPos, Guid gdPos)
		{
			return GetEvaluationContext(nProjPos, gdPos, PCU.CreateLibInfo());
		}

		public static string FromConstantExpressionToIEC(IDecl dclCalling, string stExpr, string stType, TypeClass type)
		{
			return FromConstantExpressionToIEC(dclCalling, stExpr, stType, type, PCU.CreateLibInfo());
		}

		public static string GetInitialValueLit(IDecl dclContext, string stAccessPath, Pair<IDecl, IVar> pVar, out string stErrorMsg)
		{
			return GetInitialValueLit(dclContext, stAccessPath, pVar, out stErrorMsg, PCU.CreateLibInfo());
		}

		public static IVar FindVar(ICompileInfo ci, IDecl dcl, EVarSection vsec, IInstanceAccess varPath)
		{
			return FindVar(ci, dcl, vsec, varPath, PCU.CreateLibInfo());
		}

		public static IList<Pair<IDecl, IVar>> FindVarP(ICompileInfo ci, IDecl dcl, EVarSection vsec, IInstanceAccess pathVar)
		{
			return FindVarP(ci, dcl, vsec, pathVar, PCU.CreateLibInfo());
		}

		public static IEvaluationContext GetEvaluationContext(int nProjPos, Guid gdPos, IGetLibInformation libInfo)
		{
			// The attracting project is worked out from the primary project and the application
			// above the position, so an object inside a library is evaluated in the context of the
			// project that pulls that library in.
			return PCU.CreateContext3(nProjPos, GetAttractingProjectHandle(Common.PrimaryProject().Handle, GetParentApp(nProjPos, gdPos), nProjPos, libInfo), gdPos, libInfo);
		}

		/// <summary>
		/// Parses the text once so that a plain literal is returned without building a context. Any
		/// other expression is evaluated from its text in the caller's context, and dclCalling must
		/// then be non-null.
		/// </summary>
		public static bool TryToGetConstantExpressionValue(IDecl dclCalling, string stExpr, out ILiteralValue val, IGetLibInformation libInfo)
		{
			IScanner sc = SystemInstances.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
			IParser2 ip = (IParser2)SystemInstances.LanguageModelMgr.CreateParser(sc);
			IExpression expr = ip.ParseExpression();
			if(expr.IsLiteral)
			{
				val = expr.Literal(null);
				return true;
			}

			return TryToGetConstantExpressionValue(GetEvaluationContext(dclCalling.Pos.ProjectHandle, dclCalling.Pos.ObjectGuid, libInfo), stExpr, out val);
		}

		/// <summary>
		/// Same two stages for an already parsed expression, as used for string lengths and array
		/// bounds.
		/// </summary>
		public static bool TryToGetConstantExpressionValue(IDecl dclCalling, IExpression Expr, out ILiteralValue val, IGetLibInformation libInfo)
		{
			if(Expr.IsLiteral)
			{
				val = Expr.Literal(null);
				return true;
			}
			return TryToGetConstantExpressionValue(GetEvaluationContext(dclCalling.Pos.ProjectHandle, dclCalling.Pos.ObjectGuid, libInfo), Expr, out val);
		}

		/// <summary>
		/// An evaluator that throws LanguageModelUtilitiesException, or returns null, gives false;
		/// other exceptions reach the caller.
		/// </summary>
		private static bool TryToGetConstantExpressionValue(IEvaluationContext eva, string stExpr, out ILiteralValue val)
		{
			IConstantEvaluator ce = PCU.CreateConstantEvaluator(eva);
			try
			{
				val = ce.Evaluate(stExpr);
			}
			catch(LanguageModelUtilitiesException)
			{
				val = null;
			}
			if(val != null)
			{
				return true;
			}
			return false;
		}

		private static bool TryToGetConstantExpressionValue(IEvaluationContext eva, IExpression Expr, out ILiteralValue val)
		{
			IConstantEvaluator ce = PCU.CreateConstantEvaluator(eva);
			try
			{
				val = ce.Evaluate(Expr);
			}
			catch(LanguageModelUtilitiesException)
			{
				val = null;
			}
			if(val != null)
			{
				return true;
			}
			return false;
		}

		public static ILiteralValue FromConstantExpressionToLiteralValue(IDecl dclCalling, string stExpr, IGetLibInformation libInfo)
		{
			if(dclCalling == null)
			{
				throw new ArgumentNullException("dclCalling");
			}
			ILiteralValue val;
			if(TryToGetConstantExpressionValue(dclCalling, stExpr, out val, libInfo))
			{
				return val;
			}
			return null;
		}

		public static string FromConstantExpressionToIEC(IDecl dclCalling, string stExpr, string stType, TypeClass type, IGetLibInformation libInfo)
		{
			// Enum types return the expression unchanged, without evaluation.
			if(Singleton.IsEnumType(dclCalling, stType))
			{
				return stExpr; //all constants from src are ok
			}

			ILiteralValue val = null;

			// A non-constant expression, a value whose kind does not suit the class, or a
			// converter exception all give null. For T_INT, "2*3" evaluates to a signed 6 and is
			// written through the converter.
			val = FromConstantExpressionToLiteralValue(dclCalling, stExpr, libInfo);
			if(val != null)
			{
				try
				{
					if(IsValidLiteralValue(val, type))
					{
						return CompileInfo.IECFromLiteralValue(val, type);
					}
				}
				catch
				{
					return null;
				}

			}
			return null;
		}

		/// <summary>
		/// REAL and LREAL accept integer kinds as well as floats. Integer, time, date and enum
		/// classes accept only signed or unsigned values, and classes not listed give false.
		/// </summary>
		private static bool IsValidLiteralValue(ILiteralValue val, TypeClass type)
		{
			switch(type)
			{
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
				case TypeClass.T_BITCONST:
					return val.KindOf == KindOfLiteral.Bool;
				case TypeClass.T_REAL:
				case TypeClass.T_LREAL:
					return val.KindOf == KindOfLiteral.Float || val.KindOf == KindOfLiteral.Signed || val.KindOf == KindOfLiteral.Unsigned;
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_ULINT:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_LINT:
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_LWORD:
				case TypeClass.T_TIME:
				case TypeClass.T_LTIME:
				case TypeClass.T_DATE:
				case TypeClass.T_TOD:
				case TypeClass.T_LTOD:
				case TypeClass.T_DT:
				case TypeClass.T_LDT:
				case TypeClass.T_ENUM:
					return val.KindOf == KindOfLiteral.Signed || val.KindOf == KindOfLiteral.Unsigned;
				case TypeClass.T_STRING:
				case TypeClass.T_WSTRING:
					return val.KindOf == KindOfLiteral.String;
			}
			return false;
		}

		public object FromConstantExpression(IDecl dclCalling, string stExpr)
		{
			return FromConstantExpression(dclCalling, stExpr, PCU.CreateLibInfo());
		}

		/// <summary>
		/// Boxes the evaluated value by its kind as string, bool, float, long or ulong;
		/// non-constant expressions and unlisted kinds give null.
		/// </summary>
		public static object FromConstantExpression(IDecl dclCalling, string stExpr, IGetLibInformation libInfo)
		{
			ILiteralValue val = null;

			val = FromConstantExpressionToLiteralValue(dclCalling, stExpr, libInfo);
			if(val != null)
			{
				ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
				lmm.GetConverterToIEC(false, false, DisplayMode.Format);
				switch(val.KindOf)
				{
					case KindOfLiteral.String:
						return val.String;
					case KindOfLiteral.Bool:
						return val.Bool;
					case KindOfLiteral.Float:
						return val.Float;
					case KindOfLiteral.Signed:
						return val.SignedLong;
					case KindOfLiteral.Unsigned:
						return val.UnsignedLong;
				}
			}
			return null;
		}

		public static bool IsEnumSig(ISignature sig)
		{
			// Both the Enum POU type and the Btf_Enum flag are required.
			return sig != null && sig.POUType == Operator.Enum && sig.GetFlag(SignatureFlag.Btf_Enum);
		}

		private static ICompiledType2 GetType(string stType)
		{
			return PCU.GetCompiledType(stType);
		}

		/// <summary>
		/// Resolves the name in the application that contains the object and wraps the signature in
		/// a new Decl on each call.
		/// </summary>
		public static IDecl FindDeclarationS(int nProj, Guid gdObj, string stTypeName)
		{
			ISignature2 sig = FindTypeSignature2FromCallingObj(nProj, gdObj, stTypeName);
			if(sig != null)
			{
				return new Decl(sig);
			}
			return null;
		}

		public static IDecl FindDeclarationRS(IIECUserDefType dr)
		{
			// Uses the project of the type's own position with no application or object guid, so
			// only project-level scope is searched.
			ISignature2 sig = FindTypeSignature2(dr.Pos.ProjectHandle, Guid.Empty, Guid.Empty, dr.Name);
			if(sig != null)
			{
				return new Decl(sig);
			}
			return null;
		}

		public IDecl FindDeclaration(int nProj, Guid gdObj, string stTypeName)
		{
			return FindDeclarationS(nProj, gdObj, stTypeName);
		}

		private static ISignature2 FindTypeSignature2FromCallingObj(int nProj, Guid gdObj, string stTypeName)
		{
			// Project -1 or an empty type name throws ArgumentException.
			if(nProj == -1 || string.IsNullOrEmpty(stTypeName))
			{
				throw new ArgumentException("FindTypeSignature2FromCallingObj");
			}

			// Climbs parent stubs from the object until an application object is found; if the
			// chain reaches Guid.Empty first, the lookup runs with no application.
			Guid gdApp = gdObj;
			while(gdApp != Guid.Empty && !OH.HasObjType<IApplicationObject>(nProj, gdApp))
			{
				IMetaObjectStub stubs = OH.GetStub(nProj, gdApp);
				gdApp = stubs.ParentObjectGuid;
			}

			return FindTypeSignature2(nProj, gdApp, gdObj, stTypeName);
		}

		private static ISignature2 FindTypeSignature2(int nProj, Guid gdApp, Guid gdObj, string stTypeName)
		{
			return PCU.FindTypeSignature2(GetContext(nProj, gdApp, gdObj), stTypeName);
		}

		public IEnumerable<ISignature2> AllInterfaces(ISignature2 sig)
		{
			ILanguageModelManager4 lmm = (ILanguageModelManager4)SystemInstances.LanguageModelMgr;
			return lmm.GetAllInterfaces(sig);
		}

		/// <summary>
		/// check primitive type initial value
		/// </summary>
		/// <param name="ctxEval">context of the compiled object</param>
		/// <param name="vType">declared type of the variable</param>
		/// <param name="ei">initial value node</param>
		public static string GetPrimitiveInitialValueLit(IEvaluationContext ctxEval, IType vType, IExpression ei, out string stErrorMsg)
		{
			stErrorMsg = "";

			// A missing initial value node gives null with an empty message, so callers do not see
			// it as an error.
			if(ei == null)
			{
				return null;
			}

			// User-defined types are accepted only as enums, and then the expression text is
			// returned unchecked; any other user-defined type sets the invalid-enum message.
			if(vType is IUserdefType2) //enum
			{
				if(CompileInfo.IsEnumTypeS(GetProjectHandle(ctxEval), ctxEval.ScopeIdentification, vType.ToString()))
				{
					return ei.ToString(); // all identifiers should be OK
				}
				else
				{
					stErrorMsg = Strings.CompileInfo_InitValueInvalidEnum;
				}
			}
			else
			{
				//primitive type
				if(ei.IsLiteral)
				{
					return ei.ToString();
				}
				else
				{
					ILiteralValue val;
					// A non-literal constant is evaluated and rewritten as literal text for the
					// declared class: an initial value of 2+3 for INT becomes the converter's text
					// for 5.
					if(TryToGetConstantExpressionValue(ctxEval, ei.ToString(), out val))
					{
						string st = IECFromLiteralValue(val, vType.Class);
						if(st != null)
						{
							return st;
						}
					}
				}
				// Reached when evaluation fails or the conversion returns null.
				stErrorMsg = Strings.CompileInfo_InitValueInvalidLit;
			}

			return null;
		}

		/// <summary>
		/// Signed values for DATE and DT are taken as seconds since 1970-01-01 and for TOD as
		/// milliseconds since midnight: 86400 as DATE becomes 1970-01-02, and 3600000 as TOD
		/// becomes one o'clock. Kinds not listed give null.
		/// </summary>
		public static string IECFromLiteralValue(ILiteralValue val, TypeClass type)
		{
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IConverterToIEC conver = lmm.GetConverterToIEC(true, true, DisplayMode.Format);
			switch(val.KindOf)
			{
				case KindOfLiteral.String:
					return conver.GetLiteralText(val.String, type);
				case KindOfLiteral.Bool:
					return conver.GetLiteralText(val.Bool, type);
				case KindOfLiteral.Float:
					return conver.GetLiteralText(val.Float, type);
				case KindOfLiteral.Signed:
					object obj = (object)val.SignedLong;
					if(type == TypeClass.T_DATE || type == TypeClass.T_DT)
					{
						DateTime m = new DateTime(1970, 1, 1, 0, 0, 0);
						obj = m.AddSeconds((double)val.SignedLong);
					}
					else if(type == TypeClass.T_TOD)
					{
						DateTime m = new DateTime(1, 1, 1, 0, 0, 0);
						obj = m.AddMilliseconds((double)val.SignedLong);
					}
					return conver.GetLiteralText(obj, type);
				case KindOfLiteral.Unsigned:
					return conver.GetLiteralText(val.UnsignedLong, type);
			}
			return null;
		}

		public static string GetInitialValueLit(IDecl dclContext, string stAccessPath, Pair<IDecl, IVar> pVar, out string stErrorMsg, IGetLibInformation libInfo)
		{
			// A null access path throws ArgumentException.
			if(stAccessPath == null)
			{
				throw new ArgumentException("stAccessPath");
			}
			IExpression ei;
			IEvaluationContext ctxEval;
			IPreCompileUtilities3 pcu = PCU;
			// The pre-compile utilities find the initial value node and its evaluation context for
			// the access path; that context, not dclContext, is then used to evaluate the value.
			InitialValueResult ivr = pcu.DetermineInitialValue(GetContext(dclContext, libInfo), stAccessPath, out ei, out ctxEval);

			// Only a Default result is turned into literal text, using the declared type of the
			// variable in the pair. Any other result's name becomes the error message, and null is
			// returned.
			if(ivr == InitialValueResult.Default)
			{
				ISourcePos spVar = pVar.first.Pos;

				string st = GetPrimitiveInitialValueLit(ctxEval, pVar.second.Type.LMMType, ei, out stErrorMsg);

				return st; //might be null
			}
			else
			{
				stErrorMsg = ivr.ToString();
				return null;
			}
		}

		/// <summary>
		/// gets the project handle
		/// </summary>
		/// <param name="context">context information</param>
		private static int GetProjectHandle(IEvaluationContext context)
		{
			// Contexts that do not implement IEvaluationContext2 carry no project handle, so the
			// primary project is assumed.
			if(context is IEvaluationContext2)
			{
				return (context as IEvaluationContext2).ProjectHandle;
			}
			return SystemInstances.Engine.Projects.PrimaryProject.Handle;
		}

		private static int GetAttractingProjectHandle(IEvaluationContext context)
		{
			if(context is IEvaluationContext2)
			{
				// Same fallback to the primary project as GetProjectHandle.
				return (context as IEvaluationContext2).AttractingProjectHandle;
			}
			return SystemInstances.Engine.Projects.PrimaryProject.Handle;
		}

		private static IEvaluationContext GetContext(IDecl dcl, IGetLibInformation libInfo)
		{
			// The context is built from the declaration's signature, relative to the primary
			// project.
			return PCU.GetContextFromSignature(Common.PrimaryProject().Handle, dcl.Signature, libInfo);
		}

		private static IEvaluationContext GetContext(int nProj, Guid gdApp, Guid gdObj)
		{
			int nDestProj = Common.PrimaryProject().Handle;
			// Objects in the primary project get an application-based context; objects in any
			// other project get a context linking that project to the primary one, and gdApp is
			// not used.
			if(nProj == nDestProj)
			{
				return PCU.CreateContext(gdApp, gdObj);
			}
			else
			{
				return PCU.CreateContext2(nProj, nDestProj, gdObj);
			}
		}

		/// <summary>
		/// Selects which FB variables FindVarP searches; struct lookups ignore it.
		/// </summary>
		public enum EVarSection
		{
			Input,
			Output,
			All
		}

		//path without prefix stuff
		public static IVar FindVar(ICompileInfo ci, IDecl dcl, EVarSection vsec, IInstanceAccess varPath, IGetLibInformation libInfo)
		{
			// The last pair of the resolved path holds the innermost variable, which is the one
			// returned.
			IList<Pair<IDecl, IVar>> lst = FindVarP(ci, dcl, vsec, varPath, libInfo);

			if(lst.Count != 0)
			{
				return lst.Last().second;
			}
			return null;
		}

		/// <summary>
		/// Resolves an access path recursively into (declaration, variable) pairs ordered from
		/// outermost to innermost, returning an empty list on any failure. For fb1.arr[3], fb1 is
		/// found in dcl, arr in the declaration of fb1's type, and the result is (dcl, fb1),
		/// (fbType, arr), (fbType, arr[3]). Unknown access kinds give an empty list.
		/// </summary>
		public static IList<Pair<IDecl, IVar>> FindVarP(ICompileInfo ci, IDecl dcl, EVarSection vsec, IInstanceAccess pathVar, IGetLibInformation libInfo)
		{
			if(pathVar is IVariableAccess)
			{
				IVariableAccess vacc = (IVariableAccess)pathVar;

				IEnumerable<IVar> vars = GetVars(dcl, vsec);

				// Names match case-insensitively; a hit yields a single pair.
				IVar varCur = Fun.Find(new Fun1<IVar, bool>(v => vacc.Variable.StrEqCI(v.Name)), vars);
				if(varCur == null)
				{
					return new List<Pair<IDecl, IVar>>();
				}

				return Fun.Tuple<Pair<IDecl, IVar>>(Fun.Pair(dcl, varCur));
			}
			else if(pathVar is IIndexAccess)
			{
				IIndexAccess iacc = (IIndexAccess)pathVar;

				IList<Pair<IDecl, IVar>> lst = FindVarP(ci, dcl, vsec, iacc.Base, libInfo);

				if(lst.Count == 0)
				{
					return new List<Pair<IDecl, IVar>>();
				}

				IDecl dclParent = lst.Last().first;
				IVar varParent = lst.Last().second;

				IIECArrayType arr = varParent.Type as IIECArrayType;
				// The number of indices must equal the array's rank, so arr[1] on a
				// two-dimensional array fails.
				if(arr == null || iacc.Indices.Count != arr.Ranges.Count)
				{
					return new List<Pair<IDecl, IVar>>();
				}
				for(int i = 0; i != iacc.Indices.Count; i++)
				{
					// With ARRAY[1..10], index 0 is below the lower bound and the path fails.
					// Bounds are evaluated in dcl's context.
					if(IsNotInRange(dcl, iacc.Indices[i], arr.Ranges[i], libInfo))
					{
						return new List<Pair<IDecl, IVar>>();
					}
				}

				// The indexed variable is paired with the declaration that owns the array,
				// matching the base pair.
				IVar varCur = new VarIndexed(dclParent, varParent, iacc.Indices);

				return (IList<Pair<IDecl, IVar>>)Fun.Join<Pair<IDecl, IVar>>(lst, Fun.Tuple<Pair<IDecl, IVar>>(Fun.Pair(dclParent, varCur)));
			}
			else if(pathVar is IMemberAccess)
			{
				IMemberAccess macc = (IMemberAccess)pathVar;
				IList<Pair<IDecl, IVar>> lst = FindVarP(ci, dcl, vsec, macc.Left, libInfo);
				if(lst.Count == 0)
				{
					return new List<Pair<IDecl, IVar>>();
				}
				IDecl dclParent = lst.Last().first;
				IVar varParent = lst.Last().second;

				// The type name of the last resolved variable is looked up from that variable's
				// own position. The right side is then resolved inside that declaration with the
				// same section filter.
				IDecl dclParentParent = ci.FindDeclaration(dclParent.Pos.ProjectHandle, dclParent.Pos.ObjectGuid, varParent.Type.Name);
				if(dclParentParent == null)
				{
					return new List<Pair<IDecl, IVar>>();
				}

				IList<Pair<IDecl, IVar>> lst2 = FindVarP(ci, dclParentParent, vsec, macc.Right, libInfo);
				if(lst2.Count == 0)
				{
					return new List<Pair<IDecl, IVar>>();
				}

				return (IList<Pair<IDecl, IVar>>)Fun.Join<Pair<IDecl, IVar>>(lst, lst2);
			}
			return new List<Pair<IDecl, IVar>>();
		}

		/// <summary>
		/// Each bound is enforced only when it evaluates to a constant that fits in a long;
		/// otherwise the index counts as in range on that side.
		/// </summary>
		private static bool IsNotInRange(IDecl decl, long lIndex, IArrayRange rng, IGetLibInformation libInfo)
		{
			long lLower;
			long lUpper;
			if(GetLongLitVal(decl, rng.Lower, out lLower, libInfo) && lIndex < lLower)
			{
				return true;
			}
			if(GetLongLitVal(decl, rng.Upper, out lUpper, libInfo) && lIndex > lUpper)
			{
				return true;
			}
			return false;
		}

		private static bool GetLongLitVal(IDecl decl, IExpression e, out long l, IGetLibInformation libInfo)
		{
			l = 0;
			ILiteralValue litVal;
			if(!TryToGetConstantExpressionValue(decl, e, out litVal, libInfo))
			{
				return false;
			}

			if(litVal.KindOf == KindOfLiteral.Signed)
			{
				l = litVal.SignedLong;
				return true;
			}
			else if(litVal.KindOf == KindOfLiteral.Unsigned)
			{
				// An unsigned bound above long.MaxValue is treated as unknown rather than wrapped.
				if(litVal.UnsignedLong > long.MaxValue)
				{
					return false;
				}
				l = (long)litVal.UnsignedLong;
				return true;
			}
			return false;
		}

		private static IEnumerable<IVar> GetVars(IDecl dclCur, EVarSection vsec)
		{
			// FBs choose by section, structs always give their locals, and other declaration kinds
			// give null.
			switch(dclCur.DeclType)
			{
				case EDeclType.Fb:
					if(vsec == EVarSection.Input)
					{
						return dclCur.Inputs;
					}
					else if(vsec == EVarSection.Output)
					{
						return dclCur.Outputs;
					}
					else
					{
						return dclCur.AllVariables;
					}
				case EDeclType.Struct:
					return dclCur.Locals;
				default:
					return null;
			}
		}

		public static bool IsAssignableTo(string stIECType1, string stIECType2)
		{
			try
			{
				ICompiledType2 ct1 = GetType(stIECType1);
				ICompiledType2 ct2 = GetType(stIECType2);

				// Compatibility is tested from the first type to the second; unknown names or any
				// exception give false.
				return ct1 != null && ct2 != null && ct1.IsCompatible(ct2, null);
			}
			catch(Exception)
			{
				return false;
			}
		}

		public bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2)
		{
			// Null type texts throw ArgumentNullException, and negative project handles throw
			// ArgumentException.
			if(stType1 == null || stType2 == null)
			{
				throw new ArgumentNullException("stType2");
			}
			if(nProj1 < 0 || nProj2 < 0)
			{
				throw new ArgumentException("nProj");
			}

			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			IScanner sc = lmm.CreateScanner("", false, false, false, false);
			IParser3 ip = lmm.CreateParser(sc) as IParser3;

			// One scanner and parser serve both types: the scanner is reinitialized with each text
			// before its parse, so each Initialize must come right before its
			// ParseTypeDeclaration.
			sc.Initialize(stType1);
			ICompiledType ct1 = ip.ParseTypeDeclaration();
			sc.Initialize(stType2);
			ICompiledType ct2 = ip.ParseTypeDeclaration();

			return TypesEqualS(nProj1, ct1, nProj2, ct2);
		}

		/// <summary>
		/// Both types must share a class. Primitives compare with Equals. User-defined names
		/// resolve at project scope in their own projects and are equal when their library paths
		/// match, so equally named types from different libraries differ. Other types recurse into
		/// their base types, and a type that is its own base ends the recursion with false.
		/// </summary>
		private static bool TypesEqualS(int nProj1, ICompiledType ct1, int nProj2, ICompiledType ct2)
		{
			if(ct1 == null || ct2 == null)
			{
				return false;
			}

			if(ct1.Class != ct2.Class)
			{
				return false;
			}

			if(IsPrimitiveTypeS(ct1))
			{
				return ct1.Equals(ct2);
			}

			if(ct1.Class == TypeClass.T_USERDEF)
			{
				IDecl dcl1 = FindDeclarationS(nProj1, Guid.Empty, ct1.ToString());
				IDecl dcl2 = FindDeclarationS(nProj2, Guid.Empty, ct2.ToString());
				return dcl1 != null && dcl2 != null && dcl1.Signature.LibraryPath == dcl2.Signature.LibraryPath;
			}
			else
			{
				//arrays,pointer, ...
				return !object.ReferenceEquals(ct1.BaseType, ct1) && TypesEqualS(nProj1, ct1.BaseType, nProj2, ct2.BaseType);
			}
		}

		public string GetInitialValue(IDecl dclContext, string stAccessPath, IDecl dclVar, IVar v, out string stErrorMsg)
		{
			// Pairs the variable with its declaration and creates fresh library information for
			// the lookup.
			return GetInitialValueLit(dclContext, stAccessPath, dclVar.Pair(v), out stErrorMsg, PCU.CreateLibInfo());
		}

		public static string GetInitialValue(IDecl dclContext, string stAccessPath, IDecl dclVar, IVar v, out string stErrorMsg, IGetLibInformation libInfo)
		{
			return GetInitialValueLit(dclContext, stAccessPath, dclVar.Pair(v), out stErrorMsg, libInfo);
		}
	}
}
