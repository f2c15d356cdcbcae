/*
 * Stores time-stamped double samples in time order and answers lookups by time for plotting and
 * cursor queries. TraceSample is the immutable pair of stamp and value. TraceBuffer appends
 * samples to a ChunkedList until the configured maximum is reached or memory runs out, then
 * switches to a RingBuffer built from that list; m_samples points at whichever list is active.
 * Stamps are in microseconds or milliseconds depending on m_bMicros, and intervals handed to
 * plotting are scaled to microseconds. Searches go through GLB and LUB, which rely on the
 * nondescending order that AddSample and AddDataPackage enforce.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Value type holding one recorded point; a default instance has stamp 0 and value 0, which
    /// GetValue uses as a placeholder when no index is found.
    /// </summary>
    [DebuggerDisplay("{TimeStamp} : {Value}")]
    public struct TraceSample
    {
        public TraceSample(ulong ulTimeStamp, double dValue)
        {
            m_ulTimeStamp = ulTimeStamp;
            m_dValue = dValue;
        }

        public TraceSample(ulong ulTimeStamp, object oValue)
            : this(ulTimeStamp, Convert.ToDouble(oValue))
        {
        }

        /// <summary>
        /// Returns the parsed value boxed as objType, or null for an unsupported type or unparsable
        /// text; exceptions from the integer parses are caught below and also become null. The
        /// floating types replace commas with dots and parse with invariant culture, so "2,5" and
        /// "2.5" both yield 2.5.
        /// </summary>
        public static object ParseValue(string stValue, Type objType)
        {
            try
            {
                if (objType == typeof(bool)) { return Byte.Parse(stValue); }
                if (objType == typeof(byte)) { return Byte.Parse(stValue); }
                if (objType == typeof(sbyte)) { return SByte.Parse(stValue); }
                if (objType == typeof(ushort)) { return UInt16.Parse(stValue); }
                if (objType == typeof(short)) { return Int16.Parse(stValue); }
                if (objType == typeof(uint)) { return UInt32.Parse(stValue); }
                if (objType == typeof(int)) { return Int32.Parse(stValue); }
                if (objType == typeof(ulong)) { return UInt64.Parse(stValue); }
                if (objType == typeof(long)) { return Int64.Parse(stValue); }

                if (objType == typeof(float))
                {
                    float fVal;
                    if (float.TryParse(stValue.Replace(",", "."), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out fVal))
                        return fVal;
                    return null;
                }
                if (objType == typeof(double))
                {
                    double dVal;
                    if (Double.TryParse(stValue.Replace(",", "."), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out dVal))
                        return dVal;
                    return null;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Never returns null: text that doesn't parse, or parses to infinity or NaN, yields a NaN
        /// value at the given stamp. AddSample rejects NaN values, so such items are kept only by
        /// callers that store them directly.
        /// </summary>
        public static TraceSample? CreateTraceBufferItem(ulong ulTimeStamp, string stValue)
        {
            object o = ParseValue(stValue, typeof(double));
            if (o != null && !Double.IsInfinity((double)o) && !Double.IsNaN((double)o))
                return new TraceSample(ulTimeStamp, o);

            // even if the value can't be parsed, we want to record the sample
            // -> we have to record a dummy so far as the breakpoint _time_ has to be recorded
            return new TraceSample(ulTimeStamp, Double.NaN);
        }

        private ulong m_ulTimeStamp;
        public double Value { get { return m_dValue; } }
        private double m_dValue;

        public ulong TimeStamp { get { return m_ulTimeStamp; } }
    } // TraceSample

    [DebuggerDisplay("Count: {m_rb.Count}/{m_rb.Capacity}")]
    public class TraceBuffer
    {
        /// <summary>
        /// Chunks hold 1 &lt;&lt; 12 = 4096 samples each.
        /// </summary>
        const int CHUNK_EXP = 12;

        public TraceBuffer(uint uiMaxBufferSize, bool bMicros)
        {
            // Counts and indices are int, so a maximum above Int32.MaxValue could never be
            // compared or reached safely and is rejected.
            if (uiMaxBufferSize > Int32.MaxValue) // overflow
            {
                throw new ArgumentException("Buffer size is too large");
            }
            m_uiMaxBufferSize = uiMaxBufferSize;
            m_store = new ChunkedList<TraceSample>(CHUNK_EXP);
            m_rb = null;
            m_samples = m_store;
            m_bMicros = bMicros;
        }

        public TraceBuffer(uint uiMaxBufferSize, bool bMicros, ICollection<TraceSample> samples)
        {
            if (uiMaxBufferSize > Int32.MaxValue)
            {
                throw new ArgumentException("Buffer size is too large");
            }
            // The initial samples are copied into a fresh chunked store; there may be no more of
            // them than the maximum, and their order is not checked here.
            if (samples.Count > uiMaxBufferSize)
            {
                throw new ArgumentException("Too many samples");
            }
            m_uiMaxBufferSize = uiMaxBufferSize;
            m_store = new ChunkedList<TraceSample>(CHUNK_EXP, samples);
            m_rb = null;
            m_samples = m_store;
            m_bMicros = bMicros;
        }

        public bool MicroSeconds
        {
            get
            {
                return m_bMicros;
            }
        }

        /// <summary>
        /// Rewrites each stored sample through TraceRec.AdaptSample with the old and new
        /// resolution, then records the new flag; calling with the current setting does nothing.
        /// </summary>
        public void SetTimeResolution(bool bMicros)
        {
            if (bMicros != m_bMicros)
            {
                int c = m_samples.Count;
                for (int i = 0; i < c; ++i)
                {
                    TraceSample ms = m_samples[i];
                    m_samples[i] = TraceRec.AdaptSample(ms, m_bMicros, bMicros);
                }
                m_bMicros = bMicros;
            }
        }

        public void Clear()
        {
            // Points back at the chunked store before clearing, so a buffer that had switched to
            // the ring buffer grows again; m_rb = null re-enables the size check in AddI.
            m_samples = m_store;
            m_samples.Clear();
            m_rb = null;
        }

        /// <summary>
        /// Check wether there are samples in the buffer.
        /// </summary>
        public bool Empty
        {
            get
            {
                return m_samples.Count == 0;
            }
        }

        /// <summary>
        /// Wraps the live list rather than copying it, so later adds show through the returned
        /// view, while writes through it throw.
        /// </summary>
        public IList<TraceSample> Samples
        {
            get
            {
                return new ListRO<TraceSample>(m_samples);
            }
        }

        public int SampleCount
        {
            get
            {
                return m_samples.Count;
            }
        }

        public TraceSample GetSample(int i)
        {
            return m_samples[i];
        }

        /// <summary>
        /// Get the time stamp of the newest sample.
        /// </summary>
        public ulong NewestTimeStamp
        {
            get
            {
                // An empty buffer reports 0; AddDataPackage checks for an empty buffer before
                // reading this.
                if (m_samples.Count == 0)
                    return 0;
                return m_samples[m_samples.Count-1].TimeStamp;
            }
        }

        /// <summary>
        /// Get the time range of the last <paramref name="iNumSamples"/> samples.
        /// </summary>
        /// <param name="iNumSamples">The number of samples. If -1, consider all.</param>
        /// <returns>The range of samples. If no samples are recorded, return an empty interval.</returns>
        public Interval GetTimeRange(int iNumSamples)
        {
            Debug.Assert(iNumSamples >= -1);

            if (m_samples.Count == 0 || iNumSamples == 0)
                return Interval.Identity();

            int iNumSamp = m_samples.Count;
            // Example: 10 samples in milliseconds with iNumSamples 3 gives iBegin 7; stamps 40 and
            // 90 at indices 7 and 9 give an interval of 40000 to 90000 microseconds. Asking for
            // more samples than exist starts at index 0.
            int iBegin = iNumSamples == -1 ? 0 : Math.Max(0, iNumSamp - iNumSamples);
            return new Interval(
                m_bMicros ? m_samples[iBegin].TimeStamp : m_samples[iBegin].TimeStamp * 1000,
                m_bMicros ? m_samples[iNumSamp - 1].TimeStamp : m_samples[iNumSamp - 1].TimeStamp * 1000 );
        }

        /// <summary>
        /// Gets the value at a particular time.
        /// </summary>
        /// <param name="ulTime">The time.</param>
        /// <param name="d">Out: The value.</param>
        /// <returns>Indicates whether there was a sample at this time.</returns>
        public bool GetValue(ulong ulTime, out double d)
        {
            // The GLB index is used only if its sample's stamp equals ulTime exactly; otherwise d
            // is 0 and false is returned.
            int i = GLB(ulTime);
            TraceSample ts = i == -1 ? new TraceSample() : m_samples[i];
            if (i != -1 && ts.TimeStamp == ulTime)
            {
                d = ts.Value;
                return true;
            }
            d = 0;
            return false;
        }

        public TraceSample? FindItem(ulong ulTime, bool bSearchUp, bool bSkipOne)
        {
            // bSkipOne moves one index further in the search direction, past the bound itself; an
            // index pushed outside 0..Count-1 yields null.
            int iIdx = bSearchUp ? LUB(ulTime) : GLB(ulTime);
            if (bSkipOne)
                iIdx += bSearchUp ? 1 : -1;

            if (iIdx >= 0 && iIdx < m_samples.Count)
            {
                return m_samples[iIdx];
            }
            return null; // item not in list
        }

        public TraceSample? FindClosestItem(ulong ulTime)
        {
            // With a GLB index, the sample there and the next one are compared by distance to
            // ulTime, and ties go to the earlier one. The unsigned subtractions rely on the GLB
            // stamp not exceeding ulTime and the next stamp not being below it. Example: stamps 10
            // and 16 with ulTime 13 give distances 3 and 3, so 10 wins.
            int iIdx = GLB(ulTime);
            if (iIdx != -1 && iIdx < m_samples.Count)
            {
                TraceSample tsCand = m_samples[iIdx];
                int iNextIdx = iIdx + 1;
                if (iNextIdx < m_samples.Count)
                {
                    TraceSample tsNext = m_samples[iNextIdx];
                    ulong ulDistPrev = ulTime - tsCand.TimeStamp;
                    ulong ulDistNext = tsNext.TimeStamp - ulTime;
                    return ulDistPrev <= ulDistNext ? tsCand : tsNext;
                }
                return tsCand;
            }
            // Without a GLB index, falls back to the LUB sample, if there is one.
            int iUpperIdx = LUB(ulTime);
            if (iUpperIdx != -1 && iUpperIdx < m_samples.Count)
            {
                return m_samples[iUpperIdx];
            }
            return null; // item not in list
        }

        public bool AddSample(TraceSample ts)
        {
            int iCount = m_samples.Count;
            // && binds tighter than ||, so this rejects a stamp older than the newest one, or any
            // infinite or NaN value; equal stamps are accepted, and false leaves the buffer
            // unchanged.
            if (iCount != 0 && ts.TimeStamp < m_samples[iCount-1].TimeStamp || Double.IsInfinity(ts.Value) || Double.IsNaN(ts.Value))
            {
                return false;
            }
            AddI(ts);
            return true;
        }

        private void AddI(TraceSample ts)
        {
            // The switch is needed when the chunked store is still active and has reached the
            // maximum, or when the append below runs out of memory.
            bool bFixInvariant = m_rb == null && m_store.Count >= m_uiMaxBufferSize;

            if (!bFixInvariant)
            {
                try
                {
                    m_samples.Add(ts);
                }
                catch (OutOfMemoryException)
                {
                    bFixInvariant = true;
                }
            }

            if (bFixInvariant)
            {
                // Switch to a ring buffer and keep the last sample
                // before adding the new one.

                TraceSample tsLast = m_samples[m_samples.Count - 1];

                // A non-null m_rb turns off the size check above, so later adds go straight to the
                // ring buffer.
                m_rb = new RingBuffer<TraceSample>(m_samples, m_samples.Count - 1);
                m_samples = m_rb;

                m_samples.Add(tsLast);
                m_samples.Add(ts);
            }
        }

        /// <summary>
        /// Add a list of samples to the buffer. The time stamp must be nondescending, otherwise, false is returned.
        /// </summary>
        /// <param name="ts">The time stamps.</param>
        /// <param name="ys">The values.</param>
        /// <returns>Whether samples were added.</returns>
        public bool AddDataPackage(IList<ulong> ts, IList<object> ys)
        {
            Debug.Assert(ts != null && ys != null && ts.Count == ys.Count);
            // A descending package is rejected as a whole before anything is added.
            if (!IsNonDescending(ts))
                return false;

            int iCount = m_samples.Count;

            // Note: Use LUB here to avoid overlap.
            int iTsIdx = iCount == 0 ? 0 : Fun.LUB<ulong>(NewestTimeStamp + 1, Comp, ts);
            // Scanning starts at the position Fun.LUB finds for NewestTimeStamp + 1 in ts, or at 0
            // for an empty buffer; each remaining value is converted to double, and infinite or
            // NaN ones are skipped without failing the package.
            for (; iTsIdx != ts.Count; ++iTsIdx)
            {
                double y = Convert.ToDouble(ys[iTsIdx]);
                if (!Double.IsInfinity(y) && !Double.IsNaN(y))
                    AddI(new TraceSample(ts[iTsIdx], y));
            }
            // Success is judged by the count before and after, so a package that contributes no
            // accepted values returns false.
            return m_samples.Count != iCount;
        }

        private static bool IsNonDescending(IEnumerable<ulong> uls)
        {
            // Starting from 0 accepts any first stamp, since ulong has no smaller value; an empty
            // sequence counts as nondescending.
            ulong ulPrev = 0;
            foreach (ulong ul in uls)
            {
                if (ul < ulPrev)
                    return false;
                ulPrev = ul;
            }
            return true;
        }
        private static int Comp(ulong ul1, ulong ul2) { return ul1.CompareTo(ul2); }
        private static int CompSamp(TraceSample ts1, TraceSample ts2)
        {
            return Comp(ts1.TimeStamp, ts2.TimeStamp);
        }

        /// <summary>
        /// Searches the active list by time stamp only, using a probe sample with value 0; callers
        /// treat -1 as no index.
        /// </summary>
        public int GLB(ulong ulTime)
        {
            return Fun.GLB<TraceSample>(new TraceSample(ulTime, 0), CompSamp, m_samples);
        }

        public int LUB(ulong ulTime)
        {
            return Fun.LUB<TraceSample>(new TraceSample(ulTime, 0), CompSamp, m_samples);
        }

        // Maximum space to be used for the trace buffer
        // This puts an upper limit on the number of samples to be recorded.
        uint m_uiMaxBufferSize;

        /// <summary>
        /// Growable store used until the maximum is reached, and the list Clear returns to.
        /// </summary>
        ChunkedList<TraceSample> m_store;
        /// <summary>
        /// Null until AddI switches to a ring buffer.
        /// </summary>
        RingBuffer<TraceSample> m_rb;

        /// <summary>
        /// The list all reads and writes go through: either m_store or m_rb.
        /// </summary>
        IList<TraceSample> m_samples;

        /// <summary>
        /// True when stamps are microseconds; otherwise they are milliseconds and are multiplied by
        /// 1000 wherever intervals or plot points are produced.
        /// </summary>
        bool m_bMicros;

        }
}
