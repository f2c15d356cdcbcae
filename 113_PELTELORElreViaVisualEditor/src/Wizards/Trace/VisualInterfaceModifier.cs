/*
 * Specializes AbstractVisualInterfaceModifier for the trace wizard. DetermineVariablesToDeclare
 * keeps only the generation infos for which DetermineVariable returns a non-empty result, and
 * AppendVariablesToDeclare writes one declaration per kept info. The second method reads the list
 * built by the first, so it must run after it.
 */
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    internal sealed class VisualInterfaceModifier : AbstractVisualInterfaceModifier
    {
        private ICollection<TraceControlVariableGenerationInfo> _generationInfo;
        private ICollection<TraceControlVariableGenerationInfo> _generationInfoToDeclare;

        internal VisualInterfaceModifier(IVisualObject vo, ICollection<TraceControlVariableGenerationInfo> generationInfo)
            : base(vo)
        {
            _generationInfo = generationInfo;
        }

        protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
        {
            _generationInfoToDeclare = new List<TraceControlVariableGenerationInfo>();

            foreach (TraceControlVariableGenerationInfo info in _generationInfo)
            {
                // Infos for which DetermineVariable returns null or an empty string are dropped.
                // The declaration later uses the info's own m_stVariable, not this result.
                if (!string.IsNullOrEmpty(DetermineVariable(info.m_stVariable, variables)))
                {
                    _generationInfoToDeclare.Add(info);
                }
            }
        }

        protected override void AppendVariablesToDeclare(StringBuilder sb)
        {
            foreach (TraceControlVariableGenerationInfo info in _generationInfoToDeclare)
            {
                AppendVarDeclaration(sb, info.m_stVariable, info.m_stType);
            }
        }
    }
}
