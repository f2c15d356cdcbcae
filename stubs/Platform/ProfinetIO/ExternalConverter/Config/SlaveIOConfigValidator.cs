// Stand-in for the PROFINET external converter's I/O configuration validator (a platform plug-in
// that this repo does not hold): its rules for a slave's I/O configuration are not known here, so it
// reports no finding.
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
        }
    }
}
