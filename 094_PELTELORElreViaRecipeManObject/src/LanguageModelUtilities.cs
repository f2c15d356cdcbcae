using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region Helper classes - LanguageGuidHelpers 

	#region Class LanguageModelUtilities

	/// <summary>
	/// Containing utility functionality for ElreVia language modell
	/// </summary>
	public abstract class LanguageModelUtilities
	{
        #region static

        /// <summary>
        /// Returns true for the elementary scalar type classes, including strings, time and date
        /// types; DUT and every other class return false.
        /// </summary>
        public static bool IsSimpleType(TypeClass tc)
        {
            switch (tc)
            {
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BOOL:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BIT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.REAL:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WORD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWORD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWORD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.STRING:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WSTRING:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TIME:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TOD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DATE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Integral means signed and unsigned integers plus the bit-string types BYTE, WORD, DWORD
        /// and LWORD; REAL, LREAL and BOOL return false.
        /// </summary>
        public static bool IsNumericIntegralType(TypeClass tc)
        {
            switch (tc)
            {
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WORD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWORD:
                case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWORD:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the datatype of a variable for a given expression
        /// </summary>
        /// <param name="guidObject"></param>
        /// <param name="guidApp"></param>
        /// <param name="stExpression"></param>
        /// <returns></returns>
        public static IType GetVariableType(Guid guidObject, Guid guidApp, string stExpression)
        {
            // Contexts are searched in the order built by GetVariableAccessComCons, so the first
            // context that knows the expression decides the type.
            IPreCompileContext[] pccs = GetVariableAccessComCons(guidApp);
            foreach (IPreCompileContext pcc in pccs)
            {
                if (pcc != null)
                {
                    IIdentifierInfo[] infos = pcc.GetIdentifierInfo(Guid.Empty, stExpression);
                    if (infos != null && infos.Length > 0)
                    {
                        foreach (IIdentifierInfo info in infos)
                        {
                            // For a dotted expression such as "Fb.x", parts[0] is "Fb"; a match is
                            // accepted only if it has a signature and, when that signature is a
                            // function, its name equals parts[0] ignoring case.
                            string[] parts = stExpression.Split('.');
                            bool bIsWhatWeWant = true;
                            if (parts.Length > 1)
                            {
                                if (info.Signature == null ||
                                    (info.Signature.POUType == Operator.Function &&
                                     info.Signature.OrgName.ToLowerInvariant() != parts[0].ToLowerInvariant()))
                                {
                                    bIsWhatWeWant = false;
                                }
                            }

                            // The first accepted info with a type ends the whole search, even if
                            // later contexts also know the expression.
                            if (bIsWhatWeWant && info.Type != null)
                            {
                                IType baseType;
                                // Enumerations and aliases are reduced to their base type, so
                                // callers see for example INT rather than the DUT name.
                                if (LanguageModelUtilities.GetEnumOrAliasBaseDataType(pcc, info.Type, out baseType))
                                    return baseType;
                                else
                                    return info.Type;
                            }
                        }
                    }
                }
            }
            // Null when no context resolves the expression, including when only function
            // signatures with another name matched.
            return null;
        }

        /// <summary>
        /// If the given type is an enumeration or alias the corresponding
        /// base type will be returned.
        /// </summary>
        private static bool GetEnumOrAliasBaseDataType(IPreCompileContext pcc, IType type, out IType baseType)
        {
            // Only DUT types are looked up; every other class falls through and reports no base
            // type.
            Debug.Assert(type != null, "type != null");

            if (type.Class == TypeClass.DUT)
            {
                IIdentifierInfo[] infos = pcc.GetIdentifierInfo(Guid.Empty, type.ToString());

                if (infos != null && infos.Length > 0)
                {
                    foreach (IIdentifierInfo info in infos)
                    {
                        ISignature signature = info.Signature;
                        if (signature != null && signature.All.Length > 0)
                        {
							if (signature.GetFlag(SignatureFlag.Enum))
							{
								// For an enumeration the base type is taken from the original type
								// of the first member, so the signature must have at least one
								// member.
								baseType = signature.All[0].OriginalType.BaseType;
								return true;
							}
							else if (signature.GetFlag(SignatureFlag.Alias))
							{
								// For an alias the first member's type is the aliased type.
								baseType = signature.All[0].Type;
								return true;
							}
						}
                    }
                }
            }

            baseType = null;
            return false;
        }

        /// <summary>
        /// Returns the signature for a given name, searching the compile contexts in order
        /// </summary>
        /// <param name="guidApp"></param>
        /// <param name="stSign"></param>
        /// <returns></returns>
        public static ISignature FindSignatureInCorrectOrder(Guid guidApp, string stSign)
        {
            // The first non-null signature wins, in the order: application, parent, elementary
            // list, then libraries.
            IPreCompileContext[] pccs = GetVariableAccessComCons(guidApp);
            foreach (IPreCompileContext pcc in pccs)
            {
                if (pcc != null)
                {
                    ISignature sign = pcc.GetSignature(stSign);
                    if (sign != null)
                        return sign;
                }
            }

            return null;
        }

        /// <summary>
        /// Optional logging will be done only if functional block LogAdd is
        /// available and compiler define DO_RECIPELOG is defined.
        /// </summary>
        /// <param name="stObj"></param>
        /// <param name="stMessage"></param>
        /// <param name="iInfoId"></param>
        /// <returns></returns>
        public static string GetOptionalLogOutput(string stObj, string stMessage, int iInfoId)
        {
            return String.Format
                (
"{{IF defined(pou:LogAdd) AND defined(DO_RECIPELOG)}}\r\nLogAdd(LOG_STD_LOGGER, '{0}', LOG_INFO, 0, {1}, '{2}');\r\n{{END_IF}}\r\n", 
                    stObj,
                    iInfoId,
                    stMessage
                );
        }

        /// <summary>
        /// Same output with info id 0.
        /// </summary>
        public static string GetOptionalLogOutput(string stObj, string stMessage)
        {
            return LanguageModelUtilities.GetOptionalLogOutput(stObj, stMessage, 0);
        }

        #endregion

        #region static private

        // we use only CompileContexts which are "parallel" to the normal search mechanism
        private static PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] GetVariableAccessComCons(Guid guidApp)
        {
            ArrayList cons = new ArrayList();
            Guid guidParent = Guid.Empty;

            // With an empty application guid only the elementary list and the global library
            // contexts are used.
            if (guidApp != Guid.Empty)
            {
                // Compile context of global pou, global var, etc. object container is needed, too.
                IPreCompileContext app = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp);
                if (app != null)
                {
                    cons.Add(app);
                }
                // Check wether the app has a parent and add its compile context, too.

                guidParent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    guidApp).ParentObjectGuid;
                // The parent context comes after the application's own context, so application
                // names shadow parent names.
                if (guidParent != Guid.Empty)
                {
                    app = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidParent);
                    if (app != null)
                    {
                        cons.Add(app);
                    }
                }
            }
            // we only add the elementary List
            cons.Add(APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty));
            // final the predefined library compile cons
            foreach (IPreCompileContext cc in APEnvironment.LanguageModelMgr.LibraryContexts)
            {
                // Library contexts are kept if they are global (empty guid) or belong to the
                // application or to its parent.
                if (cc.ApplicationGuid == Guid.Empty || 
                    cc.ApplicationGuid == guidApp ||
                    (guidParent != Guid.Empty && cc.ApplicationGuid == guidParent))
                {
                    cons.Add(cc);
                }
            }
            IPreCompileContext[] comCons = new IPreCompileContext[cons.Count];
            cons.CopyTo(comCons);
            return comCons;
        }

        #endregion
    }

    #endregion

    internal class ErrorCollector
    {
        readonly System.Text.StringBuilder _sb = new System.Text.StringBuilder();

        public void AddError(long lPosition, string stErrorMessage)
        {
            if (stErrorMessage == null)
            {
                throw new ArgumentNullException("stErrorMessage");
            }

            // Single quotes in the message are replaced by spaces so they cannot end the quoted
            // message. Example: position 5 with "it's" gives {p 5}{error 'it s' show_compile}.
            _sb.AppendLine(string.Format("{{p {0}}}{{error '{1}' show_compile}}", lPosition, stErrorMessage.Replace('\'', ' ')));
        }

        public string ErrorText
        {
            get { return _sb.ToString(); }
        }
    }

    /// <summary>
    /// Helper class for checking Compiler version.
    /// </summary>
    public static class CompilerVersions
    {
        /// <summary>
        /// Greater than or equal to Compiler 3.4.0.0
        /// </summary>
        public static bool GE_34_0_0 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.4.1.0
        /// </summary>
        public static bool GE_34_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.4.2.0
        /// </summary>
        public static bool GE_34_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.5.1.0
        /// </summary>
        public static bool GE_35_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.5.5.0
        /// </summary>
        public static bool GE_35_5 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.5.6.0
        /// </summary>
        public static bool GE_V35_6 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.5.6.40
        /// </summary>
        public static bool GE_V35_6_40 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.5.8.0
        /// </summary>
        public static bool GE_V35_8 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.5.9.0
        /// </summary>
        public static bool GE_V35_9 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.3.0.0
        /// </summary>
        public static bool GE_33 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.2.0.3
        /// </summary>
        public static bool GE_32_0_3 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 3); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.2.0.4
        /// </summary>
        public static bool GE_32_0_4 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.2.1.1
        /// </summary>
        public static bool GE_32_1_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); } }
        /// <summary>
        /// Less than Compiler 3.2.1.1
        /// </summary>
        public static bool LT_32_1_1 { get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.3.0.10
        /// </summary>
        public static bool GE_33_0_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.3.0.20
        /// </summary>
        public static bool GE_33_0_20 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.3.1.0
        /// </summary>
        public static bool GE_33_1 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0); } }
        /// <summary>
        /// Greater than or equal to Compiler 3.3.1.10.
        /// </summary>
        public static bool GE_33_1_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 10); } }

        /// <summary>
        /// Greater than or equal to Compiler 3.3.2.0
        /// </summary>
        public static bool GE_33_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }
    }

	#endregion
}
