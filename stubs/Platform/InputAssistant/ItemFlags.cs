// Stand-in for the platform's input assistant: hints an item carries, asked by GetFlag.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    [Flags]
    public enum ItemFlags
    {
        None = 0,
        GlobalVariableList = 0x1,
        ForceFullScope = 0x2,
        NoRestoreSelection = 0x4,
        UseGVLQualifier = 0x8,
        OwnerOfGVLQualifier = 0x10,
    }
}
