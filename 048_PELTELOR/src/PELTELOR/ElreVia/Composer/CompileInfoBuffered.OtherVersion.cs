/*
 * Wraps another compile-info object and forwards every query to it, while remembering the answers
 * to FindDeclaration and TypesEqual. Those two methods look up a dictionary keyed by their full
 * argument list and call the wrapped object only on a miss, storing whatever it returns, null
 * included. The caches are never cleared, so an instance keeps returning the first answer for a
 * key for as long as it lives. Create a new wrapper when the underlying declarations may have
 * changed. All other members pass their arguments straight through.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;



namespace PELTELOR.ElreVia.Composer {
    public class CompileInfoBuffered : ICompileInfo3, ICompileInfo2, ICompileInfo {
        private ICompileInfo3 m_ci;
        /// <summary>
        /// Keyed by project number, object guid and type name; a null declaration is stored like
        /// any other result, so a repeated miss is answered from the cache instead of asking again.
        /// </summary>
        Dictionary<Tuple<int, Guid, string>, IDecl> m_FindDeclarationBuffer = new Dictionary<Tuple<int, Guid, string>, IDecl>();
        /// <summary>
        /// Key order follows argument order, so comparing (1, A) with (2, B) and comparing (2, B)
        /// with (1, A) are two separate entries, each filled by its own call.
        /// </summary>
        Dictionary<Tuple<int, string, int, string>, bool> m_TypesEqualBuffer = new Dictionary<Tuple<int, string, int, string>, bool>();

        /// <summary>
        /// The wrapped object is kept by reference, and its answers are what both caches store.
        /// </summary>
        public CompileInfoBuffered(ICompileInfo3 ci) {
            this.m_ci = ci;
        }

        #region ICompileInfo Members
        public bool ImplementsInterface(IDecl dclDerived, IDecl dclItfBase) {
            return m_ci.ImplementsInterface(dclDerived, dclItfBase);
        }
        public int FindPoolLibByTitleAndCompany(string stTitle, string stCompany) {
            return m_ci.FindPoolLibByTitleAndCompany(stTitle, stCompany);
        }

        #endregion
        #region ICompileInfo Members

        public object FromIECLiteral(IDecl dclCalling, string stValue, string stType) {
            return m_ci.FromIECLiteral(dclCalling, stValue, stType);
        }

        public bool IsValidLiteral(IDecl dclCalling, string stLit, string stType) {
            return m_ci.IsValidLiteral(dclCalling, stLit, stType);
        }

        public bool IsPrimitiveType(string stType) {
            return m_ci.IsPrimitiveType(stType);
        }

        public bool IsEnumType(IDecl dclCalling, string stType) {
            return m_ci.IsEnumType(dclCalling, stType);
        }

        public bool IsInterfaceType(IIECType t) {
            return m_ci.IsInterfaceType(t);
        }

        public bool IsFBOrStructType(IIECType t) {
            return m_ci.IsFBOrStructType(t);
        }

        public bool IsIntegralType(IIECType t) {
            return m_ci.IsIntegralType(t);
        }

        public bool IsIECIdentifier(string st) {
            return m_ci.IsIECIdentifier(st);
        }

        public IDecl FindDeclaration(int nProj, Guid gdObj, string stTypeName) {
            IDecl result;
            if (m_FindDeclarationBuffer.TryGetValue(new Tuple<int, Guid, string>(nProj, gdObj, stTypeName), out result))
                return result;
            result = m_ci.FindDeclaration(nProj, gdObj, stTypeName);
            // Add throws on an existing key; it runs only after the lookup above missed for the
            // same tuple.
            m_FindDeclarationBuffer.Add(new Tuple<int, Guid, string>(nProj, gdObj, stTypeName), result);
            return result;
        }

        public bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2) {
            bool result;
            if (m_TypesEqualBuffer.TryGetValue(new Tuple<int, string, int, string>(nProj1, stType1, nProj2, stType2), out result))
                return result;
            result = m_ci.TypesEqual(nProj1, stType1, nProj2, stType2);
            // The same rule as in FindDeclaration holds: Add follows a failed lookup for an
            // identical key, so each distinct argument tuple reaches the wrapped object once.
            m_TypesEqualBuffer.Add(new Tuple<int, string, int, string>(nProj1, stType1, nProj2, stType2), result);
            return result;
        }

        #endregion
        #region ICompileInfo2 and ICompileInfo3 Members

        public IEnumerable<string> EnumConstants(IDecl dclCalling, string stType) {
            return (m_ci as ICompileInfo2).EnumConstants(dclCalling, stType);
        }

        public bool IsConstantExpression(IDecl dclCalling, string stExpr) {
            return (m_ci as ICompileInfo2).IsConstantExpression(dclCalling, stExpr);
        }

        public object FromConstantExpression(IDecl dclCalling, string stExpr) {
            return (m_ci as ICompileInfo2).FromConstantExpression(dclCalling, stExpr);
        }

        public string GetInitialValue(IDecl dclContext, string stAccessPath, IDecl dclVar, IVar v, out string stErrorMsg) {
            return m_ci.GetInitialValue(dclContext, stAccessPath, dclVar, v, out stErrorMsg);
        }

        #endregion
    }
}
