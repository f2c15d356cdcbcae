// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ExpressionEvaluatorGenerator
    {
        public ExpressionEvaluatorGenerator(AlarmGroupObject alarmGroupObject, object alarmEnumGenerator)
        {
        }
        public object ExpressionEvaluatorFbName { get; set; }

        public bool ContainsCode { get; set; }

        public object GenerateCode(List<List<string>> codeTables)
        {
            throw new NotImplementedException();
        }
    }
}
