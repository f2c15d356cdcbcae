/*
 * Wraps a command record from the EtherCAT configuration model and exposes it through IECatCmd,
 * translating the record's enums into the interface's own enums and pulling addressing values out
 * of two parallel arrays. ECatCmd keeps the record and reads from it on every property access, so
 * nothing is cached and each Transitions, Data or Validate read builds a new list or wrapper.
 * ECatCmdValidate does the same for the command's optional validation block, which ECatCmd passes
 * along untyped from Item1.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;

namespace PELTELOR.ElreVia.Ethercat
{
    public class ECatCmd:IECatCmd
    {
        /// <summary>
        /// The wrapped configuration record; it is set once in the constructor, and every property
        /// reads through to it.
        /// </summary>
        ECatCmdType _eCatCmd;

        public ECatCmd(ECatCmdType eCatCmd)
        {
            _eCatCmd = eCatCmd;
        }

        #region IECatCmd Members
        public IList<ECatCmdTransition> Transitions
        {
            get 
            { 
                // Maps each TransitionType to the ECatCmdTransition of the same name and keeps the
                // record's order and any duplicates; a value that matches no branch is dropped
                // without error, and an empty Transition array gives an empty list.
                LList<ECatCmdTransition> transitions = new LList<ECatCmdTransition>();
                foreach (TransitionType t in _eCatCmd.Transition)
                {
                    if (t == TransitionType.BI)
                        transitions.Add(ECatCmdTransition.BI);
                    else if (t == TransitionType.IB)
                        transitions.Add(ECatCmdTransition.IB);
                    else if (t == TransitionType.II)
                        transitions.Add(ECatCmdTransition.II);
                    else if (t == TransitionType.IP)
                        transitions.Add(ECatCmdTransition.IP);
                    else if (t == TransitionType.OI)
                        transitions.Add(ECatCmdTransition.OI);
                    else if (t == TransitionType.OP)
                        transitions.Add(ECatCmdTransition.OP);
                    else if (t == TransitionType.OS)
                        transitions.Add(ECatCmdTransition.OS);
                    else if (t == TransitionType.PI)
                        transitions.Add(ECatCmdTransition.PI);
                    else if (t == TransitionType.PO)
                        transitions.Add(ECatCmdTransition.PO);
                    else if (t == TransitionType.PP)
                        transitions.Add(ECatCmdTransition.PP);
                    else if (t == TransitionType.PS)
                        transitions.Add(ECatCmdTransition.PS);
                    else if (t == TransitionType.SI)
                        transitions.Add(ECatCmdTransition.SI);
                    else if (t == TransitionType.SO)
                        transitions.Add(ECatCmdTransition.SO);
                    else if (t == TransitionType.SP)
                        transitions.Add(ECatCmdTransition.SP);
                    else if (t == TransitionType.SS)
                        transitions.Add(ECatCmdTransition.SS);
                }
                return transitions;
            }
        }

        public bool BeforeSlaveSpecified
        {
            get { return _eCatCmd.BeforeSlaveSpecified; }
        }

        public bool BeforeSlave
        {
            get { return _eCatCmd.BeforeSlave; }
        }

        public string Comment
        {
            get { return _eCatCmd.Comment; }
        }

        public int Cmd
        {
            get { return _eCatCmd.Cmd; }
        }

        public bool RequiresSpecified
        {
            get { return _eCatCmd.RequiresSpecified; }
        }

        public ECatCmdRequires Requires
        {
            get 
            {
                // Only the cycle value maps to Cycle; any other value comes back as None.
                if (_eCatCmd.Requires == ECatCmdTypeRequires.cycle)
                    return ECatCmdRequires.Cycle; 
                return ECatCmdRequires.None;
            }
        }

        public bool LogicalAddressing
        {
            get 
            {
                // ItemsElementName and Items are parallel arrays, so the name at index i says what
                // the integer at Items[i] holds. The result is true once an Addr name has a value
                // at the same index; the index check skips a name with no value beside it. For
                // example, names {Adp, Ado} give false.
                for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
                    if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Addr && i < _eCatCmd.Items.Length)
                        return true;
                return false;
            }
        }

        public int Addr
        {
            get 
            {
                // Returns the value paired with the first Addr name, or 0 if there is none.
                // Because 0 can also be a real address, test LogicalAddressing first. For example,
                // names {Addr} with Items {0x1000} return 0x1000.
                for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
                    if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Addr && i < _eCatCmd.Items.Length)
                        return _eCatCmd.Items[i];
                return 0;
            }
        }

        public bool AdpSpecified
        {
            get 
            {
                // Uses the same scan as LogicalAddressing but looks for the Adp name.
                for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
                    if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Adp && i < _eCatCmd.Items.Length)
                        return true;
                return false;
            }
        }

        public int Adp
        {
            get 
            {
                // Returns the value for the first Adp entry, or 0 if there is none; use
                // AdpSpecified to tell a missing Adp from an Adp of 0.
                for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
                    if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Adp && i < _eCatCmd.Items.Length)
                        return _eCatCmd.Items[i];
                return 0;
            }
        }

        public int Ado
        {
            get 
            {
                // Returns the value for the first Ado entry, or 0. There is no matching Specified
                // property, so a missing Ado and an Ado of 0 read the same.
                for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
                    if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Ado && i < _eCatCmd.Items.Length)
                        return _eCatCmd.Items[i];
                return 0;
            }
        }

        public bool CntSpecified
        {
            get { return _eCatCmd.CntSpecified; }
        }

        public int Cnt
        {
            get { return _eCatCmd.Cnt; }
        }

        public bool RetriesSpecified
        {
            get { return _eCatCmd.RetriesSpecified; }
        }

        public int Retries
        {
            get { return _eCatCmd.Retries; }
        }

        public int DataLength
        {
            get 
            {
                // Item holds either a length as an int or the data as bytes, so this reads 0
                // whenever Item is not an int, including when the command carries bytes.
                if (_eCatCmd.Item is int)
                    return (int)_eCatCmd.Item;
                return 0;
            }
        }

        public IList<System.Byte> Data
        {
            get 
            {
                // Returns null, not an empty list, when Item is not a byte array, and builds a new
                // list on each read.
                if (_eCatCmd.Item is byte[])
                    return new LList<byte>((byte[])_eCatCmd.Item);
                return null;
            }
        }

        public IECatCmdValidate Validate
        {
            get 
            {
                // A null Item1 means the command has no validation block, so callers get null
                // rather than an empty wrapper.
                if (_eCatCmd.Item1 == null)
                    return null;

                return new ECatCmdValidate(_eCatCmd.Item1);
            }
        }
        #endregion
    }

    public class ECatCmdValidate : IECatCmdValidate
    {
        ECatCmdTypeValidate _eCatCmdValidate;

        public ECatCmdValidate(object eCatCmdValidate)
        {
            // The cast throws InvalidCastException for any object that is not an
            // ECatCmdTypeValidate, so pass only a command's Item1 here.
            _eCatCmdValidate = (ECatCmdTypeValidate)eCatCmdValidate;
        }

        #region IECatCmdValidate Members

        public IList<byte> Data
        {
            get 
            {
                // Null data stays null; otherwise each read builds a new list.
                if (_eCatCmdValidate.Data == null)
                    return null;

                return new LList<byte>((byte[])_eCatCmdValidate.Data);
            }
        }

        public IList<byte> DataMask
        {
            get 
            {
                if (_eCatCmdValidate.DataMask == null)
                    return null;

                // DataMask is handled the same way as Data: null stays null.
                return new LList<byte>(_eCatCmdValidate.DataMask);
            }
        }

        public int Timeout
        {
            get { return _eCatCmdValidate.Timeout; }
        }

        #endregion
    }
}
