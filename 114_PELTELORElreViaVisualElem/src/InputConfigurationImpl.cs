/*
 * Holds an element's configured complex inputs and input events, turning null arrays into empty
 * ones and, when the compiler version check passes, sorting them by name. Whether standard input
 * handling applies is either fixed at construction or, for instances from
 * GetButNotYetDecidedAboutStdHandling, computed once from the type node tree on first read. Input
 * action changes are passed on to the owning element.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputConfigurationImpl : IInputConfiguration2
    {
        public InputConfigurationImpl(IComplexInput[] comp, IInputEvent[] events, GenericVisualElem elem)
        {
            _elem = elem;
            if (comp != null)
            {
                // The arrays are sorted in place and the references stored, so the caller's arrays
                // are reordered too; the order uses culture-sensitive string comparison.
                if (CompilerVersions.GE_V35_1)
                    Array.Sort(comp, delegate(IComplexInput lhs, IComplexInput rhs) { return lhs.ImplementationName.CompareTo(rhs.ImplementationName); });
                _complInputs = comp;
            }
            else
                _complInputs = new IComplexInput[0];
            if (events != null)
            {
                if (CompilerVersions.GE_V35_1)
                    Array.Sort(events, delegate(IInputEvent lhs, IInputEvent rhs) { return lhs.MethodName.CompareTo(rhs.MethodName); });
                _eventInputs = events;
            }
            else
                _eventInputs = new IInputEvent[0];
        }

        public InputConfigurationImpl(bool bStdHandling, GenericVisualElem elem)
            : this(null, null, elem)
        {
            _stdHandling = bStdHandling;
        }

        /// <summary>
        /// Built without an element and with the decision pending; the type node tree is kept only
        /// for that later decision.
        /// </summary>
        public static InputConfigurationImpl GetButNotYetDecidedAboutStdHandling(ITypeNodeTree tnt)
        {
            InputConfigurationImpl ici = new InputConfigurationImpl(false, null);
            ici._bToDecideAboutStdHandling = true;
            ici._tnt = tnt;
            return ici;
        }

        public IComplexInput[] ComplexInputs
        {
            get { return _complInputs; }
        }

        public IInputEvent[] InputEvents
        {
            get { return _eventInputs; }
        }

        public bool StandardInputhandling
        {
            get
            {
                // The pending flag is cleared before the search, so the tree is searched once and
                // the result is cached. Handling becomes true when any basic type node found under
                // the TriggerStandardInput visualization attribute has a non-empty value;
                // otherwise it stays false.
                if (_bToDecideAboutStdHandling)
                {
                    _bToDecideAboutStdHandling = false;
                    ITypeNode[] tntArrayInnerTypes = Utilities.FindTypeNodesByCommonAttribute(_tnt, CommonAttributes.VisuProperties, Common.CurrentLanguageModelVersionOr0, "TriggerStandardInput");
                    foreach (ITypeNode node in tntArrayInnerTypes)
                    {
                        if (node is IBasicTypeNode)
                        {
                            IBasicTypeNode basicNode = (IBasicTypeNode)node;
                            if (basicNode.Value != null && basicNode.Value.ToString().Length > 0)
                            {
                                _stdHandling = true;
                                break;
                            }
                        }
                    }
                }
                return _stdHandling;
            }
        }

        public void SetInputActions(IInputEvent intputEvent, IEnumerable<IInputAction> inputActions)
        {
            _elem.SetInputActions(intputEvent, inputActions);
        }

        #region fields
        
        private IComplexInput[] _complInputs;
        private IInputEvent[] _eventInputs;
        private ITypeNodeTree _tnt;

        private bool _stdHandling = false;
        private bool _bToDecideAboutStdHandling = false;
        private GenericVisualElem _elem = null;

        #endregion
    }
}
