// Stand-in for the drive maker's Hadron.Devices library: the Hadron device definitions' builder, of
// which the parts use the family id of its devices and its assembly (registered with DeviceBuilder).
namespace Hadron.Devices
{
    public class DeviceBuilderHadron
    {
        public const string HadronFamilyId = "Hadron";
    }
}
