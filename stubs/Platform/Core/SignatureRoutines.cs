// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SignatureRoutines
    {
        /// <summary>Whether the object (a meta object stub) has a signature in the precompile context of its application: a POU or a global variable list.</summary>
        public static bool IsValidSignature(object handle, object arg1)
        {
            var mos = arg1 as PELTELOR.ElreVia.Core.Objects.IMetaObjectStub;
            if (mos == null)
                return false;
            Guid application = LanguageModel.Compiler.PreCompileContext.ApplicationOf((int)handle, mos.ObjectGuid);
            LanguageModel.IPreCompileContext context = SystemInstances.LanguageModelMgr.GetPrecompileContext(application);
            return context != null && context.GetSignature(mos.ObjectGuid) != null;
        }

        public static string Export(object handle, Guid guid, string empty, bool arg3)
        {
            throw new NotImplementedException();
        }

        public static string GetCorrectCodeAndAttributes(string textInfo)
        {
            throw new NotImplementedException();
        }

        public static string Import(string csvFileName, string line, int projectHandle, object objectGuid, string folderInCSV, bool arg5)
        {
            throw new NotImplementedException();
        }
    }
}
