// Stand-in for the platform's flags of an input assistant item. The items answer the flags under
// their older names (gvl, IsGVL, qualifiedonly); the dialog asks them under the newer ones.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public enum ItemFlags
    {
        GlobalVariableList,
        ForceFullScope,
        HasQualifiedName,
        NoRestoreSelection,

        gvl = GlobalVariableList,
        IsGVL = GlobalVariableList,
        qualifiedonly = ForceFullScope,
        None = 0,
        UseGVLQualifier = 0x8,
        OwnerOfGVLQualifier = 0x10
    }
}
