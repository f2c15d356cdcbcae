/*
 * Toggles the forced flag of a set of CFC elements as one undoable step and, when forcing, turns
 * the pins of in-out parameters into real in-out pins. The constructor keeps only elements that
 * can be forced and picks one direction for all of them. It then looks up each element's signature
 * by its name text, where the callback may cancel the action, and builds one
 * SinglePrepareForceValueAction per element. Undo and Redo of the outer action run the sub actions
 * against one modifiable implementation object, and each sub action finds its element again by id.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Implements the Prepare for force value of a element. The undo information is elementId.
    /// </summary>
    class PrepareForceValueAction : AbstractAction
    {
        /// <summary>
        /// Ids of the elements that passed the CanForceValue filter, in input order; _signs and
        /// _subActions are indexed in parallel with this list.
        /// </summary>
        private LList<long> _itemIds;
        private LList<ISignature2> _signs;
        /// <summary>
        /// Common target for every element: true as soon as one chosen element is not yet forced,
        /// so a mixed selection is forced entirely and only an all-forced selection is released.
        /// </summary>
        private bool _bPrepare;
        private SinglePrepareForceValueAction[] _subActions;

        public PrepareForceValueAction(IHost host, long[] itemIds, Func<string, bool> callback) :
            base(host)
        {
            if (itemIds == null)
                throw new ArgumentNullException("itemIds");

            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            _itemIds = new LList<long>();
            _signs = new LList<ISignature2>();
            _bPrepare = false;
            foreach (long id in itemIds)
            {
                ICFCElement6 elem = implObj.Find(id) as ICFCElement6;
                if (elem != null && elem.CanForceValue)
                {
                    _itemIds.Add(id);
                    if (!elem.Forced)
                        _bPrepare = true;
                }
            }
            foreach (long id in _itemIds)
            {
                ICFCElement6 elem = implObj.Find(id) as ICFCElement6;
                if (elem != null)
                {
                    // The element's name text sits after all pin texts, inputs first and then
                    // outputs; with 3 inputs and 1 output it is Texts[4].
                    ICFCText primaryName = elem.Texts[elem.Inputs.Count + elem.Outputs.Count] as ICFCText;
                    Debug.Assert(primaryName != null);
                    ISignature2 sign = null; 
                    // Only the first signature found for that name is used; sign stays null when
                    // none matches or the match is not an ISignature2.
                    sign = APEnvironment.LanguageModelMgr.FindSignaturesByName(_host.ProjectHandle, _host.ObjectGuid, primaryName.Text).FirstOrDefault() as ISignature2;
                    // While forcing, a signature with the reflection attribute needs confirmation;
                    // a false answer aborts construction with OperationCanceledException, so no
                    // action is created. A null callback skips the question.
                    if (_bPrepare && sign != null && sign.HasAttribute("reflection"))
                        if (callback != null)
                            if (!callback(primaryName.Text) == true)
                                throw new OperationCanceledException("Canceled by user.");
                    // Signatures are kept only when forcing, so releasing never converts any pins.
                    if (_bPrepare)
                        _signs.Add(sign);
                    else
                        _signs.Add(null);
                }
            }

            // The sub actions are created here, before any change is made, so each one records the
            // Forced value its element has at this point.
            _subActions = new SinglePrepareForceValueAction[_itemIds.Count];
            Debug.Assert(_signs.Count == _itemIds.Count, "Arrays length not equal");
            for (int i = 0; i < _itemIds.Count; i++)
            {
                long id = _itemIds[i];
                ICFCElement6 elem = implObj.Find(id) as ICFCElement6;
                Debug.Assert(elem != null);
                _subActions[i] = new SinglePrepareForceValueAction(host, elem, _signs[i], _bPrepare);
            }
        }

        #region IAction Members

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            foreach (SinglePrepareForceValueAction subAction in _subActions)
            {
                subAction.Undo(implObj);
            }
            return _itemIds;
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            foreach (SinglePrepareForceValueAction subAction in _subActions)
            {
                subAction.Redo(implObj);
            }
            return _itemIds;
        }
        #endregion
    }

    /// <summary>
    /// Applies the forced flag to one element and, when forcing, converts its in-out parameter
    /// pins. It keeps the element id rather than the element and finds it again in the
    /// implementation object passed to Undo and Redo.
    /// </summary>
    class SinglePrepareForceValueAction
    {
        IHost _host;
        long _nItemId;
        bool _bPrepare;
        bool _bWasForced;
        ISignature2 _sign;

        public SinglePrepareForceValueAction(IHost host,ICFCElement6 element, ISignature2 sign, bool bPrepare)
        {
            if (host == null)
                throw new ArgumentNullException("host");
            if (element == null)
                throw new ArgumentNullException("element");
            _host = host;
            _nItemId = element.Id;
            _bPrepare = bPrepare;
            // Captured at construction and written back by Undo.
            _bWasForced = element.Forced;
            _sign = sign;
        }

        public void Redo(ICFCImplementationObject implObj)
        {
            SetCanBeForcedValue(implObj);
        }

        /// <summary>
        /// Undo restores the previous forced state; pins converted to
        /// InOut are not changed back.
        /// </summary>
        public void Undo(ICFCImplementationObject implObj)
        {
            Debug.Assert(implObj != null);
            ICFCElement6 elem = implObj.Find(_nItemId) as ICFCElement6;
            Debug.Assert(elem != null);
            elem.Forced = _bWasForced;
        }

        #region Helper functions
        private void SetCanBeForcedValue(ICFCImplementationObject implObj)
        {
            Debug.Assert(implObj != null);
            ICFCElement6 elem = implObj.Find(_nItemId) as ICFCElement6;
            Debug.Assert(elem != null);
            // Releasing (_bPrepare false) only clears the flag; the pin conversion below runs only
            // when forcing with a known signature.
            elem.Forced = _bPrepare;
            if (_bPrepare && _sign != null)
            {
                //look for Var_In_Out parameters
                foreach (IVariable2 variable in APEnvironment.LanguageModelMgr.GetAllVariables(_sign).Where(p => p.HasFlag(VarFlag.VarInOut)))
                {
                    // Pin texts are matched to the parameter's OrgName ignoring case; the text's
                    // position in Texts is then used as the input index, which relies on input
                    // texts sharing their pin's index.
                    ICFCText text = elem.Texts.OfType<ICFCText>().FirstOrDefault(p => p.Text.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase));
                    if (text != null)
                    {
                        int r = elem.Texts.IndexOf(text);
                        // Pins that already carry the in-out type GUID are left alone, so a
                        // repeated Redo does not replace them again.
                        if (TypeGuidAttribute.FromObject(elem.Inputs[r]).Guid != Common.GUID_VAR_IN_OUT_PIN)
                        {
                            // Only the first connection attached to the old pin is kept, and it is
                            // moved to the new pin after the swap.
                            var allConns = Common.GetAssociatedConnections(implObj, elem.Inputs[r] as ICFCPin);
                            var connection = allConns.FirstOrDefault();
                            // Removing and inserting at r keeps every other input, and its text,
                            // at the same index.
                            elem.Inputs.RemoveAt(r);
                            ICFCPin pin = APEnvironment.CreateCFCInOutPin();
                            elem.Inputs.Insert(r, pin);
                            if (connection != null)
                            {
                                connection.DestinationPin = pin;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
