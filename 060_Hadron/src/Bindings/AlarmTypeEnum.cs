/*
 * Lists the two alarm comparison kinds, each tagged with a localized description from the Strings
 * resource class.
 */
using CodeBase.Grid;

namespace Hadron.Bindings
{
    public enum AlarmTypeEnum
    {
        [DescriptionLocalizedAttribute(typeof(Strings), nameof(Strings.AlarmTypeEnum_GreaterThan))]
        GreaterThan = 0,
        [DescriptionLocalizedAttribute(typeof(Strings), nameof(Strings.AlarmTypeEnum_LessThan))]
        LessThan = 1
    }
}
