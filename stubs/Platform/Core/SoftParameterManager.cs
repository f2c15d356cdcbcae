// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class SoftParameterManager
    {
        public SoftParameterManager(int projectHandle, Guid applicationGuid, IDeviceObject hostDevice)
        {
        }
        public void SetParameterDefault(IVariable variable, Guid gvlObjectGuid, string defaultValue)
        {
            throw new NotImplementedException();
        }

        public void SetParameterDefault(object selectedParameter)
        {
            throw new NotImplementedException();
        }

        public void CheckValuePointerTypeForSoftParameter(object softParameter, bool setDefault)
        {
            throw new NotImplementedException();
        }

        public void BrowseToVariable(object softParameter)
        {
            throw new NotImplementedException();
        }

        public string BrowseToVariableOfType(List<TypeClass> filterTypes)
        {
            throw new NotImplementedException();
        }

        public bool BrowseToFunction(out string functionName)
        {
            throw new NotImplementedException();
        }

        public void CheckGvlMappings(ObservableCollection<object> softParameters)
        {
            throw new NotImplementedException();
        }
    }
}
