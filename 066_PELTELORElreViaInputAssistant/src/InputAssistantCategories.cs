/*
 * Defines three input assistant categories that decide which signatures and variables an input
 * assistant lists. The variables and instance-calls categories hand their private collector
 * methods to an InputAssistantCategoryBase in their constructors, then forward scope, emptiness
 * tests and item requests to it. The base calls those collectors, which apply the category's own
 * rules and then defer to optional external callbacks set through write-only properties. The watch
 * category does the collecting itself: it passes itself as the selector to
 * Common.CollectSignatures and caches the structured and flat results. Category and selector
 * options are bitmasks that are read and written through GetFlag and SetFlag.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.WatchList;

using Property = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes;

namespace PELTELOR.ElreVia.InputAssistant
{
    // ===============================================================================
    // class VariablesInputAssistantCategory
    // ===============================================================================
    [TypeGuid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory2, IBuidInInputAssistantCategory, IRegisterAdditionalInputAssistantItemsProvider
    {
        #region members

        /// <summary>
        /// Shared helper that owns the scope, the current signature and the collected items. Every
        /// IInputAssistantCategory query below is forwarded to it.
        /// </summary>
        private InputAssistantCategoryBase _siacBase;

        /// <summary>
        /// Display name is read from the resources once, at construction, and can later be replaced
        /// through Name.
        /// </summary>
        private string                     m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"VariablesCategory");
        /// <summary>
        /// Because KeepDeviceVariables and ToBaseVariablesOnly are set by default, neither
        /// device-related early exit in CollectorCallbackVariable fires until one of these flags is
        /// cleared.
        /// </summary>
        private CategoryFlags              _cfFlags = CategoryFlags.RemoveStructures    |
                                                      CategoryFlags.RemoveConstants     |
                                                      CategoryFlags.RemoveTemps         |
                                                      CategoryFlags.KeepDeviceVariables |
                                                      CategoryFlags.ToBaseVariablesOnly |
                                                      CategoryFlags.RemoveReferences    |
                                                      CategoryFlags.TopLevelPOUvarsOnly;


        /// <summary>
        /// Optional external acceptors that are consulted after the category's own checks. When one
        /// is null, anything that passes those checks is accepted.
        /// </summary>
        private AcceptSignatureEventHandler _callbackSignature;
        private AcceptVariableEventHandler _callbackVariable;
        /// <summary>
        /// Both CheckFilter overloads switch on this value. It changes only through SetFilter.
        /// </summary>
        private Filter _filter;

        #endregion

        #region constructor
        /// <summary>
        /// Registers the two private collectors with the base. No sub-signature collector is
        /// supplied for this category.
        /// </summary>
        public VariablesInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude   = Common.TypesToExclude;
            _siacBase.callbackSignature = CollectorCallbackSignature;
            _siacBase.callbackVariable  = CollectorCallbackVariable;
            _siacBase.callbackSubSignature = null;

        }
        #endregion

        #region IInputAssistantCategory Member
        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope;  }
            set { _siacBase.AssistantScope = value; }
        }

        public string Name
        {
            get{ return m_stName;  }
            set{ m_stName  = value;}
        }

        public bool EnableStructuredView
        {
            get{ return true; }
        }

        public bool Sorted
        {
            get{ return true; }
        }

        /// <summary>
        /// True only when every bit of cfFlag is set. With the defaults,
        /// RemoveTemps|RemoveReferences gives true, but RemoveInOut|RemoveTemps gives false because
        /// RemoveInOut is not set by default.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_cfFlags & cfFlag) == cfFlag;
        }

        /// <summary>
        /// QualifiedNamesOnly is mirrored into the base as SignaturesSelectable. This happens only
        /// when cfFlag equals QualifiedNamesOnly exactly, not when that flag is part of a combined
        /// mask.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (cfFlag == CategoryFlags.QualifiedNamesOnly)
                _siacBase.SetFlag(SelectorFlags.SignaturesSelectable, bSetTrue);

            // Clearing uses AND with the complement, so every bit in the mask is removed at once.
            if (bSetTrue)
                _cfFlags |=  cfFlag;
            else
                _cfFlags &= ~cfFlag;
        }

        /// <summary>
        /// Discards the base's collected items only when the filter actually changes, so the next
        /// GetItems collects again under the new filter. Setting the same filter again keeps the
        /// existing items.
        /// </summary>
        public void SetFilter(Filter filter)
        {
            if (_filter != filter)
            {
                _filter = filter;
                _siacBase.ClearItems();
            }
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle,objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        #endregion

        #region IVariablesInputAssistantCategory Member

        /// <summary>
        /// Write-only. The value is stored in the base.
        /// </summary>
        public TypeClass[] typeClasses
        {
            set
            {
                _siacBase.typeClasses = value;
            }
        }

        public AcceptSignatureEventHandler CallbackSignature
        {
          set
          {
            _callbackSignature = value;
          }
        }
        public AcceptVariableEventHandler CallbackVariable
        {
          set
          {
            _callbackVariable = value;
          }
        }
        #endregion

        #region IInputAssistantItemCollector Member
        /// <summary>
        /// Called by the base for each signature. The filter is applied first, then the POU type
        /// decides. The last parameter is ignored, and the base's SignCurrent is passed to the
        /// external callback instead.
        /// </summary>
        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            if(!CheckFilter(pcc, signature))
                return false;

            switch (signature.POUType)
             {
                // Signatures of type act, fb or fun are accepted only when they are the current
                // object itself or its parent, compared by object guid. While SignCurrent is null,
                // all of them are rejected.
                case Operator.act:
                case Operator.fb:
                case Operator.fun:
                        if (_siacBase.SignCurrent != null && (signature.ObjectGuid == _siacBase.SignCurrent.ObjectGuid  || _siacBase.SignCurrent.ParentObjectGuid == signature.ObjectGuid))
                            return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
                        else
                            return false;
                        
                case Operator.interfaceget:
                case Operator.interfaceset:
                        if (Common.IsBrother(_siacBase.SignCurrent, signature)) // exclude references to brother interfaces (same object guid)
                            return false;

                        // HACK to avoid that the brother (with different object guid) of the actual Interface POE is collected (May happen if two interfaces with different names have same interface guid)
                        if (_siacBase.SignCurrent != null)
                        {   // check, if signature is Interface POE or parent of POEs Attribute
                            // The interface entry must be top level relative to the current
                            // signature. Anything else falls through to rejection at the next
                            // return.
                            if (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
                                return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
                        }
                        return false;
                        
                // Signatures of type prg and pou pass whenever the filter passes, whatever the
                // current object is.
                case Operator.prg:
                case Operator.pou:
                        return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);

                // Every other POU type is rejected by the final return.
                default: 
                        break; 
            }
            return false;
        }

        /// <summary>
        /// The checks run in this order: variable filter, device-flag exclusions, then scope. The
        /// last parameter is ignored in favour of SignCurrent.
        /// </summary>
        private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature dummy)
        {
            if(!CheckFilter(variable))
                return false;

            // Only applies once ToBaseVariablesOnly has been cleared; it then hides DevMapped
            // variables.
            if (!GetFlag(CategoryFlags.ToBaseVariablesOnly) 
            &&  variable.GetFlag(VarFlag.DevMapped))
                return false;
            
            // Only applies once KeepDeviceVariables has been cleared; it then hides both Locked
            // and DevMapped variables.
            if(!GetFlag(CategoryFlags.KeepDeviceVariables) 
            &&  (variable.GetFlag(VarFlag.Locked) || variable.GetFlag(VarFlag.DevMapped)))
                return false;

            // For a prg, or a signature that is top level for the current object, the external
            // callback alone decides. With no callback, the variable is accepted.
            if (signature.POUType == Operator.prg || AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
                return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);

            // For other signatures, a set callback overrides the access check. Common.CheckAccess
            // is consulted only when no callback is set.
            if (_callbackVariable != null)
                return _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);

            return Common.CheckAccess(signature, variable, false);
        }

        /// <summary>
        /// Filters the containing signature. It pairs with the variable overload below, so a filter
        /// narrows both levels: Filter.Program keeps prg signatures here and only their Local
        /// variables there.
        /// </summary>
        private bool CheckFilter(IPreCompileContext pcc, ISignature signature)
        {
            switch(_filter)
            {
                case Filter.Default:
                        return true;
                case Filter.InPut:
                case Filter.OutPut:
                case Filter.InOutPut:
                        // Input, output and in/out filters keep only signatures that are top level
                        // for the current one, and the variable overload then checks the matching
                        // direction flag.
                        if (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, true))
                            return true;
                        return false;

                case Filter.Program:
                        if(signature.POUType == Operator.prg)
                            return true;
                        return false;

                case Filter.Globals:
                        // Exact, case-sensitive name match, so a signature with any other name is
                        // dropped under Globals.
                        if(signature.Name == "IOCONFIG_GLOBALS_MAPPING")
                            return true;
                        return false;

                case Filter.IN:
                        if(signature.Name == "IOCONFIG_GLOBALS")
                            return true;
                        return false;
                // Device filtering is done per variable, so the signature level lets everything
                // through.
                case Filter.Device:
                case Filter.NonDevice:
                        return true;
                default:
                        return true;
            }
        }

        /// <summary>
        /// Filters each variable according to the same _filter value that the signature overload
        /// uses.
        /// </summary>
        private bool CheckFilter(IVariable variable)
        {
            switch(_filter)
            {
            case Filter.Default:
                  return true;
            case Filter.InPut:
                  if(variable.GetFlag(VarFlag.InPut))
                    return true;
                  return false;
            case Filter.OutPut:
                  if(variable.GetFlag(VarFlag.OutPut))
                    return true;
                  return false;
            case Filter.InOutPut:
                    if(variable.GetFlag(VarFlag.InOutPut))
                      return true;
                    return false;
            case Filter.Program:
                  if(variable.GetFlag(VarFlag.Local))
                    return true;
                  return false;
            // Globals and IN have already been narrowed to one signature by name, so every
            // variable inside it passes.
            case Filter.Globals:
            case Filter.IN:
                  return true;
            case Filter.Device:
                    // Device keeps a variable when either Locked or DevMapped is set.
                    if(variable.GetFlag(VarFlag.Locked) || variable.GetFlag(VarFlag.DevMapped))
                      return true;
                    return false;
            case Filter.NonDevice:
                  // NonDevice keeps a variable only when its Address is not null.
                  if(variable.Address!=null)
                    return true;
                  return false;
              default:
                    return true;
            }
        }
        #endregion

        /// <summary>
        /// Forwards the additional-items provider to the base.
        /// </summary>
        public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
        {
            _siacBase.SetProvider(provider);
        }
    }

    // ===============================================================================
    // class WatchVariablesInputAssistantCategory
    // ===============================================================================
    [TypeGuid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
    public class WatchVariablesInputAssistantCategory : IWatchVariablesInputAssistantCategory2, ISelector, IBuidInInputAssistantCategory
    {
        /// <summary>
        /// Cached collection results, one per view, each filled on the first GetItems for that
        /// view. Nothing in this class clears them, so later calls return the first result whatever
        /// objectGuid is passed.
        /// </summary>
        private IInputAssistantItem[]      _itemsStructured;
        private IInputAssistantItem[]      _itemsFlat;

        private AcceptSignatureEventHandler _callbackSignature;
        private AcceptVariableEventHandler  _callbackVariable;
        /// <summary>
        /// Filled in the constructor with PLC logic and folder object types, and exposed through
        /// typesToExclude.
        /// </summary>
        private List<Type>                 _typesToExclude;
        /// <summary>
        /// Passed to the external callbacks as their last argument. IsEmpty refreshes it on every
        /// call, while GetItems sets it only when it is still null.
        /// </summary>
        private ISignature                 _signCurrent;

        private string                     m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"WatchVariablesInputAssistantCategory");
        /// <summary>
        /// Default category flags, returned through GetFlag(CategoryFlags).
        /// </summary>
        private CategoryFlags              _cfFlags = CategoryFlags.RemoveStructures |
                                                      CategoryFlags.RemoveConstants  |
                                                      CategoryFlags.RemoveTemps      |
                                                      CategoryFlags.DeniedAccess;

        /// <summary>
        /// Selector options read through GetFlag(SelectorFlags). IsEmpty and GetItems toggle
        /// TestIfEmpty and StructuredView here before collecting.
        /// </summary>
        private SelectorFlags              _sfFlags  = SelectorFlags.TopLevelSignaturesOnly|
                                                       SelectorFlags.UseStructuringNames;

        /// <summary>
        /// Stored only for callers through Walker. Nothing else in this class reads it.
        /// </summary>
        private PreCompileContextWalker _walker;
        /// <summary>
        /// Guid.Empty means no application restriction in CollectorCallbackSignature.
        /// </summary>
        private Guid _guidApplication = Guid.Empty;

        public WatchVariablesInputAssistantCategory()
        {
            _typesToExclude  = new List<Type>();
            _typesToExclude.Add(typeof(IPlcLogicObject));
            _typesToExclude.Add(typeof(IFolderObject));
        }

        /// <summary>
        /// Created lazily from the project handle and object guid passed to the first IsEmpty or
        /// GetItems call, unless it was assigned before that.
        /// </summary>
        private InputAssistantScope _assistantScope;

        public InputAssistantScope AssistantScope
        {
            get { return _assistantScope; }
            set { _assistantScope = value; }
        }

        public Guid ApplicationGuid
        {
            get { return _guidApplication;  }
            set { _guidApplication = value; }
        }

        /// <summary>
        /// The class is both the selector and the category, so it returns itself.
        /// </summary>
        public IInputAssistantCategory2 Category
        {
            get { return this; }
        }

        /// <summary>
        /// True only when every bit of sfFlag is set.
        /// </summary>
        public bool GetFlag(SelectorFlags sfFlag)
        {
            return (sfFlag & _sfFlags) == sfFlag;
        }

        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
            if(bSetTrue)
                _sfFlags |=  sfFlag;
            else
                _sfFlags &= ~sfFlag;
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_cfFlags & cfFlag) == cfFlag;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _cfFlags |=  cfFlag;
            else
                _cfFlags &= ~cfFlag;
        }
        #region IInputAssistantCategory Member

        public string Name
        {
            get{ return m_stName;  }
            set{ m_stName  = value;}
        }

        public bool EnableStructuredView
        {
            get{ return true; }
        }

        public bool Sorted
        {
            get{ return true; }
        }

        /// <summary>
        /// Collects a flat list with TestIfEmpty set and reports whether it has no items. The
        /// result is not cached, and TestIfEmpty stays set until GetItems clears it.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
           if (_assistantScope == null)
              _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);

           _signCurrent = _assistantScope.GetSignature(objectGuid);
           SetFlag(SelectorFlags.TestIfEmpty,true);
           return Common.CollectSignatures(this, false, _assistantScope).Length == 0;
        }

        /// <summary>
        /// Creates the scope and the current signature if they are missing. It then records the
        /// requested view and returns the cached array for that view, collecting it on first use.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            if (_assistantScope == null)
                _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);

            if (_signCurrent == null)
                _signCurrent = _assistantScope.GetSignature(objectGuid);

            SetFlag(SelectorFlags.StructuredView, bStructuredView);
            // Cleared so that a TestIfEmpty left set by an earlier IsEmpty call does not apply to
            // the full collection.
            SetFlag(SelectorFlags.TestIfEmpty, false);

            // Reads the flag that was just set, so this branch follows bStructuredView.
            if (GetFlag(SelectorFlags.StructuredView))
            {
                if(_itemsStructured == null)
                    _itemsStructured = Common.CollectSignatures(this, true, _assistantScope);

                return _itemsStructured;
            }
            else
            {
                if(_itemsFlat == null)
                    _itemsFlat = Common.CollectSignatures(this, false, _assistantScope);

                return _itemsFlat;
            }
        }

        #endregion

        #region IVariablesInputAssistantCategory Member
        public AcceptSignatureEventHandler CallbackSignature
        {
          set
          {
            _callbackSignature = value;
          }
        }

        public AcceptVariableEventHandler CallbackVariable
        {
          set
          {
            _callbackVariable = value;
          }
        }
        #endregion

        /// <summary>
        /// Checks run in this order: context, application, parent, signature, type. Only non-method
        /// prg and pou signatures reach the external callback.
        /// </summary>
        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
        {
            if (pcc == null)
                throw new ArgumentNullException("pcc");

            // check Guid of application
            if (_guidApplication != Guid.Empty && ((ICompileContextCommon)pcc).ApplicationGuid != Guid.Empty && _guidApplication != ((ICompileContextCommon)pcc).ApplicationGuid)
                return false;

            // This check comes after the application test, so a null signature from another
            // application returns false instead of throwing.
            if (signature == null)
                throw new ArgumentNullException("signature");

            if (signParent != null && !Common.Check(signParent))                   // Do not iterate into denied items(LibVisAttributes.Const & FALSE)
                return false;

            if (!Common.Check(signature))                                          // Check LibVisAttributes.Const
                return false;

            // Signatures of every other POU type, including act, fb, fun and interface entries,
            // are rejected by the final return.
            if(signature.POUType==Operator.prg || signature.POUType == Operator.pou)
            {
                if (signature.GetFlag(SignatureFlag.Method))                  // filter POUs which are real methods of an interface, exclude "POU"s which are only representatives of an interface method to be called via an interface pointer
                    return false;

                return _callbackSignature == null ? true : _callbackSignature(pcc,signature,signParent, _signCurrent);
            }
            return false;
        }

        /// <summary>
        /// Each argument is checked for null, then visibility and access, internal properties,
        /// function locals and unmonitored properties are excluded before the external callback is
        /// asked.
        /// </summary>
        private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            if (pcc == null)
                throw new ArgumentNullException("pcc");

            if (signature == null)
                throw new ArgumentNullException("signature");

            if (variable == null)
                throw new ArgumentNullException("variable");

            if (!Common.Check(signature as ISignature6, variable, null))           // Check LibVisAttributes.Const & Access
                return false;

            if (variable.GetFlag(VarFlag.Property))                                // Do not show Properties added by internal precoding (used to compile conditional includes)
                return false;

            // Variables declared in a fun signature are listed only when they are Static.
            if ((signature.POUType == Operator.fun) && !variable.GetFlag(VarFlag.Static))
                return false;

            if (variable.HasAttribute(Property.ATTRIBUTE_PROPERTY) && !variable.HasAttribute(Property.ATTRIBUTE_MONITORING)) // show only properties with pragma monitoring
                return false;

            return _callbackVariable == null ? true : _callbackVariable(pcc, signature, variable, signTopLevel, _signCurrent);
        }

        /// <summary>
        /// Stored and returned unchanged. This class does not use it.
        /// </summary>
        public PreCompileContextWalker Walker
        {
            get { return _walker; }
            set { _walker = value; }
        }

        /// <summary>
        /// Hands out the private collector as the delegate that the selector contract asks for.
        /// </summary>
        public Common.CollectSignaturesCallback signatureCallback
        {
            get { return CollectorCallbackSignature; }
        }

        public Common.CollectVariablesCallback variableCallback
        {
            get { return CollectorCallbackVariable; }
        }

        /// <summary>
        /// No sub-signature collector is used by the watch category.
        /// </summary>
        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get { return null; }
        }

        /// <summary>
        /// Always the primary project's handle, independent of the handle passed to IsEmpty or
        /// GetItems.
        /// </summary>
        public int nProjectHandle
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        /// <summary>
        /// Always Guid.Empty, independent of the objectGuid passed to IsEmpty or GetItems.
        /// </summary>
        public Guid objectGuid
        {
            get { return Guid.Empty; }
        }

        public List<Type> typesToExclude
        {
            get { return _typesToExclude; }
        }

        /// <summary>
        /// Always null. Unlike the other two categories, this one has no setter for type classes.
        /// </summary>
        public TypeClass[] typeClasses
        {
            get { return null;  }
        }
    }

    // ===============================================================================
    // class InstanceCallsInputAssistantCategory
    // ===============================================================================
    [TypeGuid("{B06828CD-F400-4f26-AB61-EE945B3E0264}")]
    public class InstanceCallsInputAssistantCategory : IInstanceCallsInputAssistantCategory, IBuidInInputAssistantCategory
    {
        #region members

        /// <summary>
        /// Shared helper, as in the variables category. All scope, emptiness and item requests are
        /// forwarded to it.
        /// </summary>
        private InputAssistantCategoryBase _siacBase;
        private string                     m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"InstanceCallsCategory");
        /// <summary>
        /// SubSignaturesOnly is not among the defaults, so the constructor passes false for it to
        /// the base.
        /// </summary>
        private CategoryFlags              _cfFlags = CategoryFlags.RemoveTemps          |
                                                      CategoryFlags.RemoveConstants      |
                                                      CategoryFlags.RemoveInOut          |
                                                      CategoryFlags.TopLevelPOUvarsOnly;

        private AcceptSignatureEventHandler _callbackSignature;
        private AcceptVariableEventHandler _callbackVariable;
        private AcceptSubSignatureEventHandler _callbackSubSignature;
        #endregion 

        #region constructor
        public InstanceCallsInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude   = Common.TypesToExclude;
            // The base is configured for top-level signatures and instance calls, and all three
            // collectors are registered.
            _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
            _siacBase.callbackSignature = CollectorCallbackSignature;
            _siacBase.callbackVariable  = CollectorCallbackVariable;
            _siacBase.SetFlag(SelectorFlags.InstanceCalls,true);
            _siacBase.callbackSubSignature = CollectorCallbackSubSignature;
            _siacBase.SetFlag(SelectorFlags.SubSignaturesOnly, GetFlag(CategoryFlags.SubSignaturesOnly));
        }
        #endregion

        #region IInputAssistantCategory Member
        public string Name
        {
            get{ return m_stName;  }
            set{ m_stName  = value;}
        }

        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope;  }
            set { _siacBase.AssistantScope = value; }
        }

        public bool EnableStructuredView
        {
            get{ return true; }
        }

        public bool Sorted
        {
            get{ return true; }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_cfFlags & cfFlag) == cfFlag;
        }

        /// <summary>
        /// Unlike the variables category, no flag is mirrored into the base here.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _cfFlags |=  cfFlag;
            else
                _cfFlags &= ~cfFlag;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle,objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);

        }

        #endregion

        #region IInstanceCallsInputAssistantCategory Member
        public AcceptSignatureEventHandler CallbackSignature
        {
          set
          {
            _callbackSignature = value;
          }
        }

        public AcceptVariableEventHandler CallbackVariable
        {
          set
          {
            _callbackVariable = value;
          }
        }

        public AcceptSubSignatureEventHandler CallbackSubSignature
        {
          set
          {
            _callbackSubSignature = value;
          }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Same type rules as the variables category, but without a filter step or a brother check.
        /// For interface entries, the top-level test alone decides.
        /// </summary>
        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            switch (signature.POUType)
        {
            case Operator.act:
            case Operator.fb:
            case Operator.fun:
                    // Signatures of type act, fb or fun are kept only when they are the current
                    // object or its parent, and only while SignCurrent is set.
                    if (_siacBase.SignCurrent != null && (signature.ObjectGuid == _siacBase.SignCurrent.ObjectGuid  || signature.ObjectGuid == _siacBase.SignCurrent.ParentObjectGuid))
                        return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
                    else
                        return false;
                    
            case Operator.interfaceget:
            case Operator.interfaceset:
                        // HACK to avoid that the brother (with different object guid) of the actual Interface POE is collected (May happen if two interfaces with different names have same interface guid)
                        if (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))   // check, if signature is Interface POE or parent of POEs Attribute
                            return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);

                        return false;
                    
            case Operator.prg:
            case Operator.pou:
                        return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);

            default: 
                    break; 
            }
            return false;
        }

        /// <summary>
        /// Only variables of a structured type are candidates, and a variable whose Type is null is
        /// rejected. A prg or top-level signature goes straight to the external callback. Any other
        /// signature must first pass the access check, which honours ReadOnlyStructVarsAsConst.
        /// </summary>
        private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature dummy)
        {
            IType vtype = variable.Type;
            if (vtype == null) return false;

            if (!Common.IsStructured(vtype)) return false; 

            if (signature.POUType == Operator.prg || AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
                return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);

            // check access denials
            if (!Common.CheckAccess(signature, variable, GetFlag(CategoryFlags.ReadOnlyStructVarsAsConst)))
                return false;

            return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);
        }

        /// <summary>
        /// The parent signature must pass Common.Check before the external callback, if one is set,
        /// gets to see the sub-signature.
        /// </summary>
        private bool CollectorCallbackSubSignature(IPreCompileContext pcc, ISignature signature, ISignature signSub)
        {
            if (!Common.Check(signature)) // check LibVisAttributes.Const
                return false;

            return _callbackSubSignature == null || _callbackSubSignature(pcc, signature, signSub);
        }

        #endregion
    }
}
