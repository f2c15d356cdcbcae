// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine10 : IEngine9
    {

        ICommandLineManager CommandLineManager { get; }

        string SettingsFolder { get; }

        bool LengthyOperationIsActive { get; }

        void EnterOptionProtectionMode();
    }
}
