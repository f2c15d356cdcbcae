/*
 * Typed list of network nodes that Add keeps ordered by Name; the other members pass straight
 * through to the underlying list.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[TypeGuid("{CBD48939-77B2-46de-95E8-F025DA94A420}")]
	[StorageVersion("3.3.0.0")] 
	public class NetworkNodeCollection : CollectionBase 
	{
		public NetworkNode this[int nIndex] 
		{
			get 
			{
				return (NetworkNode)List[nIndex]; 
			}
			set
			{
				List[nIndex] = value;
			}
		}

		public int Add(NetworkNode value) 
		{
			// Inserts before the first node whose name compares greater, so equal names keep
			// arrival order; Insert and the indexer do not keep the order.
			for (int i=0;i<List.Count;i++)
			{
				if (value.Name.CompareTo(this[i].Name)<0)
				{
					List.Insert(i,value);
					return i;
				}
			}
			return List.Add (value);
		}
		
		public bool Contains(NetworkNode value) 
		{
			return List.Contains (value);
		}

		public int IndexOf(NetworkNode value) 
		{
			return List.IndexOf (value);
		}

		public void Insert(int nIndex,NetworkNode value) 
		{
			List.Insert (nIndex,value);
		}

		public void Remove(NetworkNode value) 
		{
			List.Remove (value);
		}

	}
}
