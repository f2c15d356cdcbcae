/*
 * Works out the largest number of message and latch-variable columns the alarm configuration
 * behind an alarm table element offers, and answers visibility queries against those counts.
 * Initialize must run first: it finds the application that holds the alarm configuration, then
 * takes both counts from a named data source's browse info if it can, and otherwise takes the
 * maximum over the alarm groups. IsVisible then compares the two stored counts against "Name,>=,N"
 * attribute values. The two fields are the only state shared between the calls.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel.TypeNodes;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    /// <summary>
    /// Both counts start at 0 and are set only by Initialize, so calling IsVisible before
    /// Initialize compares against 0.
    /// </summary>
    [TypeGuid("{616204A5-439C-4A80-8D64-A215B53435F4}")]
    sealed class VisuEnumAlarmDataTypeVisibilityChecker : IDynamicEnumMemberVisibilityChecker
    {
        /// <summary>
        /// Maximum number of message columns for the supported alarm configuration.
        /// </summary>
        private int _iMaxCountMessages = 0;

        /// <summary>
        /// Max count of allowed latched variables columns in any alarm of all alarm groups.
        /// </summary>
        private int _iMaxCountLatchVariables = 0;



        /// <summary>
        /// Every path either returns early with final counts or falls through to the alarm-group
        /// scan at the end.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree)
        {
            // A separate delegate instance is built from the element only to read its alarm groups
            // and to locate the application holding the alarm configuration.
            AlarmTableComplexElementDelegate complexElemDelegate = new AlarmTableComplexElementDelegate();
            complexElemDelegate.Initialize(visualElem);

            string alarmGroups = complexElemDelegate.GetAlarmGroups();
            IMetaObject metaVisu = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdVisu);
            IMetaObjectStub metaAlarmConfigurationContainingApplication = complexElemDelegate.GetAlarmConfigurationContainingApplication(metaVisu);
            //if the alarm configuration could not be found, set the visibility to the default values.
            if (null == metaAlarmConfigurationContainingApplication)
            {
                // With no such application, fixed defaults of 1 message and 2 latch variables are
                // used and both the data source and group lookups are skipped.
                _iMaxCountMessages = 1;
                _iMaxCountLatchVariables = 2;
                return;
            }

            // The toolkit is only used by the alarm-group fallback below.
            IAlarmManagerToolkit alarmMgrToolkit = APEnvironment.CreateAlarmManagerToolkit();

            // Check first, if a datasource is set and, if yes, use it.
            IVisualElemMember member = visualElem.GetVisualElemMember("m_sDatasource");
            // The member must exist and hold a value; a non-string value becomes null through the
            // cast and is then skipped by the empty check.
            if((null!= member) && (null!=member.Value))
            {
                string stDatasourceName = member.Value as string;
                if(!string.IsNullOrEmpty(stDatasourceName))
                {
                    // Try to find the given data source in the project of the given application.
                    List<IObject> datasources = APEnvironment.ObjectMgrUtilities.GetAllObjects(
                        metaAlarmConfigurationContainingApplication.ProjectHandle,
                        typeof(IDataSourcesObject), metaAlarmConfigurationContainingApplication.ObjectGuid);
                    if(null!=datasources)
                    {
                        // Only when exactly one data sources container exists under the
                        // application; zero or several containers fall through to the alarm-group
                        // scan.
                        if(1==datasources.Count)
                        {
                        // Now, the datasources are childs of the alarm configuration object.
                            datasources = APEnvironment.ObjectMgrUtilities.GetAllObjects(
                                metaAlarmConfigurationContainingApplication.ProjectHandle,
                                typeof(IDataSourceObject), datasources[0].MetaObject.ObjectGuid);
                            if (null != datasources)
                            {
                                bool bDatasourceFound=false;
                                int iIndex=0;
                                // Linear search with case-sensitive name equality; when a match is
                                // found, iIndex is left pointing at it.
                                while ((iIndex < datasources.Count) && (!bDatasourceFound))
                                {
                                    bDatasourceFound = datasources[iIndex].MetaObject.Name.Equals(stDatasourceName);
                                    if (!bDatasourceFound)
                                    {
                                        iIndex++;
                                    }
                                }
                                if (bDatasourceFound)
                                {
                                    IDataSourceObject datasource = datasources[iIndex] as IDataSourceObject;
                                    if (null != datasource)
                                    {
                                        IEnumerable<IAdditionalBrowseInfo> brwsInfo = datasource.LastAdditionalBrowseInfoResult;
                                        if (null != brwsInfo)
                                        {
                                            // The first browse-info entry that is an
                                            // IAlarmConfigInfo supplies both counts and ends
                                            // Initialize; without one, control falls through to
                                            // the group scan.
                                            foreach (IAdditionalBrowseInfo info in brwsInfo)
                                            {
                                                IAlarmConfigInfo configInfo = info as IAlarmConfigInfo;
                                                if (null != configInfo)
                                                {
                                                    _iMaxCountMessages = configInfo.CountMessages;
                                                    _iMaxCountLatchVariables = configInfo.CountLatchVariables;
                                                    return;
                                                }
                                            }                                         
                                        }
                                    }
                                }
                            }
                        }
                    }
                } 
            }

            // If datasource could not be found, determine max these values from alarm configuration.
            IAlarmGroupObject[] alarmGroupObjects;

            bool bOkay = false;
            // A non-empty error text is shown to the user, but the scan below still runs on
            // whatever groups were returned.
            string stErrorMsg = alarmMgrToolkit.DetermineAlarmGroups(alarmGroups, metaAlarmConfigurationContainingApplication,
                out alarmGroupObjects, out bOkay);
            if (!string.IsNullOrEmpty(stErrorMsg))
            {
                APEnvironment.MessageService.Error(stErrorMsg, string.Empty);
            }

            // Reset so the maxima start fresh; if no groups are returned, both stay 0 and any "N"
            // of 1 or more hides the column.
            _iMaxCountMessages = 0;
            _iMaxCountLatchVariables = 0;
            if (alarmGroupObjects != null)
            {
                for (int i = 0; i < alarmGroupObjects.Length; i++)
                {
                    IAlarm[] alarms = alarmGroupObjects[i].Alarms;
                    if (alarms != null && alarms.Length > 0)
                    {
                        // Only the first alarm of each group is read, and only if it is an
                        // IAlarm3. For example, first alarms with 2 and 3 messages give a message
                        // maximum of 3.
                        IAlarm3 alarm = alarms[0] as IAlarm3;
                        if (null != alarm)
                        {
                            _iMaxCountMessages = Math.Max(_iMaxCountMessages, alarm.CountMessages);
                            _iMaxCountLatchVariables = Math.Max(_iMaxCountLatchVariables, alarm.CountLatchVariables);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects "Name,&gt;=,N", such as "CountLatchVars,&gt;=,2". With a latch maximum of 1 that
        /// gives false; with 2 or more it gives true.
        /// </summary>
        public bool IsVisible(string stVisibleIfAttributeValue)
        {
            bool bVisible = true;
            string[] comparsionParts = stVisibleIfAttributeValue.Split(new Char[] { ',' });
            // The parts are compared without trimming, so "CountLatchVars, >=, 2" fails this test
            // and leaves the result true.
            if ((3 == comparsionParts.Length) && (">=".Equals(comparsionParts[1])))
            {
                if("CountMessageColumns".Equals(comparsionParts[0]))
                {
                    int iCountCosts = 0;
                    if(int.TryParse(comparsionParts[2], out iCountCosts))
                    {
                        bVisible = (_iMaxCountMessages >= iCountCosts);
                    }
                }
                if ("CountLatchVars".Equals(comparsionParts[0]))
                {
                    int iCountCosts = 0;
                    if (int.TryParse(comparsionParts[2], out iCountCosts))
                    {
                        bVisible = (_iMaxCountLatchVariables >= iCountCosts);
                    }
                }
            }
            // Unrecognized names, other operators or a non-integer N all leave the default of
            // visible.
            return bVisible;
        }

    }
}
