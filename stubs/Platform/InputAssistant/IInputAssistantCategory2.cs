// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory2 : IInputAssistantCategory
    {

        void SetFlag(CategoryFlags insertWithArguments, bool arg1);

        bool GetFlag(CategoryFlags argsCheckBoxAlwaysEnabled);
    }
}
