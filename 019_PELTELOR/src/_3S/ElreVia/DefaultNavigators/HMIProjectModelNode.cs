/*
 * Wraps a structured-view node as a navigator node and hides "transparent" objects: child
 * enumeration yields a transparent child's own children in its place, and parent lookup climbs
 * past transparent parents. Every wrapper passes its application node on to each child or parent
 * it creates. A root flag set at construction stops upward navigation. Renaming asks the
 * refactoring service first when one is available.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	public class HMIProjectModelNode : IProjectModelNode
	{
		public HMIProjectModelNode(ISVNode svNode, ISVNode svAppNode)
		{
			if (svNode == null)
				throw new ArgumentNullException("svNode");

			_svNode = svNode;
			_svAppNode = svAppNode;
		}

		/// <summary>
		/// With bRoot true, ParentNode returns null even when the structured-view node has a
		/// parent, so the navigator treats this node as top level.
		/// </summary>
		public HMIProjectModelNode(ISVNode svNode, ISVNode svAppNode, bool bRoot)
		{
			if (svNode == null)
				throw new ArgumentNullException("svNode");

			_svNode = svNode;
			_svAppNode = svAppNode;
			_bRoot = bRoot;
		}


		#region IProjectModelNode Members

		public ISVNode SVNode
		{
			get { return _svNode; }
		}

		public int ProjectHandle
		{
			get { return _svNode.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _svNode.ObjectGuid; }
		}

		public IProjectModelNode ParentNode
		{
			get 
			{
				if (_bRoot)
				{
					return null;
				}
				if (_svNode.Parent != null)
				{
					// The parent wrapper never carries the root flag. If the parent is transparent
					// the lookup recurses: for A > T > B with T transparent, B's parent resolves
					// to A.
					HMIProjectModelNode parentNode = new HMIProjectModelNode(_svNode.Parent, _svAppNode);
					if (parentNode.IsTransparentObject)
					{
						return parentNode.ParentNode;
					}
					return parentNode;
				}
				return null; 
			}
		}

		/// <summary>
		/// The iterator is lazy and recurses, so nested transparent levels are flattened to any
		/// depth.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			foreach (ISVNode svChildNode in _svNode.Children)
			{
				HMIProjectModelNode childNode = new HMIProjectModelNode(svChildNode, _svAppNode);
				if (childNode.IsTransparentObject)
				{
					// don't show transparent objects
					foreach (IProjectModelNode grandChildNode in childNode.GetChildNodes())
						yield return grandChildNode;
				}
				else
					yield return childNode;
			}
		}

		public string Name
		{
			get { return _svNode.Name; }
		}

		public void Rename(string newName)
		{
			IRefactoringService refactoringService = APEnvironment.RefactoringServiceOrNull;
			if (refactoringService != null)
			{
				AutomaticRefactoringQueryResult queryresult = refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(
					NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, _svNode.ProjectHandle, _svNode.ObjectGuid, newName);

				// Any result other than Proceed stops here; without a refactoring service the
				// rename goes straight to the node.
				if (queryresult != AutomaticRefactoringQueryResult.AutomaticRefactoringQueryResult_Proceed)
					// if user cancelled rename request or an error occured, don't rename
					return;
			}

			_svNode.Rename(newName);
		}

		#endregion

		internal bool IsTransparentObject
		{
			get 
			{
				// Evaluated on every call; nothing is cached.
				return HMICommon.IsTransparentObject(this.ProjectHandle, this.ObjectGuid);
			}
		}

		private ISVNode _svNode;
		private ISVNode _svAppNode;
		private bool _bRoot;
	}
}
