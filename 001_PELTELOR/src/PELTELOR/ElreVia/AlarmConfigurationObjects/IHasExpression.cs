/*
 * Lets an object report its contained expressions as strings.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal interface IHasExpression
    {
        ICollection<string> DetermineExpressions();
    }
}
