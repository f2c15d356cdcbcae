/*
 * Column edit action taking the owner element, the current column configuration and new
 * subelements, and returning a configuration.
 */
using System.Collections;
using PELTELOR.ElreVia.VisualElem.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    interface IColumnAction
    {
        ColumnConfiguration Execute(
            GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration,
            Hashtable newSubelements);
    }
}
