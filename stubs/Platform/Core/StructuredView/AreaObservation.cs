// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.StructuredView
{
    public class AreaObservation
    {
        protected virtual object HysteresisExpressionPosition { get; set; }

        protected virtual object UpperBoundExpressionPosition { get; set; }

        protected virtual object LowerBoundExpressionPosition { get; set; }

        protected virtual object ExpressionPosition { get; set; }

        public virtual object NewInstance { get; set; }

        public virtual object Type { get; set; }

        public virtual string Name { get; set; }

        public string _stHysteresis { get; set; }

        public string _stUpperBound { get; set; }

        public string _stLowerBound { get; set; }

        public string _stExpression { get; set; }

        public string AlarmCommon { get; set; }

        public object GetUpperBoundComparisonOperator(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public string GetUpperLimitHysteresisExpression(string stExpression, object arg1, string stHysteresis, string stUpperBound, object stUpperBound4)
        {
            throw new System.NotImplementedException();
        }

        public object GetLowerBoundComparisonOperator(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public string GetLowerLimitHysteresisExpression(string stExpression, object arg1, string stHysteresis, string stLowerBound, object stLowerBound4)
        {
            throw new System.NotImplementedException();
        }

        public string GetHysteresisExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new System.NotImplementedException();
        }

        public string GetUpperBoundExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new System.NotImplementedException();
        }

        public string GetLowerBoundExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new System.NotImplementedException();
        }

        public string GetExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new System.NotImplementedException();
        }

        public void CheckIncompleteConfiguration()
        {
            throw new System.NotImplementedException();
        }

        public string GetAlarmCondition(string stMessageGuidPragma, object tablePosition)
        {
            throw new System.NotImplementedException();
        }

        public void AddSearchableTextBlock(System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock> lstSearchableTextBlocks, object stHysteresis, object outOfAreaObservationHysteresis, object tablePosition)
        {
            throw new System.NotImplementedException();
        }
    }
}
