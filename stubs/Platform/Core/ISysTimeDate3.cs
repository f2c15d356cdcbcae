// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ISysTimeDate3 : ISysTimeDate2
    {
        int Get_wmilliseconds();

        int Get_wsecond();

        int Get_wminute();

        int Get_whour();

        int Get_wday();

        int Get_wmonth();

        int Get_wyear();
    }
}
