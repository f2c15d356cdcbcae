using System.Text.RegularExpressions;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents the RegularExpression element in OEM.
    /// </summary>
    public class RegularExpressionTask : BaseTask
    {
        /// <summary>
        /// Kept so MaximumInstances can read the raw attribute text after construction.
        /// </summary>
        private OemRegularExpression _regex;
        private System.Text.RegularExpressions.Regex _expression;

        internal RegularExpressionTask(OemRegularExpression regex)
            : base(regex)
        {
            _regex = regex;
            // Compiled once per instance; a malformed Expression in the OEM file throws here, so
            // building the task fails rather than the later name check.
            _expression = new System.Text.RegularExpressions.Regex(_regex.Expression);
        }

        /// <summary>
        /// Gets the expression to applie on the element name to verify a valid name.
        /// </summary>
        /// <value>The expression.</value>
        public Regex Expression
        {
            get { return _expression; }
        }

        /// <summary>
        /// Gets the maximum instances of task with the same name.
        /// </summary>
        /// <value>The maximum instances.</value>
        public int MaximumInstances
        {
            get
            {
                int val = 0;
                // A missing or non-numeric attribute falls back to 0, the same as an explicit
                // zero, so callers cannot tell the two apart.
                if (int.TryParse(_regex.MaximumInstances, out val))
                {
                    return val;
                }

                return 0;
            }
        }
    }
}
