// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory2 : IInputAssistantCategory
    {
        string Name { get; set; }

        void SetFlag(CategoryFlags insertWithArguments, bool arg1);

        bool GetFlag(CategoryFlags argsCheckBoxAlwaysEnabled);

        IInputAssistantItem[] GetItems(bool arg0, int nProj, Guid gdApp);
    }
}
