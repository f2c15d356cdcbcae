// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface ISysTimeDate
    {
        void Set_wmilliseconds(int arg0);

        void Set_wsecond(int arg0);

        void Set_wminute(int arg0);

        void Set_whour(int arg0);

        void Set_wday(int arg0);

        void Set_wmonth(int arg0);

        void Set_wyear(int arg0);
    }
}
