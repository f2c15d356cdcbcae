using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// One library in the hierarchy of a library manager object: the item's id, its resolved
	/// library (null when none) and the libraries it depends on. A node whose library already
	/// stands above it marks a cycle: RecursionNode is that node, and its dependencies are not
	/// walked.
	/// </summary>
	internal class LibManNode : ILibManNode
	{
		private readonly List<ILibManNode> _childNodes = new List<ILibManNode>();

		public LibManNode(LibManNode parentNode, long nId, IManagedLibrary managedLibrary)
		{
			ParentNode = parentNode;
			Id = nId;
			ManagedLibrary = managedLibrary;
			if (parentNode != null)
			{
				parentNode._childNodes.Add(this);
				if (managedLibrary != null)
				{
					for (ILibManNode node = parentNode; node != null; node = node.ParentNode)
					{
						if (node.ManagedLibrary != null && string.Equals(node.ManagedLibrary.DisplayName, managedLibrary.DisplayName, StringComparison.OrdinalIgnoreCase))
						{
							RecursionNode = node;
							break;
						}
					}
				}
			}
		}

		public long Id { get; private set; }

		public ILibManNode ParentNode { get; private set; }

		public IEnumerable<ILibManNode> ChildNodes
		{
			get { return _childNodes; }
		}

		public IManagedLibrary ManagedLibrary { get; private set; }

		public ILibManNode RecursionNode { get; private set; }
	}
}
