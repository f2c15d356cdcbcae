/*
 * Builds the tree of frame instances that the input assistant shows for a project. GetItems gets
 * frame items from FramesCollector and prunes empty visualization nodes. It then turns the
 * children of each top-level frame into instance entries, each with a "{}" placeholder child.
 * Frames whose subtree is more than two levels deep are walked recursively, so that nested
 * instance paths hang under an instance already registered or are added as new top-level entries.
 * The dictionary and list fields hold only the result of the current call and are cleared at the
 * start of each GetItems.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Input assistant category for frame elements with their instance paths in the project.
	/// </summary>
	[TypeGuid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}")]
	public class AvailableFrameElementsWithPathsInProjectInputAssistantCategory : IInputAssistantCategory
	{
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			FramesCollector collector = new FramesCollector(nProjectHandle, objectGuid);			
			FrameInputAssistantItem[] creatables = collector.CollectItems();

			// Both collections are cleared first; without this, a second call would throw on the
			// registrations below, because Dictionary.Add rejects a key it already holds.
			_dictTopLevelItems.Clear();
			_TopLevelItems.Clear();

			// Create FrameInputAssistantItems to display top level frames
			foreach (FrameInputAssistantItem creatableFrame in creatables) 
			{
				creatableFrame.RemoveEmptyVisuNodes();
				CreateInstanceFrameInputAssistantItem(creatableFrame,true);
			}

			// Create extra FrameInputAssistantItems (with additional parent) to display deep levels
			foreach(FrameInputAssistantItem creatableFrame in creatables)
			{
				// GetChildLevels is the height of the frame's subtree, so a frame whose
				// descendants reach at most two levels below it gets no second pass.
				if (creatableFrame.GetChildLevels() > 2)
					CreateInstanceFrameInputAssistantItem(creatableFrame, false);
			}

			return _TopLevelItems.ToArray(); 
		}

		#region IInputAssistantCategory-Implementierung

		public string Name
		{
			get 
			{

				return _name;
			}
			set 
			{
				_name = value; 
			}
		}

		public bool EnableStructuredView
		{
			get 
			{
				return true;
			}
		}

		#endregion

		#region private
		private void CreateInstanceFrameInputAssistantItem(FrameInputAssistantItem item, bool bTopLevel)
		{
			if (bTopLevel)
			{
				foreach (FrameInputAssistantItem finstance in item.GetItems())
				{
					// The frame itself joins the result only if it has at least one child, and
					// only once however many children it has.
					if (!_TopLevelItems.Contains(item))
						_TopLevelItems.Add(item);

					// Keys are full qualified names; a name seen twice makes Dictionary.Add throw.
					_dictTopLevelItems.Add(finstance.QualifiedName,finstance);

                    // add empty child in order to display model (inputassistant.cs RequestChildItems)
                    FrameInputAssistantItem emptyChild = new FrameInputAssistantItem("{}", finstance, false, true);
                    finstance.AddChildItem(emptyChild);
				}					
				return;
			}

			foreach (FrameInputAssistantItem fsubinstance in item.GetItems())
			{
				if (fsubinstance.ChildCount > 0) //no instance nodes
					HandleInstanceItemsRecursive(fsubinstance);
			}
		}

		private void HandleInstanceItemsRecursive(FrameInputAssistantItem item)
		{
			foreach (FrameInputAssistantItem finstance in item.GetItems())
			{			
				if (finstance.FrameNode)
					continue;
				
				if (finstance.ChildCount == 0)
					continue;
				
				foreach (FrameInputAssistantItem fsubinstance in finstance.GetItems())
				{						
					FrameInputAssistantItem fexistingInstance;	
					// The lookup uses the two-part TopLevelName (parent.name). If a matching
					// instance was registered earlier, the new entry goes under that instance
					// instead of creating a second top-level node.
					if (_dictTopLevelItems.TryGetValue(fsubinstance.TopLevelName, out fexistingInstance))
					{
						FrameInputAssistantItem newinstance = new FrameInputAssistantItem(item.QualifiedName, fexistingInstance, false, true);
						fexistingInstance.AddChildItem(newinstance);
						
					}
					else
					{
						if (!_TopLevelItems.Contains(finstance))
							_TopLevelItems.Add(finstance);
				
						_dictTopLevelItems.Add(fsubinstance.QualifiedName,fsubinstance);
			
						FrameInputAssistantItem newinstance = new FrameInputAssistantItem(item.QualifiedName, fsubinstance, false, true);
						finstance.AddChildItem(newinstance);				
					}
					
					if (fsubinstance.ChildCount > 0)
						HandleInstanceItemsRecursive(fsubinstance);
					// GetItems returns an array copy, so removing from the child list here does
					// not disturb the loops. The registration above reads fsubinstance's path
					// before finstance is detached.
					item.RemoveChildItem(finstance);
					finstance.SetParent(null);
				}
			}
		}

		/// <summary>
		/// The default display name is read from the resource strings when the instance is created
		/// and can be replaced through Name.
		/// </summary>
		private string _name = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "FramesProject");

		Dictionary<string, FrameInputAssistantItem> _dictTopLevelItems = new Dictionary<string, FrameInputAssistantItem>();
		List<FrameInputAssistantItem> _TopLevelItems = new List<FrameInputAssistantItem>();
		#endregion
	}
}
