// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDateRangeSelectorCreator
    {
        string AttachedElementInstanceName { get; set; }

        object Resolution { get; set; }

        System.Drawing.Rectangle Position { get; set; }

        void SetFont(System.Drawing.Font arg0, System.Drawing.Color black);
    }
}
