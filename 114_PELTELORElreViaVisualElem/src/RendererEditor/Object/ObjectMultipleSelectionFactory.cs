/*
 * Reads the alarm group or alarm class names that a data source offers, so they can be shown for
 * multiple selection. DataSourceMultipleSelectionProvider finds the application's global variable
 * list named after the data source and looks up one array variable in its signature. It turns each
 * literal in that variable's initializer into a DataSourceMultipleSelectionItem, which carries
 * only the name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
	internal sealed class DataSourceMultipleSelectionItem : IMultipleSelectionItem
	{
		private string _stName;

		internal DataSourceMultipleSelectionItem(string stName)
		{
			_stName = stName;
		}

		#region IMultipleSelectionItem Members

		public string Name
		{
			get { return _stName; }
		}

		#endregion
	}

	internal sealed class DataSourceMultipleSelectionProvider : IMultipleSelectionProvider
	{
		private string _stDataSource;
		private string _stApplication;
		private string _stRequiredFeature;
		private Type _typeForDialog;
		private List<IMetaObjectStub> _mosApplObjects;

		internal DataSourceMultipleSelectionProvider(string stDataSource, string stApplication, string stRequiredFeature, Type typeForDialog, List<IMetaObjectStub> mosApplObjects)
		{
			_stDataSource = stDataSource;
			_stApplication = stApplication;
			_stRequiredFeature = stRequiredFeature;
			_typeForDialog = typeForDialog;
			_mosApplObjects = mosApplObjects;
		}

		#region IMultipleSelectionProvider Members

		public ICollection<IMultipleSelectionItem> GetSelectableItems()
		{
			List<IMultipleSelectionItem> lstRetVal = new List<IMultipleSelectionItem>();
			// Any lookup that does not give exactly one match, whether for the application, the
			// object named "<data source>Constants" or its signature, ends with an empty list.
			if (null != _mosApplObjects && 1 == _mosApplObjects.Count)
			{
				IMetaObjectStub mosAppl = _mosApplObjects[0];
				string stGVLNameForConstants = string.Format("{0}Constants", _stDataSource);
				Guid[] arrGuidObjConstGVL = APEnvironment.ObjectMgr.GetAllObjects(mosAppl.ProjectHandle, stGVLNameForConstants);
				if (null != arrGuidObjConstGVL && 1 == arrGuidObjConstGVL.Length)
				{
					IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(mosAppl.ProjectHandle, arrGuidObjConstGVL[0]);
					if (typeof(IGVLObject).IsAssignableFrom(metaobject.Object.GetType()))
					{
						IPreCompileContext ipcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosAppl.ObjectGuid);
						ISignature[] arrSig = ipcc.FindSignature(stGVLNameForConstants);
						if (null != arrSig && 1 == arrSig.Length)
						{
							string stCategory = string.Empty;
							// Only the feature "Alarms" maps to a category; any other feature
							// leaves the category empty.
							switch (_stRequiredFeature)
							{
								case "Alarms":
									stCategory = "AlarmConfiguration";
									break;
							}
							string stMemberToSearch = string.Empty;
							// The dialog type picks the member: alarm class types give
							// AlarmClasses, alarm group types give AlarmGroups, and anything else
							// gives an empty member name.
							if (typeof(IAlarmClassObject).IsAssignableFrom(_typeForDialog))
							{
								stMemberToSearch = "AlarmClasses";
							}
							else if (typeof(IAlarmGroupObject).IsAssignableFrom(_typeForDialog))
							{
								stMemberToSearch = "AlarmGroups";
							}
							// Example: application PLC1, feature Alarms and an alarm class dialog
							// give the variable name PLC1__AlarmConfiguration__AlarmClasses.
							string stVarToSearch = string.Format("{0}__{1}__{2}", _stApplication, stCategory, stMemberToSearch);
							bool bFound = false;
							int i = 0;
							IVariable[] arrVariables = arrSig[0].All;
							// Case-insensitive linear search on the declared names; when a match
							// is found, i stays at the matching index and is reused below.
							while (false == bFound && i < arrVariables.Length)
							{
								bFound = stVarToSearch.Equals(arrVariables[i].OrgName, StringComparison.InvariantCultureIgnoreCase);
								if (false == bFound)
								{
									++i;
								}
							}
							if (bFound)
							{
								IArrayInitialization arrInit = arrVariables[i].Initial as IArrayInitialization;
								IExpression[] arrInitValues = arrInit.InitValues;
								if (null != arrInitValues)
								{
									for (i = 0; i < arrInitValues.Length; ++i)
									{
										// Only literal init values become items; other expressions
										// are skipped.
										ILiteralExpression literal = arrInitValues[i] as ILiteralExpression;
										if (null != literal)
										{
											lstRetVal.Add(new DataSourceMultipleSelectionItem(literal.StringValue));
										}
									}
								}
							}
						}
					}
				}
			}
			return lstRetVal;
		}

		#endregion
	}
}
