// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IAlarmTableComplexElementDelegate
    {
        string GetAllValue();

        string GetAlarmClasses();

        string GetAlarmGroups();

        void Initialize(PELTELOR.ElreVia.VisualElem.IVisualElem elem);
    }
}
