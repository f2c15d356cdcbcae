/*
 * Keeps visual elements in order on top of CollectionBase, so each method here just passes its
 * call to the inner List and casts the stored object back to IVisualElem when reading. Add returns
 * the index where the element was placed.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{EF9D0B20-C96E-48db-B361-2DED4063150E}")]
    public class VisualElemCollection : CollectionBase, ICloneable
	{
		//Constructor
		public VisualElemCollection()
		{
		}

		public int Add( IVisualElem visualElem )
		{
			return List.Add(visualElem);
		}

		public void Insert( int nIndex, IVisualElem visualElem )
		{
			List.Insert(nIndex, visualElem);
		}

		public void Remove( IVisualElem visualElem )
		{
			List.Remove(visualElem);
		}

		public IVisualElem GetVisualElem( int nIndex )
		{
			return (IVisualElem)List[nIndex];
		}

        //ISSUE:2017/7/2 (3.5.11.53)
		//_vecElemList[i]が呼び出せなかったので、以下を追加
        public IVisualElem this[int nIndex]
        {
            get
            {
                return (IVisualElem)List[nIndex];
            }
            set
            {
                List[nIndex] = value;
            }
        }

		public object Clone()
		{
			VisualElemCollection clonedCollection = new VisualElemCollection();
			// Each entry is the same element object, not a copy, so changing an element through
			// the clone also changes it in this collection.
			foreach (IVisualElem visualElem in List)
				clonedCollection.Add(visualElem);

			return clonedCollection;
		}
	}
}
