// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class NewEditSoftParameterCW
    {
        public NewEditSoftParameterCW()
        {
        }
        public ViewModelBase DataContext { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
