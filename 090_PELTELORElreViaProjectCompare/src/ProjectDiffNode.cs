using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// An object of the compared projects: the left one, the right one or a pair of both, with its
	/// difference, what the user accepted of it and the objects below it.
	/// </summary>
	internal class ProjectDiffNode : IProjectDiffTreeElement
	{
		internal ProjectDiffNode(ProjectDiffNode parent, Guid leftGuid, string stLeftName, Guid rightGuid, string stRightName, DiffState diffState)
		{
			Parent = parent;
			LeftGuid = leftGuid;
			LeftName = stLeftName;
			RightGuid = rightGuid;
			RightName = stRightName;
			DiffState = diffState;
			Children = new List<ProjectDiffNode>();
		}

		internal ProjectDiffNode Parent { get; private set; }

		/// <summary>Empty when only the right project holds the object; set when an accepted addition put it into the left one.</summary>
		internal Guid LeftGuid { get; set; }

		internal string LeftName { get; private set; }

		internal Guid RightGuid { get; private set; }

		internal string RightName { get; private set; }

		internal DiffState DiffState { get; private set; }

		internal AcceptState AcceptState { get; set; }

		internal List<ProjectDiffNode> Children { get; private set; }

		internal string Name
		{
			get { return LeftName ?? RightName; }
		}

		internal bool IsPair
		{
			get { return LeftGuid != Guid.Empty && RightGuid != Guid.Empty && !Common.IsAdded(DiffState) && !Common.IsDeleted(DiffState); }
		}

		internal bool HasModifiedChildren
		{
			get { return Children.Any(c => !Common.IsEqual(c.DiffState) || c.HasModifiedChildren); }
		}

		IEnumerable<IProjectDiffTreeElement> IProjectDiffTreeElement.ChildNodes
		{
			get { return Children; }
		}

		DiffState IProjectDiffTreeElement.DiffState
		{
			get { return DiffState; }
		}

		Guid IProjectDiffTreeElement.LeftObjectGuid
		{
			get { return LeftGuid; }
		}

		Guid IProjectDiffTreeElement.RightObjectGuid
		{
			get { return RightGuid; }
		}

		/// <summary>The node and the nodes below it, each before its children.</summary>
		internal IEnumerable<ProjectDiffNode> Flatten()
		{
			yield return this;
			foreach (ProjectDiffNode child in Children)
			{
				foreach (ProjectDiffNode node in child.Flatten())
					yield return node;
			}
		}
	}
}
