// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectFactory
    {
        System.Type ObjectType { get; }

        System.Guid Namespace { get; }

        string Name { get; }

        string ObjectBaseName { get; }

        System.Drawing.Icon SmallIcon { get; }

        void ObjectCreated(int nProjectHandle, System.Guid guidNewObj);

        object Create(object arg0, object id, object version, string moduleId, string arg4, string arg5, string arg6);

        PELTELOR.ElreVia.Core.Objects.IObject Create();

        PELTELOR.ElreVia.Core.Objects.IObject Create(string[] stBatchArguments);

        bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject objPar);

        object Create(object arg0, object id, object version, string arg3);
        object CreateArray(string arg0, int count, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
