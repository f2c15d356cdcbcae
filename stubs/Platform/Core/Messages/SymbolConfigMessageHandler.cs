// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class SymbolConfigMessageHandler
    {
        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }

        public ICompilerVersions CompilerVersions { get; set; }

        public object ProjectHandle { get; set; }

        public object ObjectGuid { get; set; }

        public IApplicationMos ApplicationMos { get; set; }

        public bool AnyErrors { get; set; }

        public IMetaObject MetaObject { get; set; }

        public Exception Fatal(string arg0)
        {
            throw new NotImplementedException();
        }

        public void AddMessage(string errorMsg2, object signature, Severity error)
        {
            throw new NotImplementedException();
        }

        public void AddMessage(object message, object objectGuid, object projectHandle, object position, int arg4, int arg5, object severity)
        {
            throw new NotImplementedException();
        }

        public IList<ISignature> GetAllSignatures()
        {
            throw new NotImplementedException();
        }

        public void AddMessage(string symbolConfig_Warning_DevAppGenerateAsSeparateApp, Severity warning)
        {
            throw new NotImplementedException();
        }

        protected SymbolConfigMessageHandler(object instance)
        {
        }

        public void AddMessage(string message, object signature, object variable, Severity high)
        {
            throw new NotImplementedException();
        }
    }
}
