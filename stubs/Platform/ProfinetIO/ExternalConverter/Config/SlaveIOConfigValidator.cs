// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class SlaveIOConfigValidator
    {
        public SlaveIOConfigValidator()
        {
        }
        public void Validate(object slaveConfig, System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditor.ValidationResult> validationResults)
        {
            throw new System.NotImplementedException();
        }
    }
}
