// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FileTransferInputAction
    {
        public FileTransferInputAction()
        {
        }
        public string ErrorCodeVar { get; set; }

        public string TransferSuccessfulVar { get; set; }

        public string TransferActiveVar { get; set; }

        public string PlcObjectName { get; set; }

        public object TransferType { get; set; }

        public object TransferDirection { get; set; }

        public PELTELOR.ElreVia.Core.Components.IInputActionConsistencyCheckResult CheckConsistencyWithOtherActions(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IInputAction> configuredInputActions, int arg1, long arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
