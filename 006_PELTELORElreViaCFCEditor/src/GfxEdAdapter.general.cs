/*
 * Command executors nested in the adapter that add an input or output pin to a complex element, or
 * apply pending prepared parameters. Each executor holds the adapter and passes its change to the
 * action callback as an undoable action. The pin executors then set the text of the newly added
 * last pin. The target element comes from AddPinToComplexElementId when set, otherwise from the
 * first selected item. That id is cleared after use, so a later command falls back to the
 * selection.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        private partial class AddInputPinToComplexElementExecutorImpl : ICommandExecutor
        {
            public void Do(System.Action<PELTELOR.ElreVia.Core.Objects.IUndoableAction> action)
            {
                PELTELOR.ElreVia.CFCObject.ICFCElement element = null;
                // A pending element id takes precedence over the selection.
                long elementId = _adapter.AddPinToComplexElementId ?? _adapter.SelectedItems[0];
                element = _adapter.Host.ImplementationObject.Find(elementId) as PELTELOR.ElreVia.CFCObject.ICFCElement;
                // The finally clears the pending id even when the lookup fails or the action
                // throws.
                try
                {
                    if (element != null)
                    {
                        // Passing the current input count as the index appends the pin at the end.
                        // With 3 inputs, the new pin gets index 3.
                        action.Invoke(new AddPinToComplexElementAction(_adapter.Host, element.Id, element.Inputs.Count, PELTELOR.ElreVia.CFCObject.PinDirection.Input, false, ""));
                        // The element is looked up again after the action, so the counts include
                        // the new pin. Count - 1 then addresses it: 4 - 1 = 3.
                        element = _adapter.Host.ImplementationObject.Find(elementId) as PELTELOR.ElreVia.CFCObject.ICFCElement;
                        // Function-block calls get an empty text; other calls get the placeholder
                        // "???" with a different flag.
                        if (element.KindOfCall == KindOfCall.FunctionBlock)
                        {
                            _adapter.ChangeInputTextOfComplexElement(element.Id, element.Inputs.Count - 1, string.Empty, false, true);
                        }
                        else
                        {
                            _adapter.ChangeInputTextOfComplexElement(element.Id, element.Inputs.Count - 1, "???", true, true);
                        }
                    }
                }
                finally
                {
                    _adapter.AddPinToComplexElementId = null;
                }
            }
        }

        /// <summary>
        /// This is the output counterpart of the input executor. It picks the element the same way
        /// and also clears AddPinToComplexElementId once it has been read.
        /// </summary>
        private class AddOutputPinToComplexElementExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal AddOutputPinToComplexElementExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                    throw new System.ArgumentNullException("adapter");

                _adapter = adapter;
            }

            public bool Can()
            {
                // Can ignores AddPinToComplexElementId. It needs exactly one selected item that
                // resolves to an element.
                if (_adapter.SelectedItems == null)
                {
                    return false;
                }
                if (_adapter.SelectedItems.Length == 1)
                {
                    long selectedItem = _adapter.SelectedItems[0];
                    ICFCElement element = _adapter.Host.ImplementationObject.Find(selectedItem) as ICFCElement;
                    // Room is left for one more output only while Outputs.Count + 1 <=
                    // MaxOutputPinCount. With 2 outputs and a maximum of 3, 3 <= 3 allows it; with
                    // 3 outputs it does not.
                    if (element != null && (element.Outputs.Count + 1) <= element.MaxOutputPinCount)
                        return true;
                    return false;
                }
                return false;
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(System.Action<PELTELOR.ElreVia.Core.Objects.IUndoableAction> action)
            {
                PELTELOR.ElreVia.CFCObject.ICFCElement element = null;
                long elementId;
                // Unlike the input executor, the pending id is cleared as soon as it is read,
                // before the lookup or action runs.
                if (_adapter.AddPinToComplexElementId.HasValue)
                {
                    elementId = _adapter.AddPinToComplexElementId.Value;
                    _adapter.AddPinToComplexElementId = null;
                }
                else
                {
                    elementId = _adapter.SelectedItems[0];
                }
                element = _adapter.Host.ImplementationObject.Find(elementId) as PELTELOR.ElreVia.CFCObject.ICFCElement;
                if (element != null)
                {
                    // Appends at the current output count, mirroring the input case.
                    action.Invoke(new AddPinToComplexElementAction(_adapter.Host, element.Id, element.Outputs.Count, PELTELOR.ElreVia.CFCObject.PinDirection.Output, false, ""));
                    // Re-read after the action, so Outputs.Count - 1 is the new pin's index.
                    element = _adapter.Host.ImplementationObject.Find(elementId) as PELTELOR.ElreVia.CFCObject.ICFCElement;
                    if (element.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        _adapter.ChangeOutputTextOfComplexElement(element.Id, element.Outputs.Count - 1, string.Empty, false, true);
                    }
                    else
                    {
                        _adapter.ChangeOutputTextOfComplexElement(element.Id, element.Outputs.Count - 1, "???", true, true);
                    }
                }
            }
        }

        private class IncurPreparedParametersExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal IncurPreparedParametersExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                    throw new System.ArgumentNullException("adapter");

                _adapter = adapter;
            }

            public bool Can()
            {
                // Availability depends only on whether the shared prepared-parameter handler has
                // values pending.
                return CFCPreparedParameterHandler.Instance.PreparedValuesPending;
            }

            public bool Is()
            {
                return true;
            }

            public bool OfflineOnly
            {
                get { return true; }
            }

            public void Do(System.Action<PELTELOR.ElreVia.Core.Objects.IUndoableAction> action)
            {
                // All project-origin parameters are gathered into a new list and handed to one
                // undoable action.
                LList<ICFCParameter> parameters = new LList<ICFCParameter>(_adapter.Host.ParameterImplementationObject.ParameterManager.GetAllParameters(ParameterOrigin.Project));
                action.Invoke(new IncurPreparedParametersAction(_adapter.Host, parameters));
            }
        }
    }
}
