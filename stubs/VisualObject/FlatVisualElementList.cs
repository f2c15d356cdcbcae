// Stand-in for the platform's visual object plug-in: the elements of a visualization's element
// list as one flat list, each element followed by the elements nested in it.
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{E9944537-8140-42d4-AEA4-CE359EE646D6}")]
    public class FlatVisualElementList : IFlatVisualElementList
    {
        private readonly List<IVisualElem> _elements = new List<IVisualElem>();

        public int Count
        {
            get { return _elements.Count; }
        }

        public IVisualElem this[int index]
        {
            get { return _elements[index]; }
        }

        public void Initialize(object visualElemList)
        {
            _elements.Clear();
            var list = (IVisualElemList)visualElemList;
            for (int i = 0; i < list.Count; i++)
                Add(list.GetVisualElem(i));
        }

        private void Add(IVisualElem elem)
        {
            _elements.Add(elem);
            IVisualElem5 nesting = elem as IVisualElem5;
            if (nesting != null && nesting.NestedElements != null)
            {
                foreach (IVisualElem nested in nesting.NestedElements)
                    Add(nested);
            }
        }

        public IEnumerator<IVisualElem> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
