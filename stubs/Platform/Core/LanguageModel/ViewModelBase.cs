// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ViewModelBase
    {
        public virtual void Dispose() { }

        public void OnPropertyChanged(string arg0)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.Objects.IEditor DriveCustomizationEditor { get; set; }
    }
}
