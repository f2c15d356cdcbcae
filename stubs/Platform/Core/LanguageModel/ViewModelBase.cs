// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ViewModelBase
    {
        public virtual void Dispose() { }

        public void OnPropertyChanged(string arg0)
        {
            throw new NotImplementedException();
        }
        public IEditor DriveCustomizationEditor { get; set; }
    }
}
