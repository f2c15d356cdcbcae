using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Stores the source position information.
    /// </summary>
    internal class SourcePosition : ISourcePosition
    {
        /// <summary>
        /// Project handle.
        /// </summary>
        private readonly Int32 m_nProj;

        /// <summary>
        /// Object's guid.
        /// </summary>
        private readonly Guid m_gdObj;

        /// <summary>
        /// Length.
        /// </summary>
        private readonly Int16 m_nLength;

        /// <summary>
        /// The position Combination since it can be negative, the Combination is stored as a long.
        /// </summary>
        private readonly Int64 m_nPosition;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nProj">Project handle.</param>
        /// <param name="gdObj">Object's Guid.</param>
        /// <param name="nPosition">The position or -1 if undefined.</param>
        /// <param name="sPositionOffset">The offset of the Position.</param>
        /// <param name="nLength">Length or 0 for position.</param>
        public SourcePosition(Int32 nProj, Guid gdObj, Int64 nPosition, Int16 sPositionOffset, Int16 nLength)
        {
            // The project handle is stored exactly as given; no check is made here for an invalid
            // handle.
            m_nProj = nProj;
            m_gdObj = gdObj;
            // Position and offset are packed into one Int64 here and unpacked again by Position
            // and PositionOffset, so the value given back is whatever PositionHelper's split
            // returns, not necessarily the arguments passed in.
            m_nPosition = PositionHelper.CombinePosition(nPosition, sPositionOffset);
            // The length is kept apart from the combined value and is not range-checked.
            m_nLength = nLength;
        }

        /// <summary>
        /// ISourcePosition's GetProject.
        /// </summary>
        /// <returns>The project handle or PI_INVALID_HANDLE.</returns>
        public Int32 ProjectHandle
        {
            get
            {
                return m_nProj;
            }
        }

        /// <summary>
        /// ISourcePosition's GetObjectGuid.
        /// </summary>
        /// <returns>The object.</returns>
        public Guid ObjectGuid
        {
            get
            {
                return m_gdObj;
            }
        }

        /// <summary>
        /// The position.
        /// </summary>
        public Int64 Position
        {
            get
            {
                // Only the position part of the combined value is kept; the offset part is
                // discarded. Changing how the value is combined in the constructor requires
                // changing both getters to match.
                PositionHelper.SplitPosition(m_nPosition, out var position, out _);
                return position;
            }
        }

        /// <summary>
        /// The Position Offset.
        /// </summary>
        public Int16 PositionOffset
        {
            get
            {
                // Reads the offset out of the same combined value that Position uses, so both
                // getters always agree on one stored number.
                PositionHelper.SplitPosition(m_nPosition, out _, out Int16 offset);
                return offset;
            }
        }

        /// <summary>
        /// ISourcePosition's GetLength.
        /// </summary>
        /// <returns>The length.</returns>
        public Int16 Length
        {
            get
            {
                return m_nLength;
            }
        }


        /// <summary>
        /// Exposes the raw combined value so callers can compare or store positions without
        /// splitting them. It is only meaningful to code that uses PositionHelper's encoding.
        /// </summary>
        public long PositionCombination => m_nPosition;


    }
}
