// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory2 : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        string Name { get; set; }

        void SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags insertWithArguments, bool arg1);

        bool GetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags argsCheckBoxAlwaysEnabled);

        PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(bool arg0, int nProj, System.Guid gdApp);
    }
}
