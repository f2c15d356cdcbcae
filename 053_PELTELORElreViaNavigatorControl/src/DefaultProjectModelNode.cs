/*
 * Wraps a structured-view node and presents it as a project model node, reshaping the tree along
 * the way. Transparent objects are hidden, and their children are lifted into the transparent
 * node's place. Nodes flagged to show parallel to their parent appear beside that parent instead
 * of under it. ParentNode and GetChildNodes apply the same rules, so walking up and down the tree
 * gives consistent results.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>Default implementation of IProjectModelNode</summary>
	public class DefaultProjectModelNode: IProjectModelNode
	{
		private ISVNode _svNode;

		public DefaultProjectModelNode(ISVNode svNode)
		{
			if (svNode == null)
			{
				throw new ArgumentNullException("svNode");
			}
			_svNode = svNode;
		}

		/// <summary>Gets the SVNode of this IProjectModelNode.</summary>
		public ISVNode SVNode
		{
			get
			{
				return _svNode;
			}
		}

		#region IProjectModelNode Members

		public int ProjectHandle
		{
			get
			{
				return _svNode.ProjectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _svNode.ObjectGuid;
			}
		}

		public IProjectModelNode ParentNode
		{
			get
			{
				if (_svNode.Parent != null)
				{
					DefaultProjectModelNode parent = new DefaultProjectModelNode(_svNode.Parent);
					// Skips a transparent parent, and climbs one more level when this node shows
					// parallel to its parent; the recursion goes on until it reaches a visible
					// ancestor, or returns null at the root.
					if (parent.IsTransparentObject || this.ShowParallelToParent)
					{
						return parent.ParentNode;
					}
					else
					{
						return parent;
					}
				}
				return null;
			}
		}
		
		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			// Example: a child A whose children are B, flagged parallel, and C yields B and then A
			// here; C appears only under A, and A's own child list leaves B out.
			foreach (ISVNode svNode in _svNode.Children)
			{
				if (Common.IsTransparentObject(svNode.ProjectHandle, svNode.ObjectGuid))
				{
					foreach (IProjectModelNode node in new DefaultProjectModelNode(svNode).GetChildNodes())
					{
						yield return node;
					}
				}
				else
				{
					foreach (ISVNode otherSvNode in svNode.Children)
					{
						if (Common.ShowParallelToParent(otherSvNode.ProjectHandle, otherSvNode.ObjectGuid))
						{
							yield return new DefaultProjectModelNode(otherSvNode);
						}
					}

					DefaultProjectModelNode node = new DefaultProjectModelNode(svNode);
					if (node.ShowParallelToParent == false)
					{
						yield return node;
					}
				}
			}
		}
		
		public string Name
		{
			get
			{
				return _svNode.Name;
			}
		}

		public void Rename(string newName)
		{
		    // With no refactoring service the rename goes straight to the node; with one, the
		    // rename goes ahead only when the query result is Succeeded.
		    IRefactoringService refactoringService = APEnvironment.RefactoringServiceOrNull;
		    if (refactoringService != null 
		        && (refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(
		        NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator,
		        _svNode.ProjectHandle, _svNode.ObjectGuid, newName) != AutomaticRefactoringQueryResult.Succeeded))
		    {
		        return;
		    }
		    
		    _svNode.Rename(newName);
		}

		#endregion

		#region Private Helpers

		internal bool IsTransparentObject
		{
			get
			{
				return Common.IsTransparentObject(this.ProjectHandle, this.ObjectGuid);
			}
		}

		internal bool ShowParallelToParent
		{
			get
			{
				return Common.ShowParallelToParent(this.ProjectHandle, this.ObjectGuid);
			}
		}

		#endregion
	}
}
