using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;
using PELTELOR.ElreVia.VisualElem.Trend;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;

using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
namespace PELTELOR.ElreVia.VisualElem.Trend
{
	/// <summary>
	/// Provides AdditionalYAxes and a default YAxis description for a VisuElemTrend.
	/// </summary>
	internal sealed class TrendAdditionalYAxesProvider : IAdditionalYAxesProvider
	{
		#region Private fields

		/// <summary>Holds a project handle.</summary>
		private int _iProjectHandle;

		/// <summary>Holds an application guid.</summary>
		private Guid _gdApplication;
		
		/// <summary>
		/// Holds all IAxisSetting used as an additional Yaxis.
		/// </summary>
		private IAxisSettings[] _additionalYAxes;

		/// <summary>
		/// Holds the default Y-Axis description (all visualization's Yaxis descriptions contatenated).
		/// </summary>
		private string _stDefaultYAxisDescription;

		/// <summary>
		/// Holds a <see cref="VariableSettingsControlController">VariableSettingsControlController</see>.
		/// </summary>
		private VariableSettingsControlController _variableSettingsControlController;

		/// <summary>
		/// Holds a <see cref="ApplicationConfigurationEvaluator">ApplicationConfigurationEvaluator</see>.
		/// </summary>
		private ApplicationConfigurationEvaluator _applicationConfigurationEvaluator;

		#endregion

		#region Initalization
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TrendAdditionalYAxesProvider"/> class.
		/// </summary>
		/// <param name="packet">Holds an ITraceMgrPacket.</param>
		/// <param name="iProjectHandle">The Project's handle.</param>
		/// <param name="gdApplication">The Application's guid.</param>
		/// <param name="variableSettingsControlController">The controller responsible for the axis panel.</param>
		internal TrendAdditionalYAxesProvider(ITraceMgrPacket packet, int iProjectHandle, Guid gdApplication, VariableSettingsControlController variableSettingsControlController)
		{
			_variableSettingsControlController = variableSettingsControlController;
			_iProjectHandle = iProjectHandle;
			_gdApplication = gdApplication;
			_applicationConfigurationEvaluator = new ApplicationConfigurationEvaluator();

			// The axes are collected once here, and again whenever a visualization object of this
			// project changes.
			DetermineAdditionalYAxes();

			// register for object modified events
			APEnvironment.ObjectMgr.ObjectModified += OnObjectMgr_ObjectModified;
		}

		#endregion
		
		#region Utility methods

		/// <summary>
		/// Determines the additional y axes.
		/// </summary>
		private void DetermineAdditionalYAxes()
		{
			// All instances of IVisualObject
			List<IObject> visualObjects = APEnvironment.ObjectMgrUtilities.
				GetAllObjects(_iProjectHandle, typeof(IVisualObject));
			
			List<IAxisSettings> additionalYAxes = new List<IAxisSettings>();
			List<IAxisSettings> commonYAxes = new List<IAxisSettings>();

			if (visualObjects != null)
			{
				foreach (IObject obj in visualObjects)
				{
					// The cast is safe only because GetAllObjects was asked for IVisualObject
					// instances.
					IVisualObject visu = (IVisualObject)obj;
					// All VisuElems in visu
					foreach (IVisualElem element in visu.VisualElemList)
					{
						// Both the element name and the type name must match exactly; other chart
						// elements are ignored.
						if (element.ElementName.Equals("Trend")
							&& element.TypeName.Equals("VisuFbElemTrend"))
						{
							// Should be the application
							IMetaObjectStub meta = _applicationConfigurationEvaluator.
								GetDataContainingApplication(obj.MetaObject, element);

							// Only trends whose data lives in this dialog's application contribute
							// axes; trends of other applications in the same project are skipped.
							if (meta != null && _gdApplication.Equals(meta.ObjectGuid))
							{
								// The trend belonging to the visualization's application
								// We need the Trace member for creating the additional Y Axes.
								IVisualElemMember member = element.GetVisualElemMember("Trace");
								if (member != null && member.Value is ITraceMgrPacketContainer)
								{
									ITraceMgrPacketContainer container = (ITraceMgrPacketContainer)member.Value;
									IDiagramSettings4 diagramSettings = container.Packet.Appearance.Diagram as IDiagramSettings4;
									if (diagramSettings != null)
									{
										// Packets whose diagram is not IDiagramSettings4 still
										// give their common Y axis below, but no additional axes.
										additionalYAxes.AddRange(diagramSettings.AdditionalYAxes);
									}

									commonYAxes.Add(container.Packet.Appearance.YAxisCommon);
								}
							}
						}
					}
				}
			}

			// Stays null, not empty, when no common axis draws a non-empty description.
			_stDefaultYAxisDescription = null;
			foreach (IAxisSettings axisSetting in commonYAxes)
			{
				if (axisSetting.DrawDescription && !string.IsNullOrEmpty(axisSetting.Description))
				{
					if (_stDefaultYAxisDescription == null)
					{
						_stDefaultYAxisDescription = axisSetting.Description;
					}
					else
					{
						// Descriptions are joined in discovery order, e.g. "Temp" and "Pressure"
						// give "Temp / Pressure"; duplicates are kept.
						_stDefaultYAxisDescription = string.Format("{0} / {1}", _stDefaultYAxisDescription, axisSetting.Description);
					}
				}
			}

			_additionalYAxes = additionalYAxes.ToArray();
		}

		#endregion

		#region Public methods
		
		/// <summary>
		/// Gets the default YAxis description.
		/// </summary>
		/// <returns>Default YAxis description.</returns>
		public string GetDefaultYAxisDescription()
		{
			return _stDefaultYAxisDescription;
		}

		/// <summary>
		/// Gets a list of variable y axis settings for additional axes.
		/// </summary>
		/// <returns>List of variable y axis settings.</returns>
		public IAxisSettings[] GetAdditionalYAxes()
		{
			List<IAxisSettings> axisSettings = new List<IAxisSettings>();

			Dictionary<string, object> alreadyAddedDescriptions = new Dictionary<string, object>();
			for (int i = 0; i < _additionalYAxes.Length; i++)
			{
				string stDescription = string.Empty;
				// Axes without a drawn, non-empty description are left out of the result entirely.
				if (_additionalYAxes[i].DrawDescription && !string.IsNullOrEmpty(_additionalYAxes[i].Description))
				{
					stDescription = _additionalYAxes[i].Description;
				}

				if (!string.IsNullOrEmpty(stDescription))
				{
					// Only the first axis for each description is kept, so two trends with a
					// "Speed" axis show it once; the comparison is case-sensitive.
					if (!alreadyAddedDescriptions.ContainsKey(stDescription))
					{
						axisSettings.Add(_additionalYAxes[i]);
						alreadyAddedDescriptions.Add(stDescription, null);
					}
				}
			}

			return axisSettings.ToArray();
		}
		
		/// <summary>
		/// Called by this instance before the hosting dialog closes.
		/// </summary>
		public void BeforeClose()
		{
			APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgr_ObjectModified;
		}

		#endregion

		#region Events Objectmanager
		
		/// <summary>
		/// Occurs when a <see cref="IObject" /> has been modified.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs"/> instance containing the event data.</param>
		private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			// only for visu objects of the hosting project
			if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType) && _iProjectHandle == e.ProjectHandle)
			{
				DetermineAdditionalYAxes();

				// The panel is refreshed from the newly collected axes, synchronously on the
				// event's thread.
				_variableSettingsControlController.ShowAdditionalYAxes();
			}
		}
		#endregion
	}
}
