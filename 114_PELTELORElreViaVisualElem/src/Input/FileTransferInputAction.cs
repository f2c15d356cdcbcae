/*
 * Holds the settings of a file-transfer input action: the transfer direction and type, the
 * controller object name, and the names of three status variables. Save copies the editor
 * control's values into this object and Load copies them back. Both cast the control to
 * FileTransferInputActionControl, so any other control throws InvalidCastException.
 * CheckConsistencyWithOtherActions is run against the whole list of actions configured for one
 * input event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Input action that transfers a file (or a stream) between the controller object named by
    /// PlcObjectName and the visualization client; three variables report that the transfer is
    /// active, that it succeeded and its error code.
    /// </summary>
    [TypeGuid("{3E0B7E58-2C1D-4B5B-9F7E-6C2D1A4E8B11}")]
    [StorageVersion("3.5.16.0")]
    internal class FileTransferInputAction : GenericObject2, IInputAction
    {
        /// <summary>
        /// Defaults give a controller-to-client file transfer until the editor saves other values.
        /// </summary>
        [DefaultSerialization("TransferDirection"), StorageVersion("3.5.16.0")]
        private TransferDirection _direction = TransferDirection.PlcToVisu;

        [DefaultSerialization("TransferType"), StorageVersion("3.5.16.0")]
        private TransferType _type = TransferType.File;

        /// <summary>
        /// Empty rather than null by default; the string setters below keep it that way for
        /// assignments made through the properties.
        /// </summary>
        [DefaultSerialization("PlcObjectName"), StorageVersion("3.5.16.0")]
        private string _stPlcObjectName = string.Empty;

        [DefaultSerialization("TransferActiveVar"), StorageVersion("3.5.16.0")]
        private string _stTransferActiveVar = string.Empty;

        [DefaultSerialization("TransferSuccessfulVar"), StorageVersion("3.5.16.0")]
        private string _stTransferSuccessfulVar = string.Empty;

        [DefaultSerialization("ErrorCodeVar"), StorageVersion("3.5.16.0")]
        private string _stErrorCodeVar = string.Empty;

        public TransferDirection TransferDirection
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public TransferType TransferType
        {
            get { return _type; }
            set { _type = value; }
        }

        public string PlcObjectName
        {
            get { return _stPlcObjectName; }
            // A null assignment is stored as an empty string, so callers reading through the
            // property after such an assignment need no null check.
            set { _stPlcObjectName = value ?? string.Empty; }
        }

        public string TransferActiveVar
        {
            get { return _stTransferActiveVar; }
            set { _stTransferActiveVar = value ?? string.Empty; }
        }

        public string TransferSuccessfulVar
        {
            get { return _stTransferSuccessfulVar; }
            set { _stTransferSuccessfulVar = value ?? string.Empty; }
        }

        public string ErrorCodeVar
        {
            get { return _stErrorCodeVar; }
            set { _stErrorCodeVar = value ?? string.Empty; }
        }

        public void Save(Control control)
        {
            // Writes through the properties rather than the fields, so a null coming from the
            // control is stored as an empty string.
            FileTransferInputActionControl ctrl = (FileTransferInputActionControl)control;
            TransferDirection = ctrl.TransferDirection;
            TransferType = ctrl.TransferType;
            PlcObjectName = ctrl.PlcObjectName;
            TransferActiveVar = ctrl.TransferActiveVar;
            TransferSuccessfulVar = ctrl.TransferSuccessfulVar;
            ErrorCodeVar = ctrl.ErrorCodeVar;
        }

        public void Load(Control control, IVisualElem elemToConf)
        {
            FileTransferInputActionControl ctrl = (FileTransferInputActionControl)control;
            // elemToConf is not used; the control is filled only from this action's own fields.
            ctrl.TransferDirection = TransferDirection;
            ctrl.TransferType = TransferType;
            ctrl.PlcObjectName = PlcObjectName;
            ctrl.TransferActiveVar = TransferActiveVar;
            ctrl.TransferSuccessfulVar = TransferSuccessfulVar;
            ctrl.ErrorCodeVar = ErrorCodeVar;
        }

        /// <summary>
        /// One file transfer per input event: another file transfer among the configured actions
        /// gives an error result; otherwise there is no finding (null).
        /// </summary>
        public IInputActionConsistencyCheckResult CheckConsistencyWithOtherActions(IEnumerable<IInputAction> configuredInputActions, int iActionNr, long lPosition)
        {
            // ReferenceEquals keeps the action from flagging itself when it is in the list.
            // Example: for a list holding this action and one other FileTransferInputAction, each
            // of the two finds the other, so both report an error. A null list, or a list whose
            // only file transfer is this one, gives null.
            if (configuredInputActions != null)
                foreach (IInputAction action in configuredInputActions)
                    if (action is FileTransferInputAction && !object.ReferenceEquals(action, this))
                        return new InputActionConsistencyCheckResult("Only one file transfer can be configured for an input event.", Severity.Error, lPosition, iActionNr, true);
            return null;
        }
    }
}
