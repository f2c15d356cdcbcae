/*
 * One table row for one parameter declaration of a module instance. It reads each value from the
 * instance's stored parameter values, falling back to the declaration's initial value, and on a
 * value-cell edit it writes a replacement value and raises a change notice. The instance is
 * fetched through the provider on each access: false for reading, true for writing. The row is a
 * leaf whose parent is the model's sentinel.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.Composer
{
    class ParamNode : ITreeTableNode
    {
        private ITreeTableModel m_model;
        private IModuleParamDecl m_pd;
        private GetModuleInstanceObj m_getObj;
        
        public ParamNode (ITreeTableModel model, IModuleParamDecl pd, GetModuleInstanceObj getObj)
        {
            m_model = model;
            m_pd = pd;
            m_getObj = getObj;
        }

        /// <summary>
        /// A flat row: there are no children, and an index lookup always returns -1.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Columns 0–5 must match the column order in ParamEditor's constructor. Min and Max appear
        /// only for IModuleParamDecl3 declarations, and a null limit is shown as an empty string.
        /// </summary>
        public Object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return m_pd.Name;
                case 1: return m_pd.Type;
                case 2: return CurrentValue ();
                case 3: return m_pd.Description;
                case 4: return m_pd is IModuleParamDecl3 ? (m_pd as IModuleParamDecl3).Min ?? string.Empty : string.Empty;
                case 5: return m_pd is IModuleParamDecl3 ? (m_pd as IModuleParamDecl3).Max ?? string.Empty : string.Empty;
                default:
                    return null;
            }
        }

        /// <summary>
        /// If the provider throws InvalidObjectGuidException, the cell shows an empty string.
        /// </summary>
        private string CurrentValue()
        {
            try
            {
                IModuleInstanceObject mio = m_getObj(false);
                IParamValue pv = Find(mio);
                // With no stored value, the declaration's initial value is shown.
                string stRes = pv == null ? m_pd.InitialValue : pv.Value;
                return stRes;
            }
            catch (InvalidObjectGuidException)
            {
                return "";
            }
        }

        private IParamValue Find(IModuleInstanceObject mio)
        {
            // Finds the first stored value whose DeclId equals this declaration's Id under
            // StrEqCI, or null when there is none.
            return Fun.Find<IParamValue>(pv => pv.DeclId.StrEqCI(m_pd.Id), ((IModuleInstance)mio).ParameterValues);
        }

        /// <summary>
        /// Bold in the renderer depends only on whether a stored value exists. A value written
        /// equal to the initial value still counts as different.
        /// </summary>
        public bool DiffersFromDefaultValue()
        {
            try
            {
                IModuleInstanceObject mio = m_getObj(false);
                IParamValue pv = Find(mio);
                return pv != null;
            }
            catch (InvalidObjectGuidException)
            {
                return false;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == ParamEditor.VALUE_COLUMN_IDX;
        }

        public ITreeTableNode Parent
        {
            get { return m_model.Sentinel; }
        }

        /// <summary>
        /// Edits to other columns and null values are ignored. IECPrimitiveTypeEditor returns null
        /// while its error is set, so an invalid entry leaves the stored value unchanged.
        /// </summary>
        public void SetValue(int nColumnIndex, Object value)
        {
            if ((nColumnIndex == ParamEditor.VALUE_COLUMN_IDX)
                && (value != null))
            {
                WriteValue((string)value);
                // The change notice uses this node's index from its parent, so only this row is
                // redrawn.
                TreeTableModelEventArgs ttmea = new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this);
                m_model.RaiseChanged(ttmea);
            }
        }

        private void WriteValue(string stNewValue)
        {
            // Any earlier value is removed before the new one is set, so at most one stored value
            // per declaration Id comes from here.
            IModuleInstanceObject mioRW = m_getObj(true);
            IParamValue pvOld = Find(mioRW);
            if (pvOld != null)
            {
                mioRW.RemoveParamValue(m_pd.Id);
            }
            mioRW.SetParamValue(new ParamValue(m_pd.Id, stNewValue));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // list is not sortable
        }

        /// <summary>
        /// Removes the stored value but raises no change, so the caller must refresh the row.
        /// </summary>
        public void Reset()
        {
            IModuleInstanceObject mioRW = m_getObj(true);
            IParamValue pv = Find(mioRW);
            if (pv != null)
            {
                mioRW.RemoveParamValue(m_pd.Id);
            }
        }

        public IModuleParamDecl ParamDecl
        {
            get { return m_pd; }
        }

        public IDecl FBDecl
        {
            // Read through the provider on each access, so it always follows the current instance.
            get { return m_getObj(false).MetaData.FBDeclaration; }
        }
    }
}
