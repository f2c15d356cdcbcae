using System;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Attribute that mark a binding as point.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PointAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class.
        /// </summary>
        /// <param name="positionId">Id of the position array that contains all points.</param>
        public PointAttribute(long positionId)
        {
            // With this constructor both offsets stay null, meaning no offset applies.
            PositionId = positionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class.
        /// </summary>
        /// <param name="positionId">Id of the position array that contains all points.</param>
        /// <param name="variableNameOffset">Offset of the Variable.</param>
        /// <param name="sizeOffset">Offset of the Size.</param>
        public PointAttribute(long positionId, short variableNameOffset, short sizeOffset)
        {
            // Offsets are nullable so "no offset" can be told apart from offset 0.
            PositionId = positionId;
            VariableNameOffset = variableNameOffset;
            SizeOffset = sizeOffset;
        }

        /// <summary>
        /// Gets the id of the position array that contains all points.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets the offset of the Variable.
        /// </summary>
        public Nullable<short> VariableNameOffset { get; private set; }

        /// <summary>
        /// Gets the offset of the Size.
        /// </summary>
        public Nullable<short> SizeOffset { get; private set; }
    }
}
