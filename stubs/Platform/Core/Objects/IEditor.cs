// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEditor
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        void Save(bool bCommit);

        IMetaObject GetObjectToRead();

        IMetaObject GetObjectToModify();

        void Reload();

        void SetObject(int nProjectHandle, Guid objectGuid);
    }
}
