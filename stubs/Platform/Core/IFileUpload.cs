// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload
    {
        void EndUpload(IAsyncResult ar);

        IAsyncResult BeginUpload(bool _bforceOverride, AsyncCallback callback, object state);
    }
}
