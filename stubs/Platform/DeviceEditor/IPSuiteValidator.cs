// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class IPSuiteValidator
    {
        public IPSuiteValidator(Guid guid, IPNIODevice config)
        {
        }
        public List<ValidationResult> Validate(IPNIODeviceIdentificationBase identModel)
        {
            throw new NotImplementedException();
        }

        public void Validate(object slaveCom, List<ValidationResult> validationResults)
        {
            throw new NotImplementedException();
        }
    }
}
