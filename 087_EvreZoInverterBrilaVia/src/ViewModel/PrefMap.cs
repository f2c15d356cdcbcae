/*
 * Builds a view of a parent data element whose children each hold, as their value, the tag number
 * of another parameter they map to, and lays those mapped parameters out in consecutive two-byte
 * registers. PrefMappingParameter parses the tag from a child's value, looks up the mapped element
 * through the child's IHasIsPref lookup, and derives its type, byte count and register count.
 * PrefParentParameter wraps the children lazily on the first read of Children and then numbers
 * start and end registers from 0001 in child order. Changing a mapping writes the new tag into the
 * node and drops the cached list, so the next read rebuilds it.
 */
using EvreZo.Common;
using System;
using System.Collections.Generic;
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class PrefMappingParameter
    {
        private IDataElementNode6 mappingParameter;
        private IDataElementNode6 mappedParameter;

        #region Constructor
        public PrefMappingParameter(IDataElementNode mappingParameter)
        {
            this.mappingParameter = mappingParameter as IDataElementNode6;
            // Tag reads mappingParameter, so that field must be assigned on the line above first.
            // A tag of 0 or less leaves no mapped parameter.
            this.mappedParameter = (Tag > 0) ? ((IHasIsPref)mappingParameter).GetDataElement(Tag) as IDataElementNode6 : null;
        }
        #endregion

        public uint ChildIndex
        {
            get { return mappingParameter.ChildIndex; }
        }

        public string DataType
        {
            get
            {
                // Returns the mapped type; "ERROR" when a positive tag found no element; or empty
                // for an unmapped child.
                return (this.mappedParameter != null) ? this.mappedParameter.TypeTerse : (Tag > 0 ? "ERROR" : string.Empty);
            }
        }

        public int NumberOfBytesInt
        {
            get
            {
                // An Enum parameter counts as one byte whatever its MaxBytes; an unmapped child
                // counts as 0.
                return (this.mappedParameter == null) ? 0 :
                    (this.mappedParameter.TypeTerse != "Enum" ? this.mappedParameter.MaxBytes : 1);
            }
        }

        public int NumberOfRegistersInt
        {
            get
            {
                // Rounds MaxBytes up to whole registers: 4 bytes gives 2, 3 bytes gives (3 + 1) /
                // 2 = 2, and 1 byte gives 1. This count uses MaxBytes even for an Enum.
                return (this.mappedParameter != null) ? ((this.mappedParameter.MaxBytes % 2 == 0) ?
                    (this.mappedParameter.MaxBytes / 2) : ((this.mappedParameter.MaxBytes + 1) / 2)) : 0;
            }
        }

        public string NumberOfBytes
        {
            // A zero count is shown as an empty string rather than "0".
            get { return (NumberOfBytesInt != 0) ? NumberOfBytesInt.ToString() : string.Empty; }
        }

        public string NumberOfRegisters
        {
            get { return (NumberOfRegistersInt != 0) ? NumberOfRegistersInt.ToString() : string.Empty; }
        }

        public string StartRegister { get; set; }

        public string EndRegister { get; set; }

        public long Tag
        {
            get
            {
                try
                {
                    // The tag is the child's value as text, parsed to a long. A null value,
                    // non-numeric text or an overflowing number falls through to 0.
                    return long.Parse(this.mappingParameter.Value.ToString());
                }
                catch
                {
                }
                return 0;
            }
        }

        /// <summary>
        /// Example: tag 42 mapped to a parameter named Speed gives "Mapped Parameter:- 0042 :
        /// Speed".
        /// </summary>
        public string NameToolTip { get { return "Mapped Parameter:- " + this.Tag.ToString().PadLeft(4, '0') + " : " + this.VisibleName; } }

        public string VisibleName
        {
            get
            {
                return (this.mappedParameter != null) ? this.mappedParameter.VisibleName : (Tag > 0 ? Tag.ToString() + " NOT found" : string.Empty);
            }
        }

        public void SetMappedParameter(IDataElementNode6 dataElementNode)
        {
            this.mappedParameter = dataElementNode;
        }
    }

    class PrefParentParameter
    {
        private IDataElementNode6 parentParameter;

        public List<PrefMappingParameter> Children
        {
            get
            {
                // An empty list means it has not been built yet or was cleared by
                // SetChildMappedParameter. A parent with no children finds nothing to add on each
                // read.
                if (this.children.Count == 0)
                {
                    foreach (IDataElementNode child in this.parentParameter.Children)
                    {
                        this.children.Add(new PrefMappingParameter(child));
                    }
                    this.UpdateStartEndRegisters();
                }
                return this.children;
            }
        }

        public IDataElementNode6 ParentParameter { get { return this.parentParameter; } }

        #region Constructor
        public PrefParentParameter(IDataElementNode node)
        {
            this.parentParameter = node as IDataElementNode6;
        }
        #endregion

        private List<PrefMappingParameter> children = new List<PrefMappingParameter>();

        /// <summary>
        /// Example: three mapped children with 2, 1 and 3 registers get 0001–0002, 0003–0003 and
        /// 0004–0006; an unmapped child between them gets blanks and takes no registers. A positive
        /// tag whose element was not found has 0 registers, so its end is one below its start and
        /// the next child starts at the same number. Only the cached list is numbered.
        /// </summary>
        public void UpdateStartEndRegisters()
        {
            int startReg = 1;
            foreach (var child in this.children)
            {
                if (child.Tag > 0)
                {
                    child.StartRegister = startReg.ToString().PadLeft(4, '0');
                    startReg += (child.NumberOfRegistersInt - 1);
                    child.EndRegister = startReg.ToString().PadLeft(4, '0');
                    startReg++;
                }
                else
                {
                    child.StartRegister = string.Empty;
                    child.EndRegister = string.Empty;
                }
            }
        }

        public void SetChildMappedParameter(uint index, long parameterTag)
        {
            // Clearing the cache first means the next Children read rebuilds every wrapper from
            // the node, so the new tag is parsed and the register numbers are recomputed.
            this.children.Clear();
            this.parentParameter.Children[(int)index].Value = parameterTag;
        }
    }
}
