using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosPropritaryParameter : SercosParameter
    {
        public SercosPropritaryParameter()
        {
        }
        public bool IsSection { get { return false; } }

        public bool IsVisible { get; set; }

        public string stParameterName { get; set; }

        public bool IsBigEndian { get; set; }

        public object DataType { get; set; }

        public object uiOffset { get; set; }

        public string stDatatype { get; set; }

        public object uiBitSize { get; set; }

        public object bitDescription { get; set; }

        public bool bReadOnly { get; set; }

        public bool bVisible { get; set; }

        public IEnumerable<object> possibleValueList { get; set; }

        public void Clone(SercosPropritaryParameter arg0)
        {
            throw new NotImplementedException();
        }
    }
}
