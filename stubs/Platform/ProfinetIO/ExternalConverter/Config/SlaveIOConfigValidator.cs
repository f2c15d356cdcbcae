// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public class SlaveIOConfigValidator
    {
        public SlaveIOConfigValidator()
        {
        }
        public void Validate(object slaveConfig, List<ValidationResult> validationResults)
        {
            throw new NotImplementedException();
        }
    }
}
