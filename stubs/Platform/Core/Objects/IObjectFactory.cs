// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ConvertedIECCode;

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

        object Create(object arg0, object id, object version, string moduleId, string arg4, string arg5, string arg6);

        IObject Create();

        IObject Create(string[] stBatchArguments);

        bool AcceptsParentObject(IObject objPar);

        object Create(object arg0, object id, object version, string arg3);
        object CreateArray(string arg0, int count, IGlobalContext context);
    }
}
