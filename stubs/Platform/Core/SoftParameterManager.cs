// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SoftParameterManager
    {
        public SoftParameterManager(int projectHandle, System.Guid applicationGuid, PELTELOR.ElreVia.DeviceObject.IDeviceObject hostDevice)
        {
        }
        public void SetParameterDefault(PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, System.Guid gvlObjectGuid, string defaultValue)
        {
            throw new System.NotImplementedException();
        }

        public void SetParameterDefault(object selectedParameter)
        {
            throw new System.NotImplementedException();
        }

        public void CheckValuePointerTypeForSoftParameter(object softParameter, bool setDefault)
        {
            throw new System.NotImplementedException();
        }

        public void BrowseToVariable(object softParameter)
        {
            throw new System.NotImplementedException();
        }

        public string BrowseToVariableOfType(System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.TypeClass> filterTypes)
        {
            throw new System.NotImplementedException();
        }

        public bool BrowseToFunction(out string functionName)
        {
            throw new System.NotImplementedException();
        }

        public void CheckGvlMappings(System.Collections.ObjectModel.ObservableCollection<object> softParameters)
        {
            throw new System.NotImplementedException();
        }
    }
}
