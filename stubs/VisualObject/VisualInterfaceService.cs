// Stand-in for the platform's visual interface service (type guid {45B724B3-...}): the variables
// that a visualization's interface declares, read with the language model's parser from the VAR
// sections of the interface text, and the visual elements' instances; a section without its
// END_VAR is the one error it reports.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{45B724B3-D433-4D3D-BD0D-71042292ED0B}")]
    public class VisualInterfaceService : IVisualInterfaceService3
    {
        IVisualObject _visualObject;

        public void Initialize(IVisualObject visualObject)
        {
            _visualObject = visualObject;
        }

        string Text
        {
            get { return _visualObject == null || _visualObject.Interface == null ? string.Empty : _visualObject.Interface.Text ?? string.Empty; }
        }

        /// <summary>The interface's variables of the sections asked for (all for none), and for VisuElement the elements' instances.</summary>
        public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request)
        {
            var result = new List<IVisualInterfaceVariable>();
            IParser3 parser = (IParser3)SystemInstances.LanguageModelMgr.CreateParser(SystemInstances.LanguageModelMgr.CreateScanner(Text, false, false, false, false));
            foreach (IVariableDeclarationListStatement section in ((ISequenceStatement)parser.ParseVariableDeclarationList()).Statements)
            {
                Operator kind = section.Flags == VarFlag.Input ? Operator.VAR_INPUT : section.Flags == VarFlag.Output ? Operator.VAR_OUTPUT
                    : section.Flags == VarFlag.InOut ? Operator.VAR_IN_OUT : Operator.VAR;
                bool bAsked = (request & ~(GetVariablesRequest.InterfaceVariablesOnly | GetVariablesRequest.ReadInterfaceVariables | GetVariablesRequest.IecVarsOnly | GetVariablesRequest.VisuElement)) == 0
                    || kind == Operator.VAR_INPUT && (request & GetVariablesRequest.Input) != 0
                    || (kind == Operator.VAR_IN_OUT || kind == Operator.VAR_OUTPUT) && (request & GetVariablesRequest.InputOutputAndParameters) != 0
                    || kind == Operator.VAR && (request & GetVariablesRequest.Local) != 0;
                if (bAsked)
                    foreach (IVariableDeclarationStatement declaration in section.Declarations)
                        foreach (IExpression name in declaration.VariableNames)
                            result.Add(new Variable(name.ToString(), declaration.DeclaredType.ToString(), kind));
            }
            if ((request & GetVariablesRequest.VisuElement) != 0 && (request & GetVariablesRequest.InterfaceVariablesOnly) == 0 && _visualObject != null)
                foreach (IVisualElem elem in _visualObject.VisualElemList)
                    result.Add(new Variable(elem.InstanceName, elem.TypeName, Operator.VAR));
            return result.ToArray();
        }

        public IVisualInterfaceVariable[] GetVariables(int request)
        {
            return GetVariables((GetVariablesRequest)request);
        }

        /// <summary>The interface's declaration, as the visualization's function block declares it.</summary>
        public object GetDeclarationForLanguageModel()
        {
            return Text;
        }

        public IVisualInterfaceErrorMessage[] GetErrorMessages()
        {
            string stText = Regex.Replace(Text, @"\(\*.*?\*\)|//[^\n]*", " ", RegexOptions.Singleline);
            var errors = new List<IVisualInterfaceErrorMessage>();
            int nOpen = -1;
            foreach (Match m in Regex.Matches(stText, @"\b(VAR\w*|END_VAR)\b", RegexOptions.IgnoreCase))
            {
                bool bEnd = m.Value.Equals("END_VAR", StringComparison.OrdinalIgnoreCase);
                if (!bEnd && nOpen >= 0 || bEnd && nOpen < 0)
                    errors.Add(new ErrorMessage(m.Index, bEnd ? "Unexpected END_VAR" : "END_VAR expected"));
                nOpen = bEnd ? -1 : m.Index;
            }
            if (nOpen >= 0)
                errors.Add(new ErrorMessage(nOpen, "END_VAR expected"));
            return errors.ToArray();
        }

        class Variable : IVisualInterfaceVariable2
        {
            public Variable(string stName, string stType, Operator kind)
            {
                Name = OrgName = stName;
                Type = stType;
                VariableType = kind;
            }

            public string Type { get; private set; }

            public string Name { get; private set; }

            public string OrgName { get; private set; }

            public Operator VariableType { get; private set; }

            public long SourcePosition
            {
                get { return -1; }
            }
        }

        class ErrorMessage : IVisualInterfaceErrorMessage
        {
            public ErrorMessage(long nPosition, string stMessage)
            {
                SourcePosition = nPosition;
                Message = stMessage;
            }

            public long SourcePosition { get; private set; }

            public string Message { get; private set; }

            public Severity Severity
            {
                get { return Severity.Error; }
            }
        }
    }
}
