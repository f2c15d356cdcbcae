/*
 * Feeds recorded trace samples to a plot and supplies the list types the trace buffer is built
 * from. PlotDataSource reads a TraceBuffer through a window of sample indices that SetXRange
 * recomputes for each visible X range; Count, Get and ComputeMinMaxY all work relative to that
 * window, and X values are given in microseconds. ListRO is a view that forwards reads to a
 * wrapped list and throws on every change. ChunkedList stores items in chunks of 2^exp entries, so
 * growth adds a chunk instead of enlarging one array, and indexing splits an index into chunk
 * number and offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TraceObject;	// ITrace interface
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;

using PELTELOR.ElreVia.Trace.Configuration;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Trace
{
    #region class PlotDataSource

    /// <summary>
    /// Half-open window [m_iBegin, m_iEnd) into the buffer's samples, empty until SetXRange is
    /// first called.
    /// </summary>
    [DebuggerDisplay("[{m_iBegin} .. {m_iEnd}[")]
    internal class PlotDataSource : IPlotData
    {
        public PlotDataSource(TraceBuffer tb, ITraceVariable variable)
        {
            if (tb == null)
                throw new ArgumentNullException("PlotDataSource");
            m_tb = tb;
            m_iBegin = 0;
            m_iEnd = 0;
            m_bOutOfRange = false;
            m_bMonitoringBad = false;
            m_ivXRange = Interval.Identity();
            // Set when the variable is not enabled according to
            // Configuration.Common.Utils.IsEnabled; GetErrorText then returns an empty string.
            _bSuppressErrorMessages = !Configuration.Common.Utils.IsEnabled(variable);
        }

        #region IXYDataSource
        public int Count
        {
            get
            {
                return m_iEnd - m_iBegin;
            }
        }

        public Vector2 Get(int idx)
        {
            // idx counts from the window start; millisecond stamps are scaled to microseconds, so
            // stamp 7 becomes x = 7000.
            TraceSample ts = m_tb.GetSample(m_iBegin + idx);
            return new Vector2(m_tb.MicroSeconds ? ts.TimeStamp : ts.TimeStamp * 1000, ts.Value);
        }

        public void SetXRange(Interval ivXRange)
        {
            // The X-Axis may be range between times expressed in micro seconds or milli seconds.
            //
            // One strategie could be to round ivXRange to enclosing micro second time stamps and only recalculate the 
            // display set indices if the enclosing interval changes. But this way we need to convert samples between time resolutions
            // with every call of this function, which is called quite offen.
            //
            // As drawing of the segment lines happen in the plot unit, we won't see any artifacts regarding to missing
            // points if we change the segment. So we decided not to optimize this case.

            m_ivXRange = ivXRange;
            // An empty buffer or a zero-length range leaves the window empty.
            if (m_tb.SampleCount == 0 || m_ivXRange.Length == 0.0)
            {
                m_iBegin = 0;
                m_iEnd = 0;
            }
            else
            {
                double dBegin = m_tb.MicroSeconds ? m_ivXRange.Min : m_ivXRange.Min / 1000;
                double dEnd = m_tb.MicroSeconds ? m_ivXRange.Max : m_ivXRange.Max / 1000;
                // Converts the range back to the buffer's units and widens it to whole stamps,
                // clamping negatives to 0. Example: 2500 to 7200 microseconds on a millisecond
                // buffer gives 2.5 to 7.2, then stamps 2 to 8.
                ulong ulBegin = (ulong)Math.Max(0.0, Math.Floor(dBegin));
                ulong ulEnd = (ulong)Math.Max(0.0, Math.Ceiling(dEnd));

                int iTmpBegin = m_tb.GLB(ulBegin);
                // The window runs from the GLB of the start to one past the LUB of the end, so it
                // can take in a sample just outside each edge; a -1 from GLB is clamped to 0, and
                // the end is capped at SampleCount.
                int iTmpEnd = m_tb.LUB(ulEnd);	// CAUTION: Do _not_ use upper lower bound!

                m_iBegin = Math.Max(iTmpBegin, 0);
                m_iEnd = Math.Min(iTmpEnd + 1, m_tb.SampleCount);
            }

            Debug.Assert(m_iBegin <= m_iEnd);
        }

        public Interval ComputeMinMaxY()
        {
            // Interval.Identity() is both the starting value for the unions and the result for an
            // empty window.
            Interval ivRet = Interval.Identity();
            if (Count != 0)
            {
                int iCount = Count;
                int iEnd = iCount;

                // Value is extended to the left (the first sample is just before the current zoom range minimum).
                // This ensures the values before the current view are included.
                int iBegin = Get(0).x < m_ivXRange.Min ? 1 : 0;

                if (Get(iCount - 1).x > m_ivXRange.Max)  // Same for the right side.
                    iEnd = iCount - 1;

                // Example: window x values 1000, 3000, 5000, 9000 with range 2000 to 8000 give
                // iBegin 1 and iEnd 3, so only the y values at 3000 and 5000 are taken in.
                for (int i = iBegin; i < iEnd; ++i)
                {
                    Vector2 vCur = Get(i);
                    ivRet = Interval.Union(ivRet, new Interval(vCur.y, vCur.y));
                }
            }
            return ivRet;
        }

        #endregion

        public bool OutOfRange
        {
            get
            {
                return m_bOutOfRange;
            }
            set
            {
                m_bOutOfRange = value;
            }
        }

        public bool MonitoringBad
        {
            get
            {
                return m_bMonitoringBad;
            }
            set
            {
                m_bMonitoringBad = value;
            }
        }

        private bool NoDataRecorded
        {
            get
            {
                return m_tb.SampleCount == 0;
            }
        }

        public string GetErrorText()
        {
            // The first match wins: suppression, then bad monitoring, then an empty buffer, then
            // out of range; if none applies, the text is empty.
            if (_bSuppressErrorMessages)
                return String.Empty;

            if (MonitoringBad)
                return Strings.WaitingForData;
            if (NoDataRecorded)
                return Strings.NoDataRecorded;
            if (OutOfRange)
                return Strings.OutOfViewRange;
            return "";
        }

        /// <summary>
        /// Resets the window so indices computed for the old buffer aren't used before the next
        /// SetXRange.
        /// </summary>
        public void BufferSizeChanged()
        {
            m_iBegin = 0;
            m_iEnd = 0;
        }

        /// <summary>
        /// Only read by this class, through GetSample, GLB, LUB and SampleCount.
        /// </summary>
        TraceBuffer m_tb;

        int m_iBegin;
        int m_iEnd;

        /// <summary>
        /// Set from outside through the properties and read only by GetErrorText.
        /// </summary>
        bool m_bOutOfRange;
        bool m_bMonitoringBad;

        /// <summary>
        /// Last range given to SetXRange, kept for ComputeMinMaxY's edge checks.
        /// </summary>
        Interval m_ivXRange;

        bool _bSuppressErrorMessages; // we do not want to see messages for deactivated variables
    } // DataSource

    #endregion
}

namespace PELTELOR.ElreVia.Trace
{
    #region class ListRO<T>

    /// <summary>
    /// Keeps a reference to the wrapped list, so its later changes appear through this view, while
    /// every mutator throws NotSupportedException.
    /// </summary>
    class ListRO<T> : IList<T>
    {
        public ListRO(IList<T> l)
        {
            if (l == null)
                throw new ArgumentNullException("l");
            m_list = l;
        }

        public int IndexOf(T item)
        {
            return m_list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException("The list is read-only.");
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("The list is read-only.");
        }

        public T this[int index]
        {
            get
            {
                return m_list[index];
            }
            set
            {
                throw new NotSupportedException("The list is read-only.");
            }
        }

        public void Add(T item)
        {
            throw new NotSupportedException("The list is read-only.");
        }

        public void Clear()
        {
            throw new NotSupportedException("The list is read-only.");
        }

        public bool Contains(T item)
        {
            return m_list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get 
            {
                return m_list.Count;
            }
        }

        /// <summary>
        /// Reports true whatever the wrapped list allows.
        /// </summary>
        public bool IsReadOnly
        {
            get 
            { 
                return true; 
            }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException("The list is read-only.");
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        IList<T> m_list;
    }

    #endregion

    #region class ChunkedList

    // Note: ChunkedList is implemented for understandability, and not for efficiency.
    class ChunkedList<T> : IList<T>
    {
        /// <summary>
        /// Starts with one empty chunk; Count, Add and indexing all rely on at least one chunk
        /// existing.
        /// </summary>
        public ChunkedList(int nChunkExp)
        {
            Init(nChunkExp);
            m_chunks = new List<List<T>>();
            AddChunk();
        }

        public ChunkedList(int nChunkExp, ICollection<T> data)
        {
            Init(nChunkExp);
            int iCount = data.Count;
            // Sizes the chunk directory ahead: 10000 items with exponent 12 give 1 + (9999 >> 12)
            // = 3, and no items give 0, after which AddChunk still adds the first chunk.
            int iChunks = 1 + ((iCount - 1) >> m_nChunkExp);
            m_chunks = new List<List<T>>(iChunks);
            AddChunk();
            foreach (T item in data)
                Add(item);
        }

        private void Init(int nChunkExp)
        {
            // The exponent is limited to 1..30 so the chunk size 1 << exp stays a positive int.
            if (nChunkExp <= 0 || nChunkExp > sizeof(int) * 8 - 2)
                throw new ArgumentOutOfRangeException("nChunkExp");
            m_nChunkExp = nChunkExp;
            m_nChunkMask = (1U << m_nChunkExp) - 1U;
        }

        private List<T> AddChunk()
        {
            // Each chunk is created at full capacity, so appends into it don't reallocate.
            List<T> newChunk = new List<T>((int)m_nChunkMask + 1);
            m_chunks.Add(newChunk);
            return newChunk;
        }

        public int IndexOf(T item)
        {
            // Offsets are accumulated chunk by chunk, so the first match comes back as an index
            // into the whole list.
            int iRes = 0;
            foreach (List<T> ct in m_chunks)
            {
                int iIdx = ct.IndexOf(item);
                if (iIdx != -1)
                    return iRes + iIdx;
                iRes += ct.Count;
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");

            // Only appending is allowed, since an insert in the middle would break the rule that
            // every chunk but the last is full.
            if (index != Count)
                throw new NotSupportedException("Only insertion at the end is supported.");

            Add(item);
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Removal is not supported.");
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                // Example with exponent 12: index 5000 goes to chunk 5000 >> 12 = 1 at offset 5000
                // & 4095 = 904.
                int iChunkIndex = (int)((uint)index >> m_nChunkExp);
                int iRemIndex = (int)((uint)index & m_nChunkMask);
                return m_chunks[iChunkIndex][iRemIndex];
            }
            set
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                int iChunkIndex = (int)((uint)index >> m_nChunkExp);
                int iRemIndex = (int)((uint)index & m_nChunkMask);
                m_chunks[iChunkIndex][iRemIndex] = value;
            }
        }

        public void Add(T item)
        {
            List<T> tCurChunk = m_chunks[m_chunks.Count - 1];
            // A new chunk is opened only when the last one holds mask + 1 items, which keeps every
            // earlier chunk full.
            if (tCurChunk.Count == (m_nChunkMask + 1))
                tCurChunk = AddChunk();
            tCurChunk.Add(item);
        }

        public void Clear()
        {
            // One empty chunk is re-added because Count and Add index the last chunk.
            m_chunks.Clear();
            AddChunk();
        }

        public bool Contains(T item)
        {
            foreach (List<T> ct in m_chunks)
            {
                if (ct.Contains(item))
                    return true;
            }
            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            int aIdx = arrayIndex;
            foreach (List<T> ct in m_chunks)
            {
                ct.CopyTo(array, aIdx);
                aIdx += ct.Count;
            }
        }

        public int Count
        {
            get
            {
                int iChunks = m_chunks.Count;
                Debug.Assert(iChunks >= 1);

                // Holds only while every chunk but the last is full; with 4096-item chunks, 3
                // chunks and 10 items in the last give 2 * 4096 + 10 = 8202.
                return (iChunks - 1) * (int)(m_nChunkMask + 1) + m_chunks[iChunks - 1].Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes from the middle of a chunk and shifts later items down one place, keeping the
        /// full-chunk rule that indexing and Count rely on.
        /// </summary>
        public bool Remove(T item)
        {
            for (int i = 0; i < m_chunks.Count; ++i)
            {
                if (m_chunks[i].Remove(item))
                {
                    for (int j = i + 1; j < m_chunks.Count && m_chunks[j].Count > 0; ++j)
                    {
                        m_chunks[j - 1].Add(m_chunks[j][0]);
                        m_chunks[j].RemoveAt(0);
                    }
                    // An emptied last chunk is dropped, but at least one chunk is kept.
                    if (m_chunks.Count > 1 && m_chunks[m_chunks.Count - 1].Count == 0)
                        m_chunks.RemoveAt(m_chunks.Count - 1);
                    return true;
                }
            }
            return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Yields lazily, in index order across the chunks.
            foreach (List<T> ct in m_chunks)
                foreach (T item in ct)
                    yield return item;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (List<T> ct in m_chunks)
                foreach (T item in ct)
                    yield return item;
        }

        private int m_nChunkExp; // 2^exp == Chunk Size, 1 <= exp <= 30
        private uint m_nChunkMask; // = (1 << exp) - 1 : Equals chunk size - 1.
        private List<List<T>> m_chunks;
    }

    #endregion
}
