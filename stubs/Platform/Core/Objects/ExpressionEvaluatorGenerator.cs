// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ExpressionEvaluatorGenerator
    {
        public ExpressionEvaluatorGenerator(PELTELOR.ElreVia.Core.Objects.AlarmGroupObject alarmGroupObject, object alarmEnumGenerator)
        {
        }
        public object ExpressionEvaluatorFbName { get; set; }

        public bool ContainsCode { get; set; }

        public object GenerateCode(System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables)
        {
            throw new System.NotImplementedException();
        }
    }
}
