// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RelayCommand
    {
        public RelayCommand(Action saveToDrive, Action arg1)
        {
        }
    }
}
