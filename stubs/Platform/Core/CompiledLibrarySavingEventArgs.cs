// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class CompiledLibrarySavingEventArgs : EventArgs
    {
        public virtual void PutAdditionalObjectProperty(Guid objectGuid, IObjectProperty property) { }

        public virtual void PutAuxiliaryFileEntry(string stName, Stream readableStream) { }

        protected CompiledLibrarySavingEventArgs(int nProjectHandle, string stPath, bool legacyFormat, Profile profile, IArchiveReporter reporter, RSA strongName)
        {
        }
    }
}
