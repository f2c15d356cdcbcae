// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class SymbolConfigMessageHandler
    {
        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICompilerVersions CompilerVersions { get; set; }

        public object ProjectHandle { get; set; }

        public object ObjectGuid { get; set; }

        public PELTELOR.ElreVia.Core.Messages.IApplicationMos ApplicationMos { get; set; }

        public bool AnyErrors { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public System.Exception Fatal(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public void AddMessage(string errorMsg2, object signature, PELTELOR.ElreVia.Core.Messages.Severity error)
        {
            throw new System.NotImplementedException();
        }

        public void AddMessage(object message, object objectGuid, object projectHandle, object position, int arg4, int arg5, object severity)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GetAllSignatures()
        {
            throw new System.NotImplementedException();
        }

        public void AddMessage(string symbolConfig_Warning_DevAppGenerateAsSeparateApp, PELTELOR.ElreVia.Core.Messages.Severity warning)
        {
            throw new System.NotImplementedException();
        }

        protected SymbolConfigMessageHandler(object instance)
        {
        }

        public void AddMessage(string message, object signature, object variable, PELTELOR.ElreVia.Core.Messages.Severity high)
        {
            throw new System.NotImplementedException();
        }
    }
}
