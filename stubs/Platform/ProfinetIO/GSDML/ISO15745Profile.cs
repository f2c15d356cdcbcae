// Stand-in for the platform (declared from what its callers use).
using System.Globalization;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface ISO15745Profile
    {
        IProfileBody ProfileBody { get; }

        CultureInfo CultureInfo { get; set; }

        string GetExternalText(string textId);

        ValueItemT GetValueItem(object valueItemTarget);

        DeviceAccessPointItemT GetDeviceAccessPointItem(string version);

        ProfileUnitDiagTypeItemT GetProfileUnitDiagItem(uint api, ushort usi);

        UnitDiagTypeItemT GetUnitDiagItem(ushort usi);

        ProfileChannelDiagItemT GetProfileChannelDiagItem(uint api, ushort channelErrorType);

        ChannelDiagItemT GetChannelDiagItem(ushort channelErrorType);

        ModuleItemT GetModuleItem(string moduleItemTarget);

        object GetSubmoduleItem(UseableSubmodulesTSubmoduleItemRef s);

        void RebuildBuffers();
    }
}
