using System;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Defines a position identifier used by Shared memory variables on a real PLC
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PositionIdAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PositionIdAttribute"/> class.
        /// </summary>
        /// <param name="position">The position identifier</param>
        public PositionIdAttribute(long position)
        {
            Position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionIdAttribute"/> class.
        /// </summary>
        /// <param name="position">The position identifier</param>
        /// <param name="offset">The offset within the position the value is placed.</param>
        public PositionIdAttribute(long position, short offset) : this(position)
        {
            // The offset is a short, so it only covers positions up to 32767 within a slot.
            Offset = offset;
        }

        /// <summary>
        /// Gets the position identifier.
        /// This property will be used when the position identification is not unique.
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the offset within the position the value is placed.
        /// </summary>
        public short? Offset { get; private set; }
    }
}
