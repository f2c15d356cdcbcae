// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrInfo
    {
        TypeClass tcTypeClass { get; set; }

        uint uiSize { get; set; }

        uint uiAddress { get; set; }

        uint uiOffset { get; set; }

        ushort usArea { get; set; }

        AddressFlags afAddressFlags { get; set; }

        int nBitOffset { get; set; }

        uint uiInstance { get; set; }

        uint uiModuleType { get; set; }

        uint uiParameterId { get; set; }
    }
}
