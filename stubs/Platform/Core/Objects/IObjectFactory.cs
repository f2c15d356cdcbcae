// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectFactory
    {
        Type ObjectType { get; }

        Guid Namespace { get; }

        string Name { get; }

        string ObjectBaseName { get; }

        System.Drawing.Icon SmallIcon { get; }

        void ObjectCreated(int nProjectHandle, Guid guidNewObj);

        IObject Create();

        IObject Create(string[] stBatchArguments);

        bool AcceptsParentObject(IObject objPar);
    }
}
