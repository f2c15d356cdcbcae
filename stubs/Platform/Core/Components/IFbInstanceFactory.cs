// Stand-in for the platform (declared from what its callers use): a factory of the function block
// instances that the IO configuration of an application gets for its devices' IO providers.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IFbInstanceFactory
    {
        /// <summary>Before the IO configuration of the application is generated.</summary>
        void ReInit(int nProjectHandle, Guid appGuid);

        /// <summary>After it is generated.</summary>
        void CleanUp();

        /// <summary>The diagnosis function block of the IO provider of the device (empty: none) and the library item that holds it.</summary>
        string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem);
    }
}
