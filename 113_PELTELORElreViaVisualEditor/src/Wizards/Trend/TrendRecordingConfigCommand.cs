/*
 * For the trend element selected in the open visual editor, finds the trend recording object it
 * names and opens it in its default editor. ExecuteBatch follows a chain: the trend's "Trace"
 * member gives the trace manager container, a configuration evaluator gives the application
 * holding the trend's data, and the "m_sTrendRecording" member gives the recording's name. It then
 * scans every trend recording stub in the project for one with that name under that application.
 * If any link in the chain is missing, nothing opens. The object manager utilities are created
 * lazily and shared through a static field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using static PELTELOR.ElreVia.Core.SystemInstances;

using PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	[TypeGuid("{0CADCA12-2CBE-435D-BB5A-51E7BD41ABEE}")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_cmd_trend_edit_trend_recording.htm")]
	public sealed class TrendRecordingConfigCommand : CmpTraceMgrUsingElementConfigCommand
	{
        private static readonly String[] BATCH_COMMAND = new String[] { "visual", "trendrecordingconfig" };

        private static readonly Guid GUID_APPLICATION_CONFIGURATION_EVALUATOR = new Guid("{A5C89243-982C-48A0-A732-871B6E664B87}");
		/// <summary>
		/// Shared by all instances and created on first use by the property below.
		/// </summary>
		private static IObjectManagerUtilities3 s_ObjectManagerUtilities;
		private static IObjectManagerUtilities3 ObjectManagerUtilities
		{
			get
			{
				if (s_ObjectManagerUtilities == null)
				{
					// This is a direct cast, so a component without IObjectManagerUtilities3
					// throws here. A null result stays null, and the next access tries again.
					s_ObjectManagerUtilities = (IObjectManagerUtilities3)ComponentManager.Singleton.CreateInstance(GUID_OBJECT_MANAGER_UTILITIES);
				}
				
				return s_ObjectManagerUtilities;
			}
		}
		public override String[] BatchCommand { get { return BATCH_COMMAND; } }

		public override Icon SmallIcon
        {
            get { return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TrendRecordingSmall.ico"); }
        }
        
		protected override VisualElem.IVisualElem8 GetVisualElemToConfigure(VisualEditor editor)
		{
			int nCurrentlySelectedTrendIndex = 0;

			return editor.GetCurrentlySelectedTrend(out nCurrentlySelectedTrendIndex);
		}
		
        public override String Name
        {
            get { return Strings.TrendConfigTrendRecording_Name; }
		}
		
		public override void ExecuteBatch(string[] arguments)
		{
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			VisualElem.IVisualElem8 visualElem = GetVisualElemToConfigure(visualEditor);
			
			if (visualElem != null)
			{
				// Get Trace Manager.
				VisualElem.IVisualElemMember member = visualElem.GetVisualElemMember("Trace");
				// A missing member or a member with no value ends the command without doing
				// anything.
				if (member != null && member.Value != null)
				{
					VisualElem.ITraceMgrPacketContainer traceMgrPacketContainer = member.Value as VisualElem.ITraceMgrPacketContainer;
					if (traceMgrPacketContainer != null)
					{
						// 1) Get the application (-> containing our trend-visu).
						IMetaObject moVisu = visualEditor.GetObjectToRead();
			            VisualElem.IApplicationConfigurationEvaluator appConfigurationEvaluator = ComponentManager.Singleton.CreateInstance(GUID_APPLICATION_CONFIGURATION_EVALUATOR) as VisualElem.IApplicationConfigurationEvaluator;
                        Core.Objects.IMetaObjectStub applicationMetaObjectStub = appConfigurationEvaluator.GetDataContainingApplication(moVisu, traceMgrPacketContainer.Element);

                        // 2) Get member 'm_sTrendRecording' from trend-element
                        string stTrendRecording = null;
                        // The same variable is reused for the name member. Elements without this
                        // member leave the name null, which skips the search.
                        member = visualElem.GetVisualElemMember("m_sTrendRecording");
                        if (member != null) //backwards compatibility (system-Trendrecording-Elements modify its packet value)
                        {
                            stTrendRecording = member.Value as String;
                        }
					
                        // 3) New Sys_TRegList supports multiple trend-recordings -> find correct one
                        if (!string.IsNullOrEmpty(stTrendRecording) && applicationMetaObjectStub != null)
                        {
                            //   find all TrendRecordings below the selected application
                            List<Core.Objects.IMetaObjectStub> alTrendRecordings = ObjectManagerUtilities.GetAllMetaObjectStubs(moVisu.ProjectHandle, typeof(TrendRecordingObjects.ITrendRecordingObject2));
                            // A null list from the object manager means nothing is opened.
                            if (alTrendRecordings != null)
                            {
                                //   for each available trend-recording ...
								IMetaObjectStub metaObjectStub = null;
								bool bFound = false;
								int i = 0;
								// A name match alone does not count. The stub must also have the
								// application as a parent, since several applications can hold
								// recordings with the same name. For example, with R1 under AppX
								// at index 0 and R1 under AppY at index 1, looking for R1 in AppY:
								// index 0 matches the name but fails HasParent, index 1 passes,
								// and the loop ends with i = 1.
								int iLength = alTrendRecordings.Count;
								while (!bFound && i < iLength)
                                {
									metaObjectStub = alTrendRecordings[i];
									// string.Equals(string) is an ordinal, case-sensitive
									// comparison, so the name must match exactly.
									if (metaObjectStub.Name.Equals(stTrendRecording))
                                	{
										// ... find a matching one...
										bFound = ObjectManagerUtilities.HasParent(metaObjectStub, applicationMetaObjectStub);
									}
									
									//   ... and stop on first matching parent
									if (!bFound)
									{
										i++;
									}
                                }
                                
                                // metaObjectStub still holds the last stub examined even when
                                // nothing matched, so it is used only when bFound is true.
                                if (bFound)
                                {
                                    // If found, open trend-recording
                                    var type = metaObjectStub.ObjectType;
									var embeddedTypes = metaObjectStub.EmbeddedObjectTypes;
									// The editor view factory is chosen from the object's type and
									// its embedded types, then the recording is opened with that
									// factory.
									var guidViewFactory = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
									SystemInstances.Engine.Frame.OpenEditorView(metaObjectStub, guidViewFactory, null);
								}
							}
						}
					}
				}
			}
		}		
	}	
}
