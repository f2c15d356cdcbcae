using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    /// <summary>
    /// Delegate to evaluate the data area of an active alarm table
    /// </summary>
    [TypeGuid("{7BCD4C55-FDB9-4143-8DC7-7E77FF1F8352}")]
    public sealed class AlarmTableComplexElementDelegate : IAlarmTableComplexElementDelegate3, IAlarmTableComplexElementDelegate2, IAlarmTableComplexElementDelegate
    {
        #region constants
        /// <summary>
        /// The value that means all classes; it is also the default when no alarm classes are set.
        /// </summary>
        private const string ALL_VALUE = "__All";
        #endregion

        #region members
        private IVisualElem _visuElem = null;
        #endregion

        #region implementation

        /// <summary>
        /// Check for the attribute, set in the ITypeNode object. If the attribute is set the
        /// attribute value is returned, otherwise the specified default value is returned.
        /// </summary>
        /// <param name="stMember">the member to check for</param>
        /// <param name="byDefaultValue">the default value</param>
        /// <returns>the value to the member if specified, else the default value</returns>
        private byte GetVisualElemMemberUSIntValue(string stMember, byte byDefaultValue)
        {
            byte byResult = byDefaultValue;

            // Get the complete path
            IVisualElemMember visNamespaceMember = _visuElem.GetVisualElemMember(stMember);
            if (null != visNamespaceMember && null != visNamespaceMember.Value)
            {
                // A value of any type other than byte falls back to the default, unlike the short
                // getter below, which converts.
                if (visNamespaceMember.Value is byte)
                {
                    byResult = (byte)visNamespaceMember.Value;
                }
            }
            return byResult;
        }

        /// <summary>
        /// Check for the attribute, set in the ITypeNode object. If the attribute is set the
        /// attribute value is returned, otherwise the specified default value is returned.
        /// </summary>
        /// <param name="stMember">the member to check for</param>
        /// <param name="sDefaultValue">the default value</param>
        /// <returns>the value to the member if specified, else the default value</returns>
        private short GetVisualElemMemberIntValue(string stMember, short sDefaultValue)
        {
            short sResult = sDefaultValue;

            // Get the complete path
            IVisualElemMember visNamespaceMember = _visuElem.GetVisualElemMember(stMember);
            if (null != visNamespaceMember && null != visNamespaceMember.Value)
            {
                // Convert.ToInt16 throws for values that cannot be converted or that lie outside
                // the range -32768 to 32767, instead of returning the default.
                sResult = Convert.ToInt16(visNamespaceMember.Value);
            }
            return sResult;
        }

        /// <summary>
        /// Check for the attribute, set in the ITypeNode object. If the attribute is set the
        /// attribute value is returned, otherwise the specified default value is returned.
        /// </summary>
        /// <param name="stMember">the member to check</param>
        /// <param name="bDefaultValue">the default value</param>
        /// <returns>the value to the attribute if specified, else the default value</returns>
        private bool GetVisualElemMemberBoolValue(string stMember, bool bDefaultValue)
        {
            bool bResult = bDefaultValue;
            // Get the complete path
            IVisualElemMember visNamespaceMember = _visuElem.GetVisualElemMember(stMember);
            if (null != visNamespaceMember && null != visNamespaceMember.Value)
            {
                if (visNamespaceMember.Value is bool)
                {
                    return (bool)visNamespaceMember.Value;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Check for the attribute, set in the ITypeNode object. If the attribute is set the
        /// attribute value is returned, otherwise the specified default value is returned.
        /// </summary>
        /// <param name="stMember">the member to check</param>
        /// <param name="stDefaultValue">the default value</param>
        /// <returns>the value to the attribute if specified, else the default value</returns>
        private string GetVisualElemMemberSTRINGValue(string stMember, string stDefaultValue)
        {
            string stResult = stDefaultValue;
            IVisualElemMember visNamespaceMember = _visuElem.GetVisualElemMember(stMember);
            if (null != visNamespaceMember && null != visNamespaceMember.Value)
            {
                if (visNamespaceMember.Value is string)
                {
                    return (string)visNamespaceMember.Value;
                }
            }
            return stResult;
        }
        #endregion

        #region IAlarmTableComplexElementDelegate Member

        public void Initialize(IVisualElem visualElem)
        {
            this._visuElem = visualElem;
        }

        public byte GetPriorityFrom()
        {
            return this.GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityFrom", 0);
        }

        public byte GetPriorityTo()
        {
            // By default the full byte range 0 to 255 is used, so no alarm is filtered out by
            // priority.
            return this.GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityTo", 255);
        }

        public string GetAlarmGroups()
        {
            // The default is null, not ALL_VALUE, when no groups are set.
            return this.GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmGroups", null);
        }

        public string GetAlarmClasses()
        {
            return this.GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmClasses", GetAllValue());
        }

        public string GetFilterCriterion()
        {
            return this.GetVisualElemMemberSTRINGValue("GeneralTableConfiguration.FilterCriterion", string.Empty);
        }
        
        public IMetaObjectStub GetApplication(Guid gdApplication, int iProjectHandle)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
        }

        public string GetAllValue()
        {
            return AlarmTableComplexElementDelegate.ALL_VALUE;
        }

        public int GetMaximumNumberOfVisibleRows()
        {
            int iResult = 0;

            short asRowHeight = this.GetVisualElemMemberIntValue("GeneralTableConfiguration.RowHeight", 0);

            // A row height of 0 or less, or a missing one, gives 0 rows and avoids dividing by
            // zero.
            if (0 < asRowHeight)
            {
                float fAsRowHeight = asRowHeight;

                float fHeightElement = this.GetVisualElemMemberIntValue("m_StaticPosition.iHeight", 0);

                // Partial rows count as full. For example, height 105 with row height 20 gives
                // 5.25, rounded up to 6, and 5 if the header is shown. A height of 0 gives 0, or
                // -1 with a header.
                float fNumOfRows = fHeightElement / fAsRowHeight;
                // Round to next auto integer
                iResult = (int)Math.Ceiling(fNumOfRows);

                // check whether we must show the columns
                if (this.GetVisualElemMemberBoolValue("GeneralTableConfiguration.ShowColumnHeader", false))
                {
                    --iResult;
                }
            }

            return iResult ;
        }

        public string GetAlarmConfigurationContainingApplication()
        {
            return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(_visuElem);
        }

        public IMetaObjectStub GetAlarmConfigurationContainingApplication(IMetaObject moVisu)
        {
            return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(moVisu, _visuElem);

        }
        #endregion
    }
}
