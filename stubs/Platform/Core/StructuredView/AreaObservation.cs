// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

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
            throw new NotImplementedException();
        }

        public string GetUpperLimitHysteresisExpression(string stExpression, object arg1, string stHysteresis, string stUpperBound, object stUpperBound4)
        {
            throw new NotImplementedException();
        }

        public object GetLowerBoundComparisonOperator(bool arg0)
        {
            throw new NotImplementedException();
        }

        public string GetLowerLimitHysteresisExpression(string stExpression, object arg1, string stHysteresis, string stLowerBound, object stLowerBound4)
        {
            throw new NotImplementedException();
        }

        public string GetHysteresisExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new NotImplementedException();
        }

        public string GetUpperBoundExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new NotImplementedException();
        }

        public string GetLowerBoundExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new NotImplementedException();
        }

        public string GetExpressionPragma(string stMessageGuidPragma, object tablePosition)
        {
            throw new NotImplementedException();
        }

        public void CheckIncompleteConfiguration()
        {
            throw new NotImplementedException();
        }

        public string GetAlarmCondition(string stMessageGuidPragma, object tablePosition)
        {
            throw new NotImplementedException();
        }

        public void AddSearchableTextBlock(List<SearchableTextBlock> lstSearchableTextBlocks, object stHysteresis, object outOfAreaObservationHysteresis, object tablePosition)
        {
            throw new NotImplementedException();
        }
    }
}
