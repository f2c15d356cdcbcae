// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IFdtComServiceCallback
    {
        void TransactionResponse(string invokeId, string frame);

        void TransactionAbort(string arg0);

        void DisconnectResponse(string stInvokeId, string stResponse);

        void ConnectResponse(string stInvokeId, string stResponse);
    }
}
