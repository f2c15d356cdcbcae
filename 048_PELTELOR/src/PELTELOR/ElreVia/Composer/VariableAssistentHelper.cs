/*
 * Builds input assistant lists for two uses. VarAssistentHelper sets up an IntelliSense builder
 * with a variables category whose callback filters variables by kind and by the signature the
 * helper was created for, then asks the builder for items along an access path.
 * TLIPAssistentHelper wraps a TLIPInputCategory and answers dotted paths: one segment gives the
 * lists or pools, and two give the entries of the named one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    public class VarAssistentHelper
    {
        private IEnumerable<TypeClass> m_TypeClasses;

        /// <summary>
        /// Null turns filtering off; VAR_INPUT and VAR_OUTPUT restrict results to the signature's
        /// inputs or outputs.
        /// </summary>
        private Nullable<EVarKind> m_Kind;

        private Guid m_gdSig;

        private int m_nProj;

        private IIntelliSenseBuilder m_isb;
        private IVariablesInputAssistantCategory m_Cat;

        public VarAssistentHelper(IEnumerable<TypeClass> typeClasses, Nullable<EVarKind> kind, Guid gdSig, int nProj)
        {
            m_Kind = kind;
            m_TypeClasses = typeClasses;
            m_gdSig = gdSig;
            m_nProj = nProj;
            // m_TypeClasses must be assigned before the next line reads VarCategory for the first
            // time, because that getter copies it into the category.
            m_isb = ObjHelper.CreateInstance<IIntelliSenseBuilder>(IAH.GUID_INTELLISENSEBUILDER);
            m_isb.Categories = Fun.ToArr(Fun.Tuple<IVariablesInputAssistantCategory>(VarCategory));
        }

        public IInputAssistantItem[] GetItems(string stAccessPath)
        {
            return m_isb.GetItems(stAccessPath, m_nProj, m_gdSig);
        }

        /// <summary>
        /// Created on first access and cached, so the builder and later callers use the same
        /// category with the same callback and type classes.
        /// </summary>
        public IVariablesInputAssistantCategory VarCategory
        {
            get
            {
                if (m_Cat == null)
                {
                    m_Cat = ObjHelper.CreateInstance<IVariablesInputAssistantCategory>(
                            IAH.GUID_CATEGORY_VARIABLES);

                    m_Cat.Name = Strings.Dlg_IOC_InpAssCatVariables;

                    m_Cat.CallbackVariable = OnInputAssistantVariable;
                    m_Cat.typeClasses = Fun.ToArr(m_TypeClasses);
                }
                return m_Cat;
            }
        }

        /// <summary>
        /// With no kind, every variable passes. Otherwise a variable passes only when the signature
        /// or the top-level signature belongs to the helper's object. It must then be in the inputs
        /// for VAR_INPUT or the outputs for VAR_OUTPUT, unless the signature's POU type is
        /// FUNCTION, in which case any variable passes. For example, with VAR_INPUT an output of a
        /// function block is rejected.
        /// </summary>
        private bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if (m_Kind != null)
            {
                if (signature.ObjectGuid == m_gdSig || signTopLevel.ObjectGuid == m_gdSig)
                {
                    if (m_Kind == EVarKind.VAR_INPUT)
                    {
                        if (signature.Inputs.ToList().Contains(variable))
                            return true;
                    }
                    else if (m_Kind == EVarKind.VAR_OUTPUT)
                    {
                        if (signature.Outputs.ToList().Contains(variable))
                            return true;
                    }

                    if (signature.POUType == Operator.FUNCTION)
                        return true;

                    return false;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return true;
            }

        }
    }

    public class TLIPAssistentHelper
    {
        private int m_nProj;
        private IInputAssistantCategory m_Cat;

        public TLIPAssistentHelper(int nProj, TLIPType type)
        {
            m_nProj = nProj;
            m_Cat = new TLIPInputCategory(nProj, type);
        }

        public IInputAssistantItem[] GetItems(string stAccessPath)
        {
            // Splits on dots. "" or "Im" gives one segment and returns all top-level items;
            // "Images.Lo" gives two, and the item named Images, matched case-insensitively,
            // supplies its entries. Three or more segments, or no match, give an empty array. The
            // project handle and GUID passed to the category are ignored by TLIPInputCategory.
            string[] acc = stAccessPath.Split('.');

            if (acc.Length == 1)
                return m_Cat.GetItems(false, -1, Guid.Empty);

            if (acc.Length == 2)
            {
                IInputAssistantItem found = Fun.Find(it => GenH.StrEqCI(it.Name, acc[0]), m_Cat.GetItems(false, -1, Guid.Empty));

                if (found != null)
                    return found.GetItems();
            }

            return new List<IInputAssistantItem>().ToArray();
        }

        public IInputAssistantCategory Category
        {
            get { return m_Cat; }
        }
    }
}
