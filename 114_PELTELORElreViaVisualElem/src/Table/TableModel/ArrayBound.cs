/*
 * Holds one array bound as an identifier string and an int value, both readable and writable
 * through IArrayBoundDescription. DataVariableInformation keeps an array of these, taken from the
 * table model, and hands it out as its ArrayBounds.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
    [TypeGuid("{EF0FABCA-C7D4-4F23-8350-10FA7B208AC1}")]
    public sealed class ArrayBound : GenericObject2, IArrayBoundDescription
    {
        [DefaultDuplication(DuplicationMethod.Copy), 
         DefaultSerialization("Identifier"), StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        private string _stBoundIdentifier;
        [DefaultDuplication(DuplicationMethod.Reference), 
         DefaultSerialization("Value"), StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        private int _iBoundValue;
        
        public ArrayBound() : base()
        {
        }

        #region IArrayBoundDescription Members

        /// <summary>
        /// Plain get and set with no validation; a default instance has a null identifier and value
        /// 0.
        /// </summary>
        public string BoundIdentifier
        {
            get{return _stBoundIdentifier;}
            set{_stBoundIdentifier = value;}
        }

        public int BoundValue
        {
            get{return _iBoundValue;}
            set{_iBoundValue = value;}
        }

        #endregion
    }
}
