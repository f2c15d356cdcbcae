/*
 * Shared base for POUs that have a body and an interface: programs, functions, function blocks and
 * methods. CreatePou builds the model POU, gives it a body (created on demand), and generates its
 * interface. In the interface, each variable gets its own declaration list, under a POU
 * declaration whose operator comes from the subclass. Subclasses adjust that declaration in
 * OnInterfaceCreated before CreateDeclaration wraps it. RuntimeChecks and DataServerHidden work by
 * adding or removing fixed attributes in the inherited attribute set.
 */
#region

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourceObject;

#endregion

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    internal abstract class GeneralPOU : BasePOU
    {
        // ----- private static fields: -----------------------------------------

        private static readonly Attribute NO_CHECK_ATTR = new Attribute(CompileAttributes.ATTRIBUTE_NO_CHECK);
        private static readonly Attribute DATASERVER_HIDE_ATTR = new Attribute("conditionalshow", "dataserver_coredev");

        // ----- private fields: ------------------------------------------------

        private ISequenceStatement2 _implementation;
        /// <summary>
        /// A value of -1 means unset; CreatePou copies only values of zero or more onto the POU.
        /// </summary>
        private int _onlineChangeSlot = -1;
        private int _downloadSlot = -1;

        // ----- ctros: ---------------------------------------------------------

        internal GeneralPOU(string name, Guid lmGuid)
            : base(name, lmGuid)
        {
            // New POUs therefore start with both the no-check attribute and the data-server hide
            // attribute in their attribute set.
            this.RuntimeChecks = false;
            this.DataServerHidden = true;
        }

        // ----- internal methods: ----------------------------------------------

        internal ISequenceStatement2 AssureImplementation(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            // The body is created once and reused, so statements added to the returned sequence
            // end up in the POU's body.
            if (_implementation == null)
            {
                _implementation = lmBuilder.CreateSequenceStatement(null);
            }

            return _implementation;
        }

        internal ILMPOU CreatePou(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            ILMPOU result = lmBuilder.CreatePou(Name, LanguageModelGuid);

            // Guarantees a non-null body, even if Implementation was set to null.
            AssureImplementation(lmBuilder);

            result.Body = _implementation;

            result.Interface = GenerateInterface(lmBuilder);
            result.MessageGuid = MessageGuid;

            result.InhibitOnlineChange = InhibitOnlineChange;
            
            // For example, with OnlineChangeSlot = 3 the POU's slot is set to 3; at -1 the POU's
            // property is not assigned.
            if (_onlineChangeSlot >= 0)
            {
                result.OnlineChangeSlot = _onlineChangeSlot;
            }
            if (_downloadSlot >= 0)
            {
                result.DownloadSlot = _downloadSlot;
            }

            return result;
        }

        private ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            List<IVariableDeclarationListStatement> varLists = new List<IVariableDeclarationListStatement>();
            // var-declarations:
            foreach (Variable var in _variables)
            {
                ISequenceStatement decl = GetVariableDeclaration(lmBuilder, var);

                // Each variable gets a separate declaration list carrying its own VarType, so
                // inputs, outputs and locals can be mixed in declaration order.
                IVariableDeclarationListStatement varList =
                    lmBuilder.CreateVariableDeclarationListStatement(null, var.VarType, decl);

                varLists.Add(varList);
            }

            IPOUDeclarationStatement pou = lmBuilder.CreatePOUDeclarationStatement(null, GetPOUOperator(), Name);
            Debug.Assert(pou != null, "pou != null");
            pou.DeclarationLists = varLists;

            // Runs after DeclarationLists is set and before the declaration is wrapped, so
            // overrides can add a return type, extends list or implements list.
            OnInterfaceCreated(pou);

            return CreateDeclaration(lmBuilder, pou);
        }

        // ----- protected methods: ---------------------------------------------

        protected abstract Operator GetPOUOperator();

        protected virtual void OnInterfaceCreated(IPOUDeclarationStatement decl)
        {
        }

        // ----- properties: ----------------------------------------------------

        internal bool RuntimeChecks
        {
            // True when the no-check attribute is absent; setting it to false adds that attribute
            // through AddAttribute.
            get { return !_attributes.Contains(NO_CHECK_ATTR); }
            set
            {
                if (value)
                {
                    _attributes.Remove(NO_CHECK_ATTR);
                }
                else
                {
                    AddAttribute(NO_CHECK_ATTR);
                }
            }
        }

        internal bool DataServerHidden
        {
            // Hidden exactly when the fixed conditional-show attribute is in the set.
            get { return _attributes.Contains(DATASERVER_HIDE_ATTR); }
            set
            {
                if (value)
                {
                    _attributes.Add(DATASERVER_HIDE_ATTR);
                }
                else
                {
                    _attributes.Remove(DATASERVER_HIDE_ATTR);
                }
            }
        }

        internal int OnlineChangeSlot
        {
            get { return _onlineChangeSlot; }
            set { _onlineChangeSlot = value; }
        }

        internal int DownloadSlot
        {
            get { return _downloadSlot; }
            set { _downloadSlot = value; }
        }

        internal ISequenceStatement2 Implementation
        {
            get { return _implementation; }
            set { _implementation = value; }
        }
    }
}
