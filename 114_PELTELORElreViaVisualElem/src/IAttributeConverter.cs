/*
 * Contracts for converting attribute names and values, and for deriving a Hashtable of implicit
 * attributes from one attribute and value.
 */
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IAttributeConverter
    {
        string GetConvertedAttribute(string stAttr);
        string GetConvertedValue(string stAttr, string stValue);
    }

    public interface IImplicitAttributesAdder
    {
        Hashtable GetImplicitAttributes(string stAttr, string stValue);
    }
}
