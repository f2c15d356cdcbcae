/*
 * Builds the three-column tree table (parameter, type, value) of frames whose referenced
 * visualizations changed, then derives from it the result naming which frame instances need new
 * parameters. One constructor checks the frames of a single visualization. The other scans every
 * visualization in the primary project for frames that reference any of a set of changed
 * visualizations, with one root node per referencing visualization. Both constructors run
 * AddColumns, AddNodes and FillResult in that order, because the result is read from the finished
 * node tree.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class UpdateFrameParametersModel : AbstractTreeTableModel
	{
		/// <summary>
		/// When true, AddNodes throws UpdateFrameParametersNothingToDoException if no root node was
		/// added, so construction fails.
		/// </summary>
		private bool _bThrowNothingToDo;		
		/// <summary>
		/// Set only by the multi-visualization constructor; null otherwise.
		/// </summary>
		private IMetaObjectStub[] _mosChangedVisus;		
		/// <summary>
		/// Set only by the single-visualization constructor. AddColumns chooses the value editor by
		/// whether this is null.
		/// </summary>
		private IMetaObjectStub _mosVisToUpdate;

		private UpdateFrameParametersResultInformation _result;

		// For resolving references from the editors inside the cells of the tree table
		private ObjectEntry	_searchContext;
		
		/// <summary>
		/// Shared by both public constructors; it only stores the flag, which AddNodes reads.
		/// </summary>
		private UpdateFrameParametersModel (bool bThrowNothingTodo)
		{
			_bThrowNothingToDo	= bThrowNothingTodo;
		}
		
		public UpdateFrameParametersModel (IMetaObjectStub mosVisToUpdate, bool bThrowNothingTodo) : this (bThrowNothingTodo)			
		{
			if (null == mosVisToUpdate) {
				throw new ArgumentNullException ("mosVisToUpdate");
			}
			
			_mosVisToUpdate	= mosVisToUpdate;
			// Symbols are resolved relative to the parent object of the visualization being
			// updated.
			_searchContext	= new ObjectEntry (mosVisToUpdate.ProjectHandle, mosVisToUpdate.ParentObjectGuid);
		
			AddColumns ();
			AddNodes (false);			
			// If AddNodes throws, this line is never reached and no model is returned.
			FillResult (false);
		}
		
		public UpdateFrameParametersModel (IMetaObjectStub[] mosChangedVisus, bool bThrowNothingTodo) : this (bThrowNothingTodo)
		{
			if (null == mosChangedVisus) {			
				throw new ArgumentNullException ("mosChangedVisus");
			}
			
			_mosChangedVisus	= mosChangedVisus;			
			// No single owning object is known, so the context is the primary project with an
			// empty object guid.
			_searchContext		= new ObjectEntry (SystemInstances.Engine.Projects.PrimaryProject.Handle, Guid.Empty);
			
			AddColumns ();
			AddNodes (true);
			FillResult (true);
		}	
	
		public IMetaObjectStub[] ChangedVisualizations
		{
			get
			{
				return _mosChangedVisus;
			}
		}
		
		public bool ThrowNothingTodoException
		{
			get
			{
				return _bThrowNothingToDo;
			}
		}
		
		/// <summary>
		/// Set whenever a constructor has returned, since FillResult is the last construction step.
		/// </summary>
		public UpdateFrameParametersResultInformation Result
		{
			get
			{
				System.Diagnostics.Debug.Assert (null != _result);
				
				return _result;
			}
		}
		public ObjectEntry SearchContext
		{
			get
			{
				return _searchContext;	
			}
		}
		
		private void AddColumns ()
		{
			UnderlyingModel.AddColumn (Strings.UpdateFrameParametersColum_Parameter, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, 
				TextBoxTreeTableViewEditor.TextBox, false);
				
			UnderlyingModel.AddColumn (Strings.UpdateFrameParametersColum_Vartype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, 
				TextBoxTreeTableViewEditor.TextBox, false);
			
			// The editor of the values:
			InputAssistantTextBoxTreeTableViewEditorBase assistenEditor;
			
			// If we know the object guid, we use it, otherwise we use the search context provided by 
			// UpdateFrameParametersNode* classes
			if (null != _mosVisToUpdate) {
				// A known visualization fixes the symbol context for every value cell. Otherwise
				// the shared editor finds the visualization node above the edited cell each time
				// editing starts.
				assistenEditor = new InputAssistantTextBoxTreeTableViewEditorWithObjectId (_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ObjectGuid);
			}
			else {
				assistenEditor = InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents.Singleton;
			}
		
			UnderlyingModel.AddColumn (Strings.UpdateFrameParametersColum_Varvalue, HorizontalAlignment.Left,
				ColorableLabelTreeTableViewRenderer.Singleton, 
				assistenEditor, true);
		}
		
		private void AddNodes (bool bCheckAllVisualizations)
		{		
			if (bCheckAllVisualizations) {
				AddChangedVisualizationNodes ();
			}
			else {
				AddChangedFrameNodes ();
			}
			
			// Checked after adding, so it counts only roots that were kept. Roots whose
			// constructors threw NothingToDo were never added.
			if (ThrowNothingTodoException && UnderlyingModel.Sentinel.ChildCount == 0) {
				// Now throw an exception so that the user is notified about the fact, that
				// nothing is to do, and no dlg will be shown
				throw new UpdateFrameParametersNothingToDoException ();
			}
		}
		
		private void AddChangedFrameNodes ()
		{
			// Reads the single visualization and adds one root node for each frame element found
			// in it.
			IMetaObject mo				= SystemInstances.ObjectMgr.GetObjectToRead (_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ObjectGuid);
			IVisualObject vo		    = (IVisualObject)mo.Object;
			
			foreach (IVisualElem visElem in Utilities.GetElementListFlatIfPossible (vo)) {
				if (visElem.IsFrame) {
					try {
						// A frame whose node constructor finds nothing to do is left out, and the
						// loop continues with the next frame.
						UnderlyingModel.AddRootNode (new UpdateFrameParametersFrameNode (this, null, visElem));
					}
					catch (UpdateFrameParametersNothingToDoException) {
						// No changes needed - continue so that the user can view which frames have been checked
						// after the dialog was shown -> no throw
					}
				}
			}
		}
		
		private void AddChangedVisualizationNodes ()
		{
			// Determine visualizarions that may search for the changed visualizations
			Guid[] avisus               = UpdateFrameUtils.GetAllVisualizationsInPrimaryProject (true /*bAlphabetical*/);
			int nProject				= SystemInstances.Engine.Projects.PrimaryProject.Handle;
			IProgressCallback prg		= null;
			
			try
			{
				prg = SystemInstances.Engine.StartLengthyOperation ();
				prg.Abortable = false;

				// The total is the visualization count plus one, an upper bound. TaskProgress runs
				// once after the scan and once per referencing visualization, which can be fewer.
				prg.NextTask (Strings.CheckingReferencesOfChangedVisualization, avisus.Length + 1, Strings.Unit_Visualizations);
			
				// visus referencing the changed visualizations, Key = guid of the visu, value=guids of the elements inside that visu
				Dictionary<Guid,ReferencingVisuInformation> dictReferencingVisus = new Dictionary<Guid,ReferencingVisuInformation> ();

				// All visualizations but the visualizations which have been changed
				foreach (Guid gdVisu in avisus) {

					// Each visualization in the project is read and tested against every changed
					// visualization.
					IMetaObject mo            = SystemInstances.ObjectMgr.GetObjectToRead (nProject, gdVisu);
					IVisualObject vo		  = (IVisualObject)mo.Object;

					foreach (IMetaObjectStub mosOtherVisu in _mosChangedVisus)
					{
						Guid[] aGuidsFrames;
		 			
						// A visualization that references several changed visualizations keeps one
						// entry, and its frame list grows with each match. A frame referencing two
						// changed visualizations is therefore listed twice.
						if (UpdateFrameUtils.VisualizationReferencesVisu (vo, mosOtherVisu, _searchContext, out aGuidsFrames)) {
							if (dictReferencingVisus.ContainsKey (gdVisu)) {
								dictReferencingVisus[gdVisu].AddReferencingElements (aGuidsFrames);
							}
							else {
								ReferencingVisuInformation rvi = new ReferencingVisuInformation ();
						
								rvi.metaobject = mo;
								rvi.AddReferencingElements (aGuidsFrames);
							
								dictReferencingVisus[gdVisu] = rvi;
							}
						}
					}
				}
			
				prg.TaskProgress (string.Empty);
			
				// Now add all visualizations that reference the visualization to be updated
				foreach (ReferencingVisuInformation dvisu in dictReferencingVisus.Values) {

					prg.TaskProgress (string.Empty);
				
					// Copies the collected frame guids into the array that the node constructor
					// takes.
					Guid[] li	= new Guid[dvisu.ReferencingElements.Count];
					dvisu.ReferencingElements.CopyTo (li, 0);
				
					try {
					
						// mo: Visualisierung, guids: frame-elements								
						UnderlyingModel.AddRootNode (new UpdateFrameParametersVisuNode (this, dvisu.metaobject, li));
					
					}
					catch (UpdateFrameParametersNothingToDoException) {
						// No changes needed - continue so that the user can view which visus have been checked
						// after the dialog was shown
					}
				}
			}		
			finally {
				// prg is null only if StartLengthyOperation threw. Otherwise the operation is
				// finished even when the scan throws.
				if (null != prg) {
					prg.Finish ();
				}
			}
		}
		
		
		private void FillResult (bool bCheckAllVisualizations)
		{
			// Reads the tree AddNodes just built, so this must run after it.
			ResultCollector rc = new ResultCollector (this, bCheckAllVisualizations);
			
			_result = rc.GetResult ();
		}
		
		
		/// <summary>
		/// Walks the finished tree and converts it into result objects. The path goes from roots to
		/// frame children, from frames to instance children, and from each instance to its
		/// new-interface variable root. In single mode the roots are frame nodes; in multi mode
		/// they are visualization nodes holding frames.
		/// </summary>
		private class ResultCollector
		{
			private UpdateFrameParametersModel _model;
			private bool _bCheckAllVisus;
			
			public ResultCollector (UpdateFrameParametersModel model, bool bCheckAllVisualizations)
			{
				Debug.Assert (null != model);
				
				_model	= model;
				_bCheckAllVisus = bCheckAllVisualizations;
			}
			
			public UpdateFrameParametersResultInformation GetResult ()
			{
				return new UpdateFrameParametersResultInformation (GetVisusToChange ());
			}
			
			private UpdateFrameParametersResultInformation.VisuToChange[] GetVisusToChange ()
			{
				if (_bCheckAllVisus) {
					return GetAllVisusToChange ();
				}
				else {
					return new UpdateFrameParametersResultInformation.VisuToChange[] {
						GetSingleVisuToChange ()
					};
				}
			}
			
			/// <summary>
			/// In single mode the frames are the roots, so the sentinel itself is passed as their
			/// parent.
			/// </summary>
			private UpdateFrameParametersResultInformation.VisuToChange GetSingleVisuToChange ()
			{
				IMetaObjectStub metaObjectVis					= _model._mosVisToUpdate;
				
								
				UpdateFrameParametersResultInformation.VisuToChange visuToChange 
					= new UpdateFrameParametersResultInformation.VisuToChange (
							metaObjectVis.ProjectHandle, metaObjectVis.ObjectGuid, GetFramesToChange (_model.UnderlyingModel.Sentinel));
				
				return visuToChange;				
			}
			
			private UpdateFrameParametersResultInformation.VisuToChange[] GetAllVisusToChange ()
			{
				int nCountVisus							= _model.UnderlyingModel.Sentinel.ChildCount;
				List<UpdateFrameParametersResultInformation.VisuToChange> lvisusToChange	= new List<UpdateFrameParametersResultInformation.VisuToChange> (nCountVisus);
								
				for (int iNode = 0; iNode < nCountVisus; iNode++) {
					// The cast relies on every root in this mode being a visualization node, which
					// is the only kind AddChangedVisualizationNodes adds.
					UpdateFrameParametersVisuNode visRootNode		= (UpdateFrameParametersVisuNode)_model.UnderlyingModel.Sentinel.GetChild (iNode);					
				 					
					UpdateFrameParametersResultInformation.FrameToChange[] aframesToChange	= GetFramesToChange (visRootNode);
					
					lvisusToChange.Add (new UpdateFrameParametersResultInformation.VisuToChange (
						visRootNode.ProjectHandle, visRootNode.ObjectGuid, aframesToChange));					
				}

				return lvisusToChange.ToArray ();
			}
						
			private UpdateFrameParametersResultInformation.FrameToChange[] GetFramesToChange (ITreeTableNode visRootNode)
			{				
				List<UpdateFrameParametersResultInformation.FrameToChange> lframesToChange 
					= new List<UpdateFrameParametersResultInformation.FrameToChange> (visRootNode.ChildCount);
				
				for (int iFrameNode = 0; iFrameNode < visRootNode.ChildCount; iFrameNode++) {
					// Every child of a visualization root, or of the sentinel, must be a frame
					// node, or the cast throws.
					UpdateFrameParametersFrameNode frameNode	= (UpdateFrameParametersFrameNode)(visRootNode.GetChild (iFrameNode));					
					UpdateFrameParametersResultInformation.VisuInstanceInfo[] visuInstances 
						= GetInstancesToChange (frameNode);
							
					lframesToChange.Add (new UpdateFrameParametersResultInformation.FrameToChange (frameNode.ElementIdentification, visuInstances));					
				}
				
				return lframesToChange.ToArray ();
			}			
			
			private UpdateFrameParametersResultInformation.VisuInstanceInfo[] GetInstancesToChange (UpdateFrameParametersFrameNode frameNode)
			{
				List<UpdateFrameParametersResultInformation.VisuInstanceInfo> linstancesToChange
					= new List<UpdateFrameParametersResultInformation.VisuInstanceInfo> (frameNode.ChildCount);
				
				for (int iNode = 0; iNode < frameNode.ChildCount; iNode++) {
					UpdateFrameParametersVisuInstNode visInstNode	= (UpdateFrameParametersVisuInstNode)(frameNode.GetChild (iNode));
					
					int nVisuInstanceIndex							= visInstNode.VisuInstanceIndexInFrame;					
					
					UpdateFrameParametersVarRootNode varRootNode	= GetNewVariablesNode (visInstNode);
					
					// Instances without a new-interface root are omitted, so a frame can end up
					// with an empty instance array.
					if (null != varRootNode) {

						linstancesToChange.Add (new UpdateFrameParametersResultInformation.VisuInstanceInfo (
								varRootNode.VisualizationNode, nVisuInstanceIndex) );
					}
				}

				return linstancesToChange.ToArray ();
			}			
			
			private UpdateFrameParametersVarRootNode GetNewVariablesNode (UpdateFrameParametersVisuInstNode visInstNode)
			{
				// Returns the first child that is a variable root flagged as the new interface;
				// other children are skipped.
				for (int iVarRoot = 0; iVarRoot < visInstNode.ChildCount; iVarRoot++) {
					UpdateFrameParametersVarRootNode varRootNode				= visInstNode.GetChild (iVarRoot) as UpdateFrameParametersVarRootNode;

					if (null != varRootNode && varRootNode.NewInterfaceNode) {
						return varRootNode;
					}
				}
				
				return null;
			}
		}
		
		
		
		/// <summary>
		/// Per-visualization accumulator; the frame list keeps insertion order and duplicates.
		/// </summary>
		private class ReferencingVisuInformation
		{
			private List<Guid> _changedFrameIds = new List<Guid> ();
			public IMetaObject metaobject;
			
			public void AddReferencingElements (Guid[] elems)
			{
				_changedFrameIds.AddRange (elems);
			}
			
			public IList<Guid> ReferencingElements
			{
				get
				{
					return _changedFrameIds;	
				}
			}
		}
		
	}	
}
