// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CompiledLibrarySavingEventArgs : System.EventArgs
    {
        public virtual void PutAdditionalObjectProperty(System.Guid objectGuid, PELTELOR.ElreVia.Core.Objects.IObjectProperty property) { }

        public virtual void PutAuxiliaryFileEntry(string stName, System.IO.Stream readableStream) { }

        protected CompiledLibrarySavingEventArgs(int nProjectHandle, string stPath, bool legacyFormat, PELTELOR.ElreVia.Core.Components.Profile profile, PELTELOR.ElreVia.Core.IArchiveReporter reporter, System.Security.Cryptography.RSA strongName)
        {
        }
    }
}
