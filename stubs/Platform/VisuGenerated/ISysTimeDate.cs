// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface ISysTimeDate
    {
        void Set_wmilliseconds(int millisecond);

        void Set_wsecond(int second);

        void Set_wminute(int minute);

        void Set_whour(int hour);

        void Set_wday(int day);

        void Set_wmonth(int month);

        void Set_wyear(int year);
    }
}
