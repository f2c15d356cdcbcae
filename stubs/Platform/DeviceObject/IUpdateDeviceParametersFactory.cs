// Stand-in for the platform (declared from what its callers and implementers use): a factory that
// takes part when the parameters of a device are updated to a new description.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IUpdateDeviceParametersFactory
    {
        bool GetMatch(IDeviceObject deviceObject, IConnector connector);

        bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam);

        bool AddParameter(IParameterSet paramset, IParameter newparam);

        void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector);

        void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector);
    }
}
