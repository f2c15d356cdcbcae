/*
 * Shows a trace variable's graph type as a line type, converting EGraphType through Utils for both
 * the text and the icon. Equality and writing back stay in EditableDiffNode, whose AssignValue
 * stores the value into the variable's GraphType.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region Using Directives

    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;

    #endregion

    internal sealed class LineTypeEditableDiffNode : EditableDiffNode
    {
        internal LineTypeEditableDiffNode(IDiffGenericContentProviderBase provider, EGraphType eGraphType, IAssignmentDescription assignmentDescription)
            : base(provider, eGraphType, ConfigurationEntry.LineType, assignmentDescription)
        {
        }

        public override string GetString()
        {
            if (_value is EGraphType)
            {
                return Utils.ConvertToLineType((EGraphType)_value).ToString();
            }
            return base.GetString();
        }

        /// <summary>
        /// The icon is built on first access and cached in _icon; the cast relies on the EGraphType
        /// stored by the constructor.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                if (_icon == null)
                {
                    ELineType lineType = Utils.ConvertToLineType((EGraphType)_value);
                    _icon = Utils.GetIcon(lineType);
                }
                return _icon;
            }
        }
    }
}
