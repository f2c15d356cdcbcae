// Stand-in for the platform's IEC 61131-3 languages, as the scanner's keyword tables are asked by.
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum IECLanguage
    {
        IL,
        ST,
        LD,
        FBD,
        SFC,
    }
}
