using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.TraceObject;

using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.ContentProvider
{
	/// <summary>
	/// Supplies the diff-tree snippet for one trace packet: trigger, task, condition, flags and
	/// appearance settings, and collects accepted value changes until Finish.
	/// </summary>
	[TypeGuid("{60B857A3-520F-442C-8FDF-572FCD1EC806}")]
	internal sealed class TraceMgrPacketDiffContentProvider : IDiffGenericSnippetProvider
     {
		#region Members

		private IDiffGenericContentProviderBase			_parent;
		/// <summary>
		/// Holds value modifications accepted during one diff session; they are written back to the
		/// object only in Finish with commit set.
		/// </summary>
		private readonly IDiffGenericModificationsTable	_modifications;

		#endregion

		#region Construction

		public TraceMgrPacketDiffContentProvider()
		{
			_modifications = APEnvironment.CreateDiffModificationsTable();
		}		

		#endregion

		#region Methods

		private Icon	GetIcon					(string stIconName)	
		{
			var	rm	= APEnvironment.Engine.ResourceManager;		
			// The icon name is inserted into a fixed embedded-resource path, so "VarSmall"
			// resolves to the VarSmall.ico resource looked up relative to this type.
			Icon	icon	= rm.GetIcon(GetType(), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));	
			return	icon;
		}

		/// <summary>
		/// Appends one titled subtree for an axis below parentNode. Scale mode, min, max and range
		/// appear only when bShowAxisScaleMode is set, and draw description and description only
		/// when bAddDescription is set. Colour, font, draw grid and grid colour are always added.
		/// The fixed-spacing entries additionally need the settings to implement IAxisSettings2.
		/// </summary>
		void	AddAxisSettings			(ParentDiffNode parentNode, IAxisSettings axisSettings, string stRootNodeText, 
										bool bAddDescription, bool bShowAxisScaleMode, bool bShowAxisFixedDistance,
										IAxisSettingsAssignmentDescription axisSettingsAssignmentDescription)
		{
			// Both casts may yield null for older settings objects; each one only gates the
			// entries that need the wider interface.
			IAxisSettings2	axisSettings2	= axisSettings as IAxisSettings2;
			IAxisSettings3	axisSettings3	= axisSettings as IAxisSettings3;
		
			TitledDiffNode	titleNode	= new TitledDiffNode(this, stRootNodeText, null);
			parentNode.AddChild(titleNode);

			TitledDiffNode	newNode	= null;

			if (bShowAxisScaleMode)
			{
				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsScaleMode_Text, null);
				titleNode.AddChild(newNode);

				newNode.AddChild(new EditableDiffNode(this, axisSettings.Mode, ConfigurationEntry.Mode, axisSettingsAssignmentDescription));

				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsMinimum_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings.MinVal, ConfigurationEntry.MinVal, axisSettingsAssignmentDescription));

				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsMaximum_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings.MaxVal, ConfigurationEntry.MaxVal, axisSettingsAssignmentDescription));

				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsRange_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings.Range, ConfigurationEntry.Range, axisSettingsAssignmentDescription));
			}
			
			if (bAddDescription)
			{
				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsDrawDescription_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new BoolEditableDiffNode(this, axisSettings.DrawDescription, ConfigurationEntry.DrawDescription, axisSettingsAssignmentDescription));
				
				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsDescription_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings.Description, ConfigurationEntry.Description, axisSettingsAssignmentDescription));
				

			}

			Color	tmpColor	= axisSettings.Color;
			// The axis colour entry never carries a style colour; it is passed as null together
			// with ConfigurationEntry.Undefined, unlike the grid colour further down.
			INamedStyleColor	styleColor	= null;
			newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsColor_Text, null);
			titleNode.AddChild(newNode);
			newNode.AddChild(new ColorEditableDiffNode(this, tmpColor, ConfigurationEntry.Color, styleColor, ConfigurationEntry.Undefined, axisSettingsAssignmentDescription));

			// A null style font is passed through when the settings do not implement
			// IAxisSettings3.
			INamedFontDescription	styleFont	= null;
			if (axisSettings3 != null)
			{
				styleFont	= axisSettings3.StyleFont;
			}
			newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsFont_Text, null);
			titleNode.AddChild(newNode);
			newNode.AddChild(new FontDescEditableDiffNode(this, axisSettings.Font, null,styleFont, axisSettingsAssignmentDescription));


			newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsDrawGrid_Text, null);
			titleNode.AddChild(newNode);
			newNode.AddChild(new BoolEditableDiffNode(this, axisSettings.DrawGrid, ConfigurationEntry.DrawGrid, axisSettingsAssignmentDescription));

			tmpColor	= axisSettings.GridColor;
			styleColor	= null;
			if (axisSettings3 != null)
			{
				styleColor	= axisSettings3.GridStyleColor;
			}
			newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsGridColor_Text, null);
			titleNode.AddChild(newNode);
			newNode.AddChild(new ColorEditableDiffNode(this, tmpColor, ConfigurationEntry.GridColor, styleColor, ConfigurationEntry.GridStyleColor, axisSettingsAssignmentDescription));

			// Both conditions must hold: a caller asking for fixed distance still gets nothing if
			// the settings lack IAxisSettings2.
			if (axisSettings2 != null && bShowAxisFixedDistance)
			{
				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsFixedSpacing_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings2.TickMarkFixedSpacing, ConfigurationEntry.TickMarkFixedSpacing, axisSettingsAssignmentDescription));

				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsFixedDistance_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings2.TickMarkFixedDistance, ConfigurationEntry.TickMarkFixedDistance, axisSettingsAssignmentDescription));

				newNode	= new TitledDiffNode(this, Strings.CompareTraceAxisSettingsFixedSubdivisions_Text, null);
				titleNode.AddChild(newNode);
				newNode.AddChild(new EditableDiffNode(this, axisSettings2.TickMarkFixedSubdivisions, ConfigurationEntry.TickMarkFixedSubdivisions, axisSettingsAssignmentDescription));
			}
		}
		#endregion

		#region IDiffGenericContentProvider Implementation

		/// <summary>
		/// Determines the parent content provider (as in our tree) of this content provider
		/// </summary>
		public IDiffGenericContentProviderBase Parent {get {return _parent;} set {_parent = value;} }

		/// <summary>
		/// Builds a generic diff tree for the listener
		/// </summary>
		/// <param name="obj">Object being currently analyzed</param>
		/// <param name="ctx">Generic information (how the snippet is to be interpreted, e.g.) we be build/analyzed</param>
		/// <returns>Root of the generic diff tree</returns>
		public IDiffGenericNode	GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{							
			// The cast throws InvalidCastException if the context is not a packet snippet context,
			// so callers must always pass that type.
			ITraceMgrPacketDiffGenericSnippetContext	snippetCtx	= (ITraceMgrPacketDiffGenericSnippetContext)ctx;
			ITraceMgrPacket								packet		= snippetCtx.Packet;
			  
			// This root is returned even when neither section is enabled, and is then an empty
			// titled node.
			TitledDiffNode packetNode	= new TitledDiffNode(this, Strings.CompareTracePacket_Text, null);

			TitledDiffNode	tmpNode	= null;

			if (snippetCtx.ShowPacket)
			{
				if (snippetCtx.ShowTrigger)
				{
					TitledDiffNode triggerNode = new TitledDiffNode(this, Strings.CompareTraceTrigger_Text, null);
					packetNode.AddChild(triggerNode);

					tmpNode = new TitledDiffNode(this, Strings.CompareTraceVariable_Text, GetIcon("VarSmall"));	
					triggerNode.AddChild(tmpNode);

					tmpNode.AddChild(new EditableDiffNode(this, packet.TriggerVariable, ConfigurationEntry.TriggerVariable, (Icon)null));

					tmpNode = new TitledDiffNode(this, Strings.CompareTraceTriggerEnabled_Text, null);
					triggerNode.AddChild(tmpNode);	
					// Enabled is derived rather than stored: the trigger counts as enabled
					// whenever its edge is anything other than TriggerEdge.None.
					BoolEditableDiffNode	boolEditNode	= new BoolEditableDiffNode(this, packet.TriggerEdge != TriggerEdge.None, ConfigurationEntry.TriggerEnabled);
					// The attribute marks this node so that CanAcceptSingle refuses it; it can
					// only change together with the edge it is derived from.
					boolEditNode.AddAttribute(EditableDiffNode.ATTRIBUTE_TRIGGER_ENABLED);
					tmpNode.AddChild(boolEditNode);

					tmpNode = new TitledDiffNode(this, Strings.CompareTraceTriggerEdge_Text, null);			
					triggerNode.AddChild(tmpNode);
					tmpNode.AddChild(new EditableDiffNode(this, packet.TriggerEdge, ConfigurationEntry.TriggerEdge, Common.Utils.GetIcon(packet.TriggerEdge)));
				
					tmpNode = new TitledDiffNode(this, Strings.CompareTracePostTriggerSamples_Text, null);
					triggerNode.AddChild(tmpNode);
					tmpNode.AddChild(new EditableDiffNode(this, packet.PostTriggerSamples, ConfigurationEntry.PostTriggerSamples, (Icon)null));

					tmpNode	= new TitledDiffNode(this, Strings.CompareTraceTriggerLevel_Text, null);
					triggerNode.AddChild(tmpNode);
					tmpNode.AddChild(new EditableDiffNode(this, packet.TriggerLevel, ConfigurationEntry.TriggerLevel, (Icon)null));
				}

				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceTask_Text, GetIcon("TaskSmall"));
				packetNode.AddChild(tmpNode);
				tmpNode.AddChild(new EditableDiffNode(this, packet.TaskName, ConfigurationEntry.TaskName, (Icon)null));

				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceRecordCondition_Text, GetIcon("VarSmall"));
				packetNode.AddChild(tmpNode);
				tmpNode.AddChild(new EditableDiffNode(this, packet.Condition, ConfigurationEntry.Condition, (Icon)null));

				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceComment_Text, null);
				packetNode.AddChild(tmpNode);
				tmpNode.AddChild(new EditableDiffNode(this, packet.Comment, ConfigurationEntry.Comment, (Icon)null));

				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceMicroseconds_Text, null);
				packetNode.AddChild(tmpNode);
				// The microseconds entry shows a single flag bit; for example, flags holding only
				// Autostart give false here.
				tmpNode.AddChild(new BoolEditableDiffNode(this, (packet.PacketFlags & PacketFlags.MicroSeconds) != 0, ConfigurationEntry.Microseconds));

				if(snippetCtx.ShowAutostart )
				{
					tmpNode	= new TitledDiffNode(this, Strings.CompareTraceAutostart_Text, null);
					packetNode.AddChild(tmpNode);
					tmpNode.AddChild(new BoolEditableDiffNode(this, (packet.PacketFlags & PacketFlags.Autostart) != 0, ConfigurationEntry.Autostart));		
				}
			
				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceEveryNCycles_Text, null);
				packetNode.AddChild(tmpNode);
				tmpNode.AddChild(new EditableDiffNode(this, packet.EveryNCycles, ConfigurationEntry.EveryNCycles, (Icon)null));

				ITraceMgrPacket2	packet2	= packet as ITraceMgrPacket2;
				// Shown only when the packet implements ITraceMgrPacket2 and the context asks for
				// it.
				if (packet2 != null && snippetCtx.ShowAdditionalRuntimeBuffer)
				{
					tmpNode	= new TitledDiffNode(this, Strings.CompareTraceAdditionalBuffer_Text, null);
					packetNode.AddChild(tmpNode);
					tmpNode.AddChild(new EditableDiffNode(this, packet2.AdditionalRuntimeBufferForNMilliseconds, ConfigurationEntry.AdditionalRuntimeBufferForNMilliseconds, (Icon)null));
				}
			}

			if (snippetCtx.ShowAppearanceSettings)
			{
				TitledDiffNode	optionsNode	= new TitledDiffNode(this, Strings.CompareTraceAppearance_Text, null);

				// With the packet section hidden, the appearance node itself becomes the returned
				// root, so the otherwise empty packet node is dropped.
				if (snippetCtx.ShowPacket)
				{
					packetNode.AddChild(optionsNode);
				}
				else
				{
					packetNode	= optionsNode;
				}

				IAppearanceSettings appearanceSettings	= packet.Appearance;
				// The X axis gets a description created with true and the common Y axis one
				// created with false. The order matters because the variable is reassigned between
				// the two calls.
				IAxisSettingsAssignmentDescription	axisSettingsAssignmentDescription	= AssignmentDescriptionFactory.Instance.CreateAxisSettingsAssignmentDescription(true);

				AddAxisSettings(optionsNode, appearanceSettings.TimeAxis, Strings.CompareTraceAxisSettingsX_Text, false, snippetCtx.ShowXAxisScaleMode, snippetCtx.ShowXAxisFixedDistance, axisSettingsAssignmentDescription);

				axisSettingsAssignmentDescription	= AssignmentDescriptionFactory.Instance.CreateAxisSettingsAssignmentDescription(false);

				// The common Y axis always shows description, scale mode and fixed distance,
				// whatever the context flags say.
				AddAxisSettings(optionsNode, appearanceSettings.YAxisCommon, Strings.CompareTraceAxisSettingsYCommon_Text, true, true, true, axisSettingsAssignmentDescription);

				IDiagramSettings	diagramSettings	= appearanceSettings.Diagram;
				IDiagramSettings2	diagramSettings2	= diagramSettings as IDiagramSettings2;
				IDiagramSettings3	diagramSettings3	= diagramSettings as IDiagramSettings3;
				IDiagramSettings4	diagramSettings4	= diagramSettings as IDiagramSettings4;

				TitledDiffNode	diagramNode	= new TitledDiffNode(this, Strings.CompareTraceDiagramSettingsDiagram_Text, null);
				optionsNode.AddChild(diagramNode);

				// IDiagramSettings4 takes precedence: its DrawBackground entry replaces the older
				// UseBgColor flag, and only one of the two is shown.
				if(diagramSettings4 != null)
				{
					tmpNode	= new TitledDiffNode(this, Strings.CompareTraceDiagramSettingsBackground_Text, null);
					diagramNode.AddChild(tmpNode);
					tmpNode.AddChild(new EditableDiffNode(this, diagramSettings4.DrawBackground, ConfigurationEntry.DrawBackground));
				}
				else if(diagramSettings2 != null)
				{
					tmpNode	= new TitledDiffNode(this, Strings.CompareTraceDiagramSettingsUseBackgroundColor_Text, null);
					diagramNode.AddChild(tmpNode);
					tmpNode.AddChild(new BoolEditableDiffNode(this, diagramSettings2.UseBgColor, ConfigurationEntry.UseBgColor));
				}
			
				System.Drawing.Color	tmpColor	= diagramSettings.BgColor;
				INamedStyleColor		styleColor	= null;
				if (diagramSettings3 != null)
				{
					styleColor	= diagramSettings3.BgStyleColor;
				}
				tmpNode	= new TitledDiffNode(this, Strings.CompareTraceDiagramSettingsBackgroundColor_Text, null);
				diagramNode.AddChild(tmpNode);
				tmpNode.AddChild(new ColorEditableDiffNode(this, tmpColor, ConfigurationEntry.BgColor, styleColor, ConfigurationEntry.BgStyleColor, null));

			}

			return packetNode;
		}

		/// <summary>
		/// Determines whether the given selection pair (tree nodes) refers to a single node on the left and right side of the content
		/// provider, respectively, requested from its parent content provider and referring to a descendant snippet of the one providing
		/// .this provider.
		/// Deriving classes will evaluate this selection pair and eventually perform the necessary modification, and/or mark the selection as processed.
		/// Note, that multi node selections will never be passed to this method - except if overridden by the underlying implementation class.
		/// </summary>
		/// <param name="selection">Selection of the tree</param>
		/// <returns>true - whether the given selection pair could be accepted; false - otherwise.</returns>
		public bool CanAcceptSingle	(IDiffGenericNodePair selection)
		{
			// Nodes present on only one side cannot be taken over as a single value.
			if (selection.Left == null || selection.Right == null)
			{
				return false;
			}

			IDiffGenericNodeWithAttribute withAttr	= selection.Left as IDiffGenericNodeWithAttribute;

			// The derived trigger-enabled node is refused, so it is never copied on its own.
			if (withAttr != null && withAttr.HasAttribute(EditableDiffNode.ATTRIBUTE_TRIGGER_ENABLED))
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Performs the modification for the given selection pair on the left or right side of the implementation (as determined
		/// by an external, non-content provider artifact)
		/// </summary>
		/// <param name="selection">Selection of the tree</param>
		/// <returns>true - whether the changes could successfully be performed; false - otherwise</returns>
		public bool AcceptSingle	(IDiffGenericNodePair selection)
		{
			if (selection.Left == null || selection.Right == null)
			{
				return false;
			}
			
			// The change is only recorded here and reaches the object in Finish. This method
			// always reports false, even after recording.
			_modifications.AcceptValueModification(selection);
			return false;
		}

		#endregion

  
		#region IDiffGenericSnippetProvider Members

		/// <summary>
		/// Performs cleanup after 'Finish'ing the 'diff session'; the given object has been altered in the meantime; the information about the
		/// original source and any changes are for post processing by the provider - they are kept in the diff provider between GetTree and
		/// Finish calls and are otherwise ignored by the diff framework
		/// </summary>
		/// <param name="obj">Object being currently analyzed</param>
		/// <param name="commit">true - commit the pending changes, false - discard the pending changes</param>
		public void		Finish					(IObject obj, bool commit)
		{
			// Nothing is assigned when the session is discarded or when no modification was
			// recorded.
			if(commit == false || IsDirty() == false)
			{
				return;
			}

			_modifications.AssignModifications(obj);
		}

		/// <summary>
		/// Determines whether the snippet is 'dirty'; (true - the snippet has been altered (among others)
		/// false - otherwise)
		/// </summary>
		/// <returns>true - the snippet has been altered, false otherwise</returns>
		public bool		IsDirty					()
		{
			return _modifications.IsDirty();
		}
		#endregion
	}

}
