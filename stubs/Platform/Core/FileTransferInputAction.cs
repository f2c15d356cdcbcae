// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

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

        public IInputActionConsistencyCheckResult CheckConsistencyWithOtherActions(IEnumerable<IInputAction> configuredInputActions, int arg1, long arg2)
        {
            throw new NotImplementedException();
        }
    }
}
