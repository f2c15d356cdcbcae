/*
 * Persistable list of trace records that forwards each operation to an inner ArrayList. That list
 * is the class's one stored member, saved under the name InnerList and copied when the object is
 * duplicated.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{

    [TypeGuid("{5B848509-0DBB-47d5-B4FF-074DDED58755}")]
	[StorageVersion("3.3.0.0")]
	public class TraceRecordList : GenericObject2, ITraceRecordList
    {
        [DefaultSerializationAttribute("InnerList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByCopy)]
        protected ArrayList _innerList = new ArrayList();

        /// <summary>
        /// The getter casts the stored element, so an element of another type placed in the
        /// protected list throws here. Indexes outside 0..Count-1 throw from ArrayList.
        /// </summary>
        public ITraceRecord this[int nIndex]
        {
            get { return (ITraceRecord)_innerList[nIndex]; }
            set { _innerList[nIndex] = value; }
        }

        public void RemoveAt(int nIndex)
        {
            _innerList.RemoveAt(nIndex);
        }

        public void Insert(int nIndex, ITraceRecord tr)
        {
            _innerList.Insert(nIndex, tr);
        }

        public int Count
        {
            get { return _innerList.Count; }
        }

        public void CopyTo(Array array, int nIndex)
        {
            _innerList.CopyTo(array, nIndex);
        }

        /// <summary>
        /// Removes only the first element equal to the argument; an absent record leaves the list
        /// unchanged.
        /// </summary>
        public void Remove(ITraceRecord tr)
        {
            _innerList.Remove(tr);
        }

        public bool Contains(ITraceRecord tr)
        {
            return IndexOf(tr) >= 0;
        }

        public void Clear()
        {
            _innerList.Clear();
        }

        public int IndexOf(ITraceRecord tr)
        {
            return _innerList.IndexOf(tr);
        }

        /// <summary>
        /// Returns the index the record was stored at, which equals the count before the call.
        /// </summary>
        public int Add(ITraceRecord tr)
        {
            return _innerList.Add(tr);
        }

        public IEnumerator GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }
    }
}
