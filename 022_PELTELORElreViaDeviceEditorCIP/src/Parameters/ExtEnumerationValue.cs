using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    /// <summary>
    /// This class represents a IEnumerationValue with additional member 'Value', typed according to the underlying parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ExtEnumerationValue<T> : IEnumerationValue
    {
       
        string _identifier;
        string _visibleName;
        string _description;
        T _value;
        /// <summary>
        /// Constructor using an existing IEnumerationValue and a typed value object.
        /// </summary>
        /// <param name="iEnum">iEnum containing values 'Identifier','VisibleName' and 'Description'.</param>
        /// <param name="value">A value of generic typoe T according to the data type of the property.</param>
        public ExtEnumerationValue(IEnumerationValue iEnum, T value)
        {
            // Copies the fields, so later changes to iEnum are not reflected.
            _identifier = iEnum.Identifier;
            _visibleName = iEnum.VisibleName;
            _description = iEnum.Description;
            _value = value;
        }

        public T Value
        {
            get { return _value; }
        }
        
        public string Identifier
        {
            get
            {
                return _identifier;
            }
        }

        public string VisibleName
        {
            get
            {
                return _visibleName;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }
    }
}
