/*
 * Keeps an ordered, index-addressable list of ExecuteCommandItem entries in an ArrayList.
 * ExecuteCommandModel.Load reads it through Count and the indexer to build one table row per item,
 * in list order.
 */
namespace PELTELOR.ElreVia.VisualElem 
{
	using System.Collections;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;

	[TypeGuid("{2AB60F36-5582-42df-87C2-0A7E9C9BD0CD}"), StorageVersion("3.3.0.0")]
	public class ExecuteCommandList : PELTELOR.ElreVia.Core.Objects.GenericObject2
	{
		/// <summary>
		/// Saved under the serialization name given here and marked for shallow duplication.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerialization("ExecuteCommand")]
		[StorageVersion("3.3.0.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Shallow)]
		protected ArrayList _executeCommands = null;

		public ExecuteCommandList()
		{
			_executeCommands = new ArrayList();
		}

		public int Count
		{
			get
			{
				return _executeCommands.Count;
			}
		}

		/// <summary>
		/// Returns the position the item was appended at, which equals the Count before the call.
		/// </summary>
		public int Add(ExecuteCommandItem item)
		{
			return _executeCommands.Add(item);
		}

		public void Insert(int nIndex, ExecuteCommandItem item)
		{
			_executeCommands.Insert(nIndex, item);
		}

		/// <summary>
		/// An item that is not in the list is ignored, and only the first equal entry is removed.
		/// </summary>
		public void Remove(ExecuteCommandItem item)
		{
			_executeCommands.Remove(item);
		}

		public void RemoveItem(int nIndex)
		{
			_executeCommands.RemoveAt(nIndex);
		}

		public ExecuteCommandItem GetItem(int nIndex)
		{
			return (ExecuteCommandItem)_executeCommands[nIndex];
		}

		public ExecuteCommandItem this[int nIndex]
		{
			get
			{
				return (ExecuteCommandItem)_executeCommands[nIndex];
			}
			set
			{
				_executeCommands[nIndex] = value;
			}
		}
	}
}
