// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IOperand2 : PELTELOR.ElreVia.Core.LanguageModel.IOperand
    {
        bool Boolean { get; set; }
    }
}
