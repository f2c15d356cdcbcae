/*
 * Builds the difference tree of two projects given by handle. Compare starts at the objects that
 * have no parent, and CompareChildren matches left objects to right ones at each level. Matched
 * pairs become nodes through ComparePair, which recurses into their children. Unmatched objects
 * become whole one-sided subtrees through CreateOneSided. The whitespace and property flags fixed
 * at construction decide what counts as a difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The compare of two open projects: their objects paired by guid, else by name and type, each
	/// pair compared by type, name, content and properties.
	/// </summary>
	internal class ProjectComparer
	{
		private readonly int _nLeft;
		private readonly int _nRight;
		private readonly bool _bIgnoreWhitespace;
		private readonly bool _bIgnoreProperties;

		internal ProjectComparer(int nLeftProjectHandle, int nRightProjectHandle, bool bIgnoreWhitespace, bool bIgnoreProperties)
		{
			_nLeft = nLeftProjectHandle;
			_nRight = nRightProjectHandle;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreProperties = bIgnoreProperties;
		}

		/// <summary>The objects at the top of both projects, compared, with the objects below them.</summary>
		internal List<ProjectDiffNode> Compare()
		{
			var roots = new List<ProjectDiffNode>();
			CompareChildren(null, TopLevelObjects(_nLeft), TopLevelObjects(_nRight), roots);
			return roots;
		}

		private static Guid[] TopLevelObjects(int nProjectHandle)
		{
			return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
				.Where(g => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty)
				.ToArray();
		}

		/// <summary>Pairs the objects of both sides by guid, then the rest by name and type; the others are added or deleted.</summary>
		private void CompareChildren(ProjectDiffNode parent, Guid[] leftGuids, Guid[] rightGuids, List<ProjectDiffNode> nodes)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			List<IMetaObjectStub> rightStubs = rightGuids.Select(g => om.GetMetaObjectStub(_nRight, g)).ToList();
			// Left objects are visited by Index and then by Name, so the nodes come out in that
			// order; the right objects left over are appended after them in the same order.
			foreach (IMetaObjectStub left in leftGuids.Select(g => om.GetMetaObjectStub(_nLeft, g)).OrderBy(m => m.Index).ThenBy(m => m.Name))
			{
				// A guid match always wins. The name fallback ignores case and skips right objects
				// whose guid also occurs on the left, so an object that has its own guid partner
				// is never taken by another left object of the same name and type.
				IMetaObjectStub right = rightStubs.FirstOrDefault(r => r.ObjectGuid == left.ObjectGuid)
					?? rightStubs.FirstOrDefault(r => r.ObjectType == left.ObjectType && string.Equals(r.Name, left.Name, StringComparison.OrdinalIgnoreCase) && !leftGuids.Contains(r.ObjectGuid));
				if (right == null)
				{
					nodes.Add(CreateOneSided(parent, _nLeft, left, true));
					continue;
				}
				// Removing the match keeps it from pairing twice and leaves only the unmatched
				// right objects for the loop below.
				rightStubs.Remove(right);
				nodes.Add(ComparePair(parent, left, right));
			}
			foreach (IMetaObjectStub right in rightStubs.OrderBy(m => m.Index).ThenBy(m => m.Name))
				nodes.Add(CreateOneSided(parent, _nRight, right, false));
		}

		private ProjectDiffNode CreateOneSided(ProjectDiffNode parent, int nProjectHandle, IMetaObjectStub mos, bool bLeft)
		{
			ProjectDiffNode node = bLeft
				? new ProjectDiffNode(parent, mos.ObjectGuid, mos.Name, Guid.Empty, null, DiffState.Added)
				: new ProjectDiffNode(parent, Guid.Empty, null, mos.ObjectGuid, mos.Name, DiffState.Deleted);
			// A one-sided object brings its whole subtree with it, all on the same side and with
			// the same state.
			foreach (Guid childGuid in mos.SubObjectGuids)
				node.Children.Add(CreateOneSided(node, nProjectHandle, APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid), bLeft));
			return node;
		}

		private ProjectDiffNode ComparePair(ProjectDiffNode parent, IMetaObjectStub left, IMetaObjectStub right)
		{
			DiffState state = DiffState.Equal;
			// A type change makes the pair Replaced, and name, content and properties are then not
			// compared.
			if (left.ObjectType != right.ObjectType)
			{
				state = DiffState.Replaced;
			}
			else
			{
				if (left.Name != right.Name)
					state |= DiffState.DifferentName;
				IMetaObject leftObject = APEnvironment.ObjectMgr.GetObjectToRead(left.ProjectHandle, left.ObjectGuid);
				IMetaObject rightObject = APEnvironment.ObjectMgr.GetObjectToRead(right.ProjectHandle, right.ObjectGuid);
				// Whitespace ignoring applies only to the content lines; properties are always
				// compared exactly, and not at all when _bIgnoreProperties is set.
				if (!ObjectContent.LinesEqual(ObjectContent.GetLines(leftObject.Object), ObjectContent.GetLines(rightObject.Object), _bIgnoreWhitespace))
					state |= DiffState.DifferentContent;
				if (!_bIgnoreProperties && !ObjectContent.LinesEqual(ObjectContent.GetPropertyLines(leftObject.Properties), ObjectContent.GetPropertyLines(rightObject.Properties), false))
					state |= DiffState.DifferentProperties;
			}
			ProjectDiffNode node = new ProjectDiffNode(parent, left.ObjectGuid, left.Name, right.ObjectGuid, right.Name, state);
			// The children of a replaced pair are not matched: every left child appears as added
			// and every right child as deleted.
			if (Common.IsReplaced(state))
			{
				foreach (Guid childGuid in left.SubObjectGuids)
					node.Children.Add(CreateOneSided(node, left.ProjectHandle, APEnvironment.ObjectMgr.GetMetaObjectStub(left.ProjectHandle, childGuid), true));
				foreach (Guid childGuid in right.SubObjectGuids)
					node.Children.Add(CreateOneSided(node, right.ProjectHandle, APEnvironment.ObjectMgr.GetMetaObjectStub(right.ProjectHandle, childGuid), false));
			}
			else
			{
				CompareChildren(node, left.SubObjectGuids, right.SubObjectGuids, node.Children);
			}
			return node;
		}
	}
}
