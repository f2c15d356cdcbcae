using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Writes type names with the library namespace in front, looking namespaces up on the data
    /// server application first and then on the frame's own application.
    /// </summary>
    internal class TypeDeriver
    {
        private IScope _scope;
        private Guid _gdApplicationDataServer; // Source of IScope
        private Guid _gdApplicationSource; // Source of Frame element
        private INamespacesCache _nsCache;
        
        public TypeDeriver(WalkCompileContextInfo walkInfo)
        {
            // Dereference WalkCompileContextInfo instance only once for performance reasons
            if (walkInfo == null)
            {
                throw new ArgumentNullException("walkInfo");
            }

            _scope = walkInfo.Scope;
            _gdApplicationDataServer = walkInfo.ApplicationDataserver;
            _gdApplicationSource = walkInfo.CompileContext.ApplicationGuid;
            _nsCache = walkInfo.NamespacesCache;
        }
        
        internal string DeriveType(IType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Compound types are handled recursively through their base type; enums are only
            // qualified when V33_1_40_ACTIVE holds, else ToString is used.
            switch (type.Class)
            {
                case TypeClass.cPointer:
                    IPointerType pt = (IPointerType)type;
                    return DeriveType(pt);
                case TypeClass.cArray:
                    IArrayType at = (IArrayType)type;
                    return DeriveType(at);
                case TypeClass.cReferenceTo:
                    IReferenceType rt = (IReferenceType)type;
                    return DeriveType(rt);
                case TypeClass.cUserDef:
                    IUserdefType udt = (IUserdefType)type;
                    return DeriveType(udt);
                case TypeClass.cEnum:
                    if (CompilerVersions.V33_1_40_ACTIVE)
                    {
                        IEnumType et = (IEnumType)type;
                        return DeriveType(et);
                    }
                    break;
            }
            return type.ToString();
        }

        internal string DeriveType(ISignature signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            // A signature with no library path, or whose namespace cannot be found, keeps its
            // plain name.
            if (String.IsNullOrEmpty(signature.LibraryPath))
            {
                return signature.Name;
            }

            string stNamespace = GetNamespaceFromLibraryPath(signature.LibraryPath);
            if (stNamespace == null)
            {
                return signature.Name;
            }
            return string.Format("{0}.{1}", stNamespace, signature.Name);
        }

        private string DeriveType(IPointerType pt)
        {
            return DeriveTypeWithBase(pt, pt.Base);
        }

        private string DeriveType(IArrayType at)
        {
            return DeriveTypeWithBase(at, at.Base);
        }

        private string DeriveType(IReferenceType rt)
        {
            return DeriveTypeWithBase(rt, rt.Base);
        }

        private string DeriveType(IUserdefType udt)
        {
            return DeriveTypeBySignatureId(udt, udt.SignatureId);
        }
        
        private string DeriveTypeBySignatureId(IType type, int iSignatureId)
        {
            // An unknown signature id falls back to the unqualified type text.
            var signature = _scope[iSignatureId];
            if (signature == null || String.IsNullOrEmpty(signature.LibraryPath))
            {
                return type.ToString();
            }

            string stNamespace = GetNamespaceFromLibraryPath(signature.LibraryPath);
            if (stNamespace == null)
            {
                return type.ToString();
            }

            return string.Format("{0}.{1}", stNamespace, signature.Name);
        }

        private string DeriveType(IEnumType enumType)
        {
            // Only IEnumType2 carries a signature id; other enums stay unqualified.
            var et = enumType as IEnumType2;
            if (et == null)
            {
                return enumType.ToString();
            }

            return DeriveTypeBySignatureId(enumType, et.SignatureId);
        }

        private string DeriveTypeWithBase(IType typeMain, IType typeBase)
        {
            // Arguments checked by the creator of this instance.
            string stType = typeMain.ToString();

            if (typeBase == null)
            {
                return stType;
            }

            // The base type text is replaced inside the outer type text, e.g. "POINTER TO T"
            // becomes "POINTER TO Lib.T".
            string stToReplace = typeBase.ToString();
            string stReplacement = DeriveType(typeBase);

            return TokenSaveReplace(stType, stToReplace, stReplacement);
        }

        private string TokenSaveReplace(string stValue, string stToReplace, string stReplacement)
        {
            System.Diagnostics.Debug.Assert(stValue != null);
            System.Diagnostics.Debug.Assert(stToReplace != null);
            System.Diagnostics.Debug.Assert(stReplacement != null);
            // Ensure that in ABC"XYZ"DEF we only replace XYZ and not ABC nor DEF or in the contrary situation in .A.B.C only C and not A or B or .A or C.D
            // Implementation is not fast, we could do better with String::IndexOfAny with an array containing all identifier chars
            // This works as long as stToReplace has an identifier chars only
            int i = stValue.Length - 1;
            // Scanning from the right leaves earlier indices valid after a replacement changes the
            // string's length.
            int nBaseTypeIdx;
            // Left side of our string represents the innermost type - start from end of string
            while (i >= 0 && (nBaseTypeIdx = stValue.LastIndexOf(stToReplace, i)) != -1)
            {
                // continue searching left of this match
                i = nBaseTypeIdx - 1;

                // Ensure that the match is not just the end of a longer identifier
                if (nBaseTypeIdx != 0 && IsIdentifierChar(stValue[nBaseTypeIdx - 1]))
                {
                    // yes, it is a longer identifier, match no match
                    continue;
                }

                // Ensure that the match is not just the begin of a longer identifier
                if (nBaseTypeIdx + stToReplace.Length != stValue.Length && IsIdentifierChar(stValue[nBaseTypeIdx + stToReplace.Length]))
                {
                    // yes, it is a longer identifier, match no match
                    continue;
                }

                // A replacement that contains stToReplace is not scanned again, since i already
                // points left of the match.
                stValue = stValue.Remove(nBaseTypeIdx, stToReplace.Length);
                stValue = stValue.Insert(nBaseTypeIdx, stReplacement);
            }

            return stValue;
        }

        private string GetNamespaceFromLibraryPath(string stLibraryPath)
        {
            string stNamespace = _nsCache.GetNamespace(_gdApplicationDataServer, stLibraryPath);
            
            // We may have a derived type from an external device
            if (stNamespace == null && CompilerVersions.GE_V34_1)
            {
                stNamespace = _nsCache.GetNamespace(_gdApplicationSource, stLibraryPath);
            }

            return stNamespace;
        }

        private static bool IsIdentifierChar(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
