/*
 * Answers compile-information queries through another ICompileInfo3, and remembers the results of
 * FindDeclaration and TypesEqual in dictionaries keyed by their full argument lists. Most queries
 * are forwarded unchanged to the wrapped object. Literal checks, constant-expression evaluation
 * and initial-value lookup instead go to static CompileInfo helpers, which receive a
 * library-information object created once per instance. No member clears the caches, so repeated
 * questions get the first answer for the life of the instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
    [TypeGuidAttribute("{3BEF9749-733E-47A2-9958-A1FAFC68F8EB}")]
    public class CompileInfoBuffered : ICompileInfo3, ICompileInfo2, ICompileInfo
    {
        IGetLibInformation m_LibInfo;

        ICompileInfo3 m_ci;

        /// <summary>
        /// Cache of FindDeclaration results keyed by project number, object guid and type name;
        /// null results are stored as well, so a lookup that found nothing is not repeated.
        /// </summary>
        Dictionary<Tuple<int, Guid, string>, IDecl> m_FindDeclarationBuffer = new Dictionary<Tuple<int, Guid, string>, IDecl>();

        /// <summary>
        /// Keys keep argument order, so (1, "A", 2, "B") and (2, "B", 1, "A") are separate entries
        /// even though both ask the same question.
        /// </summary>
        Dictionary<Tuple<int, string, int, string>, bool> m_TypesEqualBuffer = new Dictionary<Tuple<int, string, int, string>, bool>();

        /// <summary>
        /// Without an argument, the instance builds its own CompileInfo to forward to.
        /// </summary>
        public CompileInfoBuffered()
        {
            m_ci = new CompileInfo();
            // The static helpers below get this per-instance object rather than going through
            // m_ci.
            m_LibInfo = CompileInfo.PCU.CreateBufferLibInfo();
        }

        public CompileInfoBuffered(ICompileInfo3 ci)
        {
            // ci is stored without a null check, so a null argument fails only at the first
            // forwarded call.
            m_ci = ci;
            m_LibInfo = CompileInfo.PCU.CreateBufferLibInfo();
        }

        public IGetLibInformation LibInfo
        {
            get { return m_LibInfo; }
        }

        public bool ImplementsInterface(IDecl dclDerived, IDecl dclItfBase)
        {
            return m_ci.ImplementsInterface(dclDerived, dclItfBase);
        }

        public int FindPoolLibByTitleAndCompany(string stTitle, string stCompany)
        {
            return m_ci.FindPoolLibByTitleAndCompany(stTitle, stCompany);
        }

        public object FromIECLiteral(IDecl dclCalling, string stValue, string stType)
        {
            return m_ci.FromIECLiteral(dclCalling, stValue, stType);
        }

        public bool IsValidLiteral(IDecl dclCalling, string stLit, string stType)
        {
            // The result comes from the static helper with this instance's m_LibInfo, not from the
            // wrapped object.
            return CompileInfo.IsValidLiteral(dclCalling, stLit, stType, m_LibInfo);
        }

        public bool IsPrimitiveType(string stType)
        {
            return m_ci.IsPrimitiveType(stType);
        }

        public bool IsEnumType(IDecl dclCalling, string stType)
        {
            return m_ci.IsEnumType(dclCalling, stType);
        }

        public bool IsInterfaceType(IIECType t)
        {
            return m_ci.IsInterfaceType(t);
        }

        public bool IsFBOrStructType(IIECType t)
        {
            return m_ci.IsFBOrStructType(t);
        }

        public bool IsIntegralType(IIECType t)
        {
            return m_ci.IsIntegralType(t);
        }

        public bool IsIECIdentifier(string st)
        {
            return m_ci.IsIECIdentifier(st);
        }

        public IDecl FindDeclaration(int nProj, Guid gdObj, string stTypeName)
        {
            IDecl cached;
            if (m_FindDeclarationBuffer.TryGetValue(new Tuple<int, Guid, string>(nProj, gdObj, stTypeName), out cached)) { return cached; }
            // On a miss the wrapped lookup runs once, and its result, even null, is added under a
            // fresh tuple equal to the one just tried.
            IDecl result = m_ci.FindDeclaration(nProj, gdObj, stTypeName);
            m_FindDeclarationBuffer.Add(new Tuple<int, Guid, string>(nProj, gdObj, stTypeName), result);
            return result;
        }

        public bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2)
        {
            bool cached;
            if (m_TypesEqualBuffer.TryGetValue(new Tuple<int, string, int, string>(nProj1, stType1, nProj2, stType2), out cached)) { return cached; }
            // As in FindDeclaration, the first answer for these four values is kept and returned
            // on every later call.
            bool result = m_ci.TypesEqual(nProj1, stType1, nProj2, stType2);
            m_TypesEqualBuffer.Add(new Tuple<int, string, int, string>(nProj1, stType1, nProj2, stType2), result);
            return result;
        }

        public IEnumerable<string> EnumConstants(IDecl dclCalling, string stType)
        {
            return m_ci.EnumConstants(dclCalling, stType);
        }

        public bool IsConstantExpression(IDecl dclCalling, string stExpr)
        {
            return CompileInfo.IsConstantExpression(dclCalling, stExpr, m_LibInfo);
        }

        public object FromConstantExpression(IDecl dclCalling, string stExpr)
        {
            return CompileInfo.FromConstantExpression(dclCalling, stExpr, m_LibInfo);
        }

        public string GetInitialValue(IDecl dclContext, string stAccessPath, IDecl dclVar, IVar v, out string stErrorMsg)
        {
            // stErrorMsg is filled by the static helper, and neither it nor the returned value is
            // cached.
            return CompileInfo.GetInitialValue(dclContext, stAccessPath, dclVar, v, out stErrorMsg, m_LibInfo);
        }
    }
}
