/*
 * Selects and caches the input assistant items of one category for one project object. Prepare
 * keeps one InputAssistantScope per project handle and object guid, throws away both item caches
 * when either changes, and refreshes SignCurrent on every call. GetItems then fills the structured
 * or flat cache on first use by passing this selector to Common.CollectSignatures, while IsEmpty
 * runs a flat collection with the TestIfEmpty flag set and never caches its result. The callback
 * properties wrap the assigned handlers so the collector gets delegates with its own signature,
 * with SignCurrent added for signatures and variables.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The selector behind the built-in categories: keeps the callbacks and flags of its category,
    /// collects the items of a scope once per view and keeps the provider of additional items.
    /// </summary>
    public class InputAssistantCategoryBase : ISelector
    {
        private IInputAssistantCategory2 _category;
        private SelectorFlags _sfFlags;
        private PreCompileContextWalker _walker;
        private IAdditionalInputAssistantItemsProvider _provider;
        /// <summary>
        /// The two caches are null until collected; ClearItems, SetProvider and a change of scope
        /// in Prepare reset both to null.
        /// </summary>
        private IInputAssistantItem[] _itemsStructured;
        private IInputAssistantItem[] _itemsFlat;
        /// <summary>
        /// Guid.Empty until the first Prepare; after that it holds the guid of the latest call,
        /// even when the scope was kept.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;

        public InputAssistantCategoryBase(IInputAssistantCategory2 category)
        {
            _category = category;
        }

        public ISignature SignCurrent { get; set; }

        public TypeClass[] typeClasses { get; set; }

        public InputAssistantScope AssistantScope { get; set; }

        public AcceptSignatureEventHandler callbackSignature { get; set; }

        public AcceptVariableEventHandler callbackVariable { get; set; }

        public AcceptSubSignatureEventHandler callbackSubSignature { get; set; }

        public List<Type> typesToExclude { get; set; }

        public IInputAssistantCategory2 Category
        {
            get { return _category; }
        }

        public PreCompileContextWalker Walker
        {
            get { return _walker; }
            set { _walker = value; }
        }

        public Guid objectGuid
        {
            get { return _objectGuid; }
        }

        public Common.CollectSignaturesCallback signatureCallback
        {
            get
            {
                // With no handler the collector gets null rather than a wrapper.
                if (callbackSignature == null)
                    return null;
                // SignCurrent is read when the delegate runs, not when it is made, so it always
                // passes the signature set by the latest Prepare.
                return delegate(IPreCompileContext pcc, ISignature signature, ISignature signParent)
                {
                    return callbackSignature(pcc, signature, signParent, SignCurrent);
                };
            }
        }

        public Common.CollectVariablesCallback variableCallback
        {
            get
            {
                if (callbackVariable == null)
                    return null;
                return delegate(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
                {
                    // Like signatureCallback, this appends SignCurrent as it stands at call time.
                    return callbackVariable(pcc, signature, variable, signTopLevel, SignCurrent);
                };
            }
        }

        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get
            {
                if (callbackSubSignature == null)
                    return null;
                return delegate(IPreCompileContext pcc, ISignature signature, ISignature signSub)
                {
                    // Sub-signatures are passed on unchanged, without SignCurrent.
                    return callbackSubSignature(pcc, signature, signSub);
                };
            }
        }

        public bool GetFlag(SelectorFlags sfFlag)
        {
            // True only when every bit of sfFlag is set, so a combined flag needs all its parts,
            // and an empty flag is always true.
            return (_sfFlags & sfFlag) == sfFlag;
        }

        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _sfFlags |= sfFlag;
            else
                _sfFlags &= ~sfFlag;
        }

        public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
        {
            _provider = provider;
            // A new provider can change what is collected, so both caches are dropped.
            ClearItems();
        }

        public void ClearItems()
        {
            _itemsStructured = null;
            _itemsFlat = null;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            Prepare(nProjectHandle, objectGuid);
            // The flag is on only during this collection; finally clears it again even when
            // collecting throws.
            SetFlag(SelectorFlags.TestIfEmpty, true);
            try
            {
                // Always collects anew in the flat view and leaves both caches untouched.
                return Common.CollectSignatures(this, false, AssistantScope).Length == 0;
            }
            finally
            {
                SetFlag(SelectorFlags.TestIfEmpty, false);
            }
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            Prepare(nProjectHandle, objectGuid);
            // The collector reads these flags, so they must be set before it runs; TestIfEmpty is
            // cleared in case it was left on.
            SetFlag(SelectorFlags.StructuredView, bStructuredView);
            SetFlag(SelectorFlags.TestIfEmpty, false);

            if (bStructuredView)
            {
                // Each view is collected once per scope: two calls GetItems(true, 5, g) collect
                // once, and the second returns the same array.
                if (_itemsStructured == null)
                    _itemsStructured = Common.CollectSignatures(this, true, AssistantScope);
                return _itemsStructured;
            }
            if (_itemsFlat == null)
                _itemsFlat = Common.CollectSignatures(this, false, AssistantScope);
            return _itemsFlat;
        }

        private void Prepare(int nProjectHandle, Guid objectGuid)
        {
            // The scope is replaced only for another project or object; for example going from
            // object g to g2 clears both caches, while repeated calls for g keep them.
            if (AssistantScope == null || AssistantScope.ProjectHandle != nProjectHandle || AssistantScope.ObjectGuid != objectGuid)
            {
                AssistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
                ClearItems();
            }
            _objectGuid = objectGuid;
            // Refreshed on every call, even when scope and caches are kept.
            SignCurrent = AssistantScope.GetSignature(objectGuid);
        }
    }
}
