using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The observation of an expression against a range given by a lower and an upper bound, with an
    /// optional hysteresis. The range condition is "lower bound &lt;= expression &lt;= upper bound";
    /// the forbidden-area and out-of-area observations read it inside or outside.
    /// </summary>
    internal abstract class AreaObservation : GenericObject2, IObservationType, IHasExpression
    {
        [DefaultSerialization("Expression")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected string _stExpression = string.Empty;

        [DefaultSerialization("LowerBound")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected string _stLowerBound = string.Empty;

        [DefaultSerialization("UpperBound")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected string _stUpperBound = string.Empty;

        [DefaultSerialization("Hysteresis")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected string _stHysteresis = string.Empty;

        public abstract string Name { get; }

        public abstract ObservationType Type { get; }

        public abstract IObservationType NewInstance { get; }

        public string Expression
        {
            get { return _stExpression; }
            set { _stExpression = value ?? string.Empty; }
        }

        public string LowerBound
        {
            get { return _stLowerBound; }
            set { _stLowerBound = value ?? string.Empty; }
        }

        public string UpperBound
        {
            get { return _stUpperBound; }
            set { _stUpperBound = value ?? string.Empty; }
        }

        public string Hysteresis
        {
            get { return _stHysteresis; }
            set { _stHysteresis = value ?? string.Empty; }
        }

        protected abstract EditorPosition ExpressionPosition { get; }

        protected abstract EditorPosition LowerBoundExpressionPosition { get; }

        protected abstract EditorPosition UpperBoundExpressionPosition { get; }

        protected abstract EditorPosition HysteresisExpressionPosition { get; }

        public abstract SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition);

        public abstract string GetContentString(EditorPosition position);

        public abstract IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup);

        public abstract string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition);

        public abstract string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition);

        public ICollection<string> DetermineExpressions()
        {
            List<string> expressions = new List<string>();
            foreach (string st in new string[] { _stExpression, _stLowerBound, _stUpperBound, _stHysteresis })
            {
                if (!string.IsNullOrEmpty(st))
                    expressions.Add(st);
            }
            return expressions;
        }

        /// <summary>
        /// The expression and both bounds must be given; the hysteresis may be left empty.
        /// </summary>
        protected void CheckIncompleteConfiguration()
        {
            if (string.IsNullOrEmpty(_stExpression))
                throw new IncompleteConfigurationException(ExpressionPosition);
            if (string.IsNullOrEmpty(_stLowerBound))
                throw new IncompleteConfigurationException(LowerBoundExpressionPosition);
            if (string.IsNullOrEmpty(_stUpperBound))
                throw new IncompleteConfigurationException(UpperBoundExpressionPosition);
        }

        /// <summary>
        /// The range condition: (expression &gt;= lower bound) AND (expression &lt;= upper bound).
        /// </summary>
        protected string GetAlarmCondition(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            CheckIncompleteConfiguration();
            string stExpression = GetExpressionPragma(stMessageGuidPragma, tablePosition);
            return string.Format("({0} {1} {2}) AND ({0} {3} {4})",
                stExpression,
                GetLowerBoundComparisonOperator(true), GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition),
                GetUpperBoundComparisonOperator(false), GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition));
        }

        /// <summary>
        /// The comparison of the expression with the lower bound: "&gt;=" for a value on or above it,
        /// "&lt;" for one below.
        /// </summary>
        protected static string GetLowerBoundComparisonOperator(bool bAbove)
        {
            return bAbove ? ">=" : "<";
        }

        /// <summary>
        /// The comparison of the expression with the upper bound: "&gt;" for a value above it, "&lt;="
        /// for one on or below.
        /// </summary>
        protected static string GetUpperBoundComparisonOperator(bool bAbove)
        {
            return bAbove ? ">" : "<=";
        }

        /// <summary>
        /// The comparison with a limit lowered by the hysteresis: expression op (limit - hysteresis).
        /// </summary>
        protected static string GetUpperLimitHysteresisExpression(string stExpression, string stOperator, string stHysteresis, string stLimit, string stLimitText)
        {
            return string.Format("{0} {1} ({2}) - ({3})", stExpression, stOperator, stLimit, stHysteresis);
        }

        /// <summary>
        /// The comparison with a limit raised by the hysteresis: expression op (limit + hysteresis).
        /// </summary>
        protected static string GetLowerLimitHysteresisExpression(string stExpression, string stOperator, string stHysteresis, string stLimit, string stLimitText)
        {
            return string.Format("{0} {1} ({2}) + ({3})", stExpression, stOperator, stLimit, stHysteresis);
        }

        protected string GetExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetPositionedText(stMessageGuidPragma, tablePosition | ExpressionPosition, _stExpression);
        }

        protected string GetLowerBoundExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetPositionedText(stMessageGuidPragma, tablePosition | LowerBoundExpressionPosition, _stLowerBound);
        }

        protected string GetUpperBoundExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetPositionedText(stMessageGuidPragma, tablePosition | UpperBoundExpressionPosition, _stUpperBound);
        }

        protected string GetHysteresisExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetPositionedText(stMessageGuidPragma, tablePosition | HysteresisExpressionPosition, _stHysteresis);
        }

        /// <summary>
        /// The text in brackets after the message guid and position pragmas, so the compiler reports
        /// an error in it at the field of the editor.
        /// </summary>
        private static string GetPositionedText(string stMessageGuidPragma, EditorPosition position, string stText)
        {
            return string.Format("{0}{1}({2})", stMessageGuidPragma, Utils.GetErrorPositionPragma(EditorPosition.ErrorPositionTypeCompiler | position), stText);
        }

        protected static void AddSearchableTextBlock(List<SearchableTextBlock> lstSearchableTextBlocks, string stText, EditorPosition position, EditorPosition tablePosition)
        {
            SearchableTextBlock block = new SearchableTextBlock();
            block.Text = stText;
            block.PositionIds = new long[] { (long)(tablePosition | position) };
            block.PositionOffsets = new int[] { 0 };
            lstSearchableTextBlocks.Add(block);
        }
    }
}
