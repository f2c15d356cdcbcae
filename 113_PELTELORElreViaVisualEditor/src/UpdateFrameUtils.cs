/*
 * Helpers for the frame parameter update. They list the visualizations of the primary project and
 * find which frame elements of a visualization reference another visualization. They also collect
 * visualization nodes from type node trees, walk up to the owning visualization node, and read a
 * type node's Visible attribute. The primary project and object manager are read directly from
 * SystemInstances, so a primary project must be open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
	public static class UpdateFrameUtils
	{
		/// <summary>
		/// Keeps only objects whose type implements IVisualObject, sorted by name when requested.
		/// </summary>
		public static Guid[] GetAllVisualizationsInPrimaryProject (bool bAlphabetically)
		{
			int nProject	= SystemInstances.Engine.Projects.PrimaryProject.Handle;
			Guid[] aObjects	= SystemInstances.ObjectMgr.GetAllObjects (nProject);
			
			List<Guid> lItems = new List<Guid> ();
			
			foreach (Guid gdObject in aObjects) {
				IMetaObjectStub mos	= SystemInstances.ObjectMgr.GetMetaObjectStub (nProject, gdObject);
				
				if (typeof (IVisualObject).IsAssignableFrom (mos.ObjectType)) {
					lItems.Add (gdObject);
				}
			}
			
			if (bAlphabetically) {
				// The comparer fetches both stubs on each comparison, so sorting n items costs
				// about n log n pairs of stub lookups.
				lItems.Sort (new ObjectByNameComparer (nProject));
			}
			
			return lItems.ToArray ();
		}
		
		
		public static bool VisualizationReferencesVisu (IVisualObject vo, IMetaObjectStub mosOtherVisu, ObjectEntry searchContext,
			out Guid[] referencingElements)
		{
			if (null == vo) {
				throw new ArgumentNullException ("vo");
			}
			
			if (null == mosOtherVisu) {
				throw new ArgumentNullException ("mosOtherVisu");
			}
			
			if (null == searchContext) {
				throw new ArgumentNullException ("searchContext");
			}
			
			// The other visualization's path is computed as seen from the search context, so it
			// can be compared directly with the frames' resolved paths.
			IVisualObjectSearchAlgorithms2 visuSearch		= (IVisualObjectSearchAlgorithms2)Components.ComponentManager.Singleton.CreateInstance (Guids.VisualObjectSearchAlgorithms);
			string sOtherVisuName							= visuSearch.GetVisualizationPathWithContext (mosOtherVisu.ProjectHandle, mosOtherVisu.ObjectGuid,
				searchContext.ProjectHandle, searchContext.ObjectGuid);
				
			// Liste der Elemente, die im Frame dieser Visu eine andere bestimmte Visu referenzuzuren
			List<Guid> referencingElementsList					= new List<Guid> ();

			foreach (IVisualElem visElem in Utilities.GetElementListFlatIfPossible (vo)) {
				if (visElem.IsFrame) {
					IVisualFrameInfo frame				= visElem.FrameInformation;

					Debug.Assert (null != frame);
					
					// Case-insensitive ordinal match. The break records each frame at most once,
					// even if it lists the visualization several times.
					foreach (string sOwnVis in frame.ContainedVisualizations) {

						// Is this a reference to the changed visualization?
						// The values here are the resolved visualization paths, therefore here we can compare for equality
						if (string.Compare (sOwnVis, sOtherVisuName, StringComparison.OrdinalIgnoreCase) == 0) {
							referencingElementsList.Add (visElem.Identification);
							break;
						}
					}					
				}						
			}

			referencingElements	= referencingElementsList.ToArray ();
			
			// referencingElements is assigned on every non-throwing path and is empty when nothing
			// matched.
			return referencingElements.Length > 0;
		}
		
		
		
		/// <summary>
		/// Depth-first, preorder: a visualization node is added before its descendants, which are
		/// searched too.
		/// </summary>
		public static IVisualizationNode[] FindAllVisualizationNodes (ITypeNode[] roots)
		{
			List<IVisualizationNode> visNodes = new List<IVisualizationNode> ();
		
			foreach	(ITypeNode visTypeNodeRoot in roots) {
				FindAllVisualizationNodesRec (visTypeNodeRoot, visNodes);
			}
			
			return visNodes.ToArray ();
		}
		
		/// <summary>
		/// Returns nodeChild itself if it is a visualization node, else the nearest such ancestor.
		/// Returns null once a parent is not an UpdateFrameParametersNodeBase.
		/// </summary>
		public static UpdateFrameParametersVisuNode FindParentVisualizationNode (UpdateFrameParametersNodeBase nodeChild)
		{
			if (null == nodeChild) {
				throw new ArgumentNullException ("nodeChild");
			}
			
			for (UpdateFrameParametersNodeBase node = nodeChild; null != node; node = node.Parent as UpdateFrameParametersNodeBase) {
				if (node is UpdateFrameParametersVisuNode) {
					return (UpdateFrameParametersVisuNode)node;					
				}
			}
			
			return null;
		}
						
		private static void FindAllVisualizationNodesRec (ITypeNode root, List<IVisualizationNode> lVisNodes)
		{
			if (root is IVisualizationNode) {				
				lVisNodes.Add ((IVisualizationNode)root);				
			}
			
			foreach (ITypeNode tnChild in root) {				
				FindAllVisualizationNodesRec (tnChild, lVisNodes);				
			}
		}
		
		/// <summary>
		/// Examples: no Visible attribute gives true; "false" or "FALSE" gives false; "no" or "0"
		/// gives true, since only Boolean.FalseString counts.
		/// </summary>
		public static bool IsNodeVisible (ITypeNode tn)
		{
			if (null == tn) {
				throw new ArgumentNullException ("tn");
			}
		
			// Variables without 'Visible' attribute or with 'Visible' value <> False will be updated 
			return (!tn.Attributes.HasAttribute ("Visible")
				|| string.Compare (tn.Attributes.GetAttributeValue ("Visible"),
					Boolean.FalseString, StringComparison.OrdinalIgnoreCase) != 0);
		}

		
		/// <summary>
		/// Orders guids by object name using culture-sensitive string.Compare; equal names compare
		/// as equal.
		/// </summary>
		private class ObjectByNameComparer : IComparer<Guid>
		{
			private int _nProjectHandle;
			
			public ObjectByNameComparer (int nProjectHandle)
			{
				_nProjectHandle = nProjectHandle;
			}
			
			public int Compare (Guid x, Guid y)
			{
				IMetaObjectStub x_mos = SystemInstances.ObjectMgr.GetMetaObjectStub (_nProjectHandle, x);
				IMetaObjectStub y_mos = SystemInstances.ObjectMgr.GetMetaObjectStub (_nProjectHandle, y);
				
				return string.Compare (x_mos.Name, y_mos.Name);
			}
		}
	}
}
