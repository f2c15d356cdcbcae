// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface ISO15745Profile
    {
        PELTELOR.ElreVia.ProfinetIO.GSDML.IProfileBody ProfileBody { get; }

        System.Globalization.CultureInfo CultureInfo { get; set; }

        string GetExternalText(string textId);

        PELTELOR.ElreVia.ProfinetIO.GSDML.ValueItemT GetValueItem(object valueItemTarget);

        PELTELOR.ElreVia.ProfinetIO.GSDML.DeviceAccessPointItemT GetDeviceAccessPointItem(string version);

        PELTELOR.ElreVia.Core.Online.ProfileUnitDiagTypeItemT GetProfileUnitDiagItem(uint api, ushort usi);

        PELTELOR.ElreVia.Core.Online.UnitDiagTypeItemT GetUnitDiagItem(ushort usi);

        PELTELOR.ElreVia.Core.Online.ProfileChannelDiagItemT GetProfileChannelDiagItem(uint api, ushort channelErrorType);

        PELTELOR.ElreVia.Core.Online.ChannelDiagItemT GetChannelDiagItem(ushort channelErrorType);

        PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleItemT GetModuleItem(string moduleItemTarget);

        object GetSubmoduleItem(PELTELOR.ElreVia.ProfinetIO.GSDML.UseableSubmodulesTSubmoduleItemRef s);

        void RebuildBuffers();
    }
}
