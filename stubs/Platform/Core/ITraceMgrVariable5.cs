// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable5 : PELTELOR.ElreVia.Core.LanguageModel.ITraceMgrVariable4
    {
        byte LineWidth { get; set; }

        object LineStyle { get; set; }
    }
}
