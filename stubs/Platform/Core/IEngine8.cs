// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine8 : IEngine7
    {

        IOEMCustomization OEMCustomization { get; }

        ITemporaryFileService TemporaryFileService { get; }
    }
}
