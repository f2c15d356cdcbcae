// Stand-in for the platform's EDS file library: the CANopen data types an EDS names by their
// object dictionary index (DataType=0x0007 is unsigned32).
namespace PELTELOR.ElreVia.EdsFiles
{
    public enum DataType
    {
        boolean = 0x1,
        integer8 = 0x2,
        integer16 = 0x3,
        integer32 = 0x4,
        unsigned8 = 0x5,
        unsigned16 = 0x6,
        unsigned32 = 0x7,
        float32 = 0x8,
        visible_string = 0x9,
        octet_string = 0xA,
        unicode_string = 0xB,
        time_of_day = 0xC,
        time_difference = 0xD,
        domain = 0xF,
        integer24 = 0x10,
        float64 = 0x11,
        integer64 = 0x15,
        unsigned24 = 0x16,
        unsigned64 = 0x1B
    }
}
