// The drive hardware configuration's check: whether it has errors, and when that changes.
using System;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IDriveHardwareManager
    {
        bool HasHardwareConfigErrors { get; }

        event EventHandler OnHasDrivehardwareErrorsChanged;
    }
}
