// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class IPSuiteValidator
    {
        public IPSuiteValidator(System.Guid guid, PELTELOR.ElreVia.ProfinetIO.Data.IPNIODevice config)
        {
        }
        public System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditor.ValidationResult> Validate(PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase identModel)
        {
            throw new System.NotImplementedException();
        }

        public void Validate(object slaveCom, System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditor.ValidationResult> validationResults)
        {
            throw new System.NotImplementedException();
        }
    }
}
