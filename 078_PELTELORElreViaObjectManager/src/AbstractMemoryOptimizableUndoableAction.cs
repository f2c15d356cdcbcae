using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// An undoable action whose object copies the undo manager may swap out when the action has
	/// moved far down the undo stack.
	/// </summary>
	abstract class AbstractMemoryOptimizableUndoableAction : IUndoableAction, IDisposable
	{
		public abstract string Description { get; }

		public object Undo()
		{
			return DoUndo();
		}

		public object Redo()
		{
			return DoRedo();
		}

		public bool Merge(IUndoableAction action)
		{
			return DoMerge(action);
		}

		/// <summary>Swaps out every object copy the action holds.</summary>
		public void OptimizeMemory()
		{
			foreach (SwappedObject swappedObject in GetSwappedObjects())
				swappedObject.SwapOut();
		}

		protected abstract object DoUndo();

		protected abstract object DoRedo();

		protected abstract bool DoMerge(IUndoableAction action);

		protected abstract IEnumerable<SwappedObject> GetSwappedObjects();

		public virtual void Dispose()
		{
		}
	}
}
