using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CodeBase.Mappings
{
    /// <summary>
    /// Used for storing information about various ranges on the hardware. The various ranges are Output, Input, Merker etc.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = "These methods are not required in our case.")]
    public abstract class MapRange : IComparable
    {
        /// <summary>Gets the grouping.</summary>
        public IReadOnlyList<int> Grouping { get; protected set; }
        
        /// <summary>Gets the group overlapping.</summary>
        public IReadOnlyList<int> GroupOverlapping { get; protected set; }
        
        /// <summary>Gets the index.</summary>
        public int Index { get; protected set; }
        
        /// <summary>Gets the size.</summary>
        public int Size { get; protected set; }
        
        /// <summary>Gets the range.</summary>
        public string Range { get; protected set; }
        
        /// <summary>Gets the minimum index.</summary>
        public int MinIndex { get; protected set; }
        
        /// <summary>Gets the maximum index.</summary>
        public int MaxIndex { get; protected set; }
        
        /// <summary>Gets the row offset.</summary>
        public int RowOffset { get; protected set; }

        /// <summary>Indicates if it is the same object.</summary>
        /// <param name="left">The left <see cref="MapRange" />.</param>
        /// <param name="right">The right <see cref="MapRange" />.</param>
        /// <returns>True if the left <see cref="MapRange" /> is the same object as the right <see cref="MapRange" />.</returns>
        public static bool operator ==(MapRange left, MapRange right)
        {
            // The cast to object compares references, so this check does not call the overloaded
            // operator recursively.
            if ((object)left == null)
            {
                return (object)right == null;
            }

            // Two different instances with equal values are also equal here, despite what the
            // summary says.
            return left.Equals(right);
        }
        
        /// <summary>Indicates if it is not the same object.</summary>
        /// <param name="left">The left <see cref="MapRange" />.</param>
        /// <param name="right">The right <see cref="MapRange" />.</param>
        /// <returns>True if the left <see cref="MapRange" /> is not the same object as the right <see cref="MapRange" />.</returns>
        public static bool operator !=(MapRange left, MapRange right)
        {
            return !(left == right);
        }

        /// <summary>Indicates if the left <see cref="MapRange" /> is smaller than the right <see cref="MapRange" />.</summary>
        /// <param name="left">The left <see cref="MapRange" />.</param>
        /// <param name="right">The right <see cref="MapRange" />.</param>
        /// <returns>True if the left <see cref="MapRange" /> is smaller than the right <see cref="MapRange" />. Otherwise false.</returns>
        public static bool operator <(MapRange left, MapRange right)
        {
            // A null left operand throws here, while a null right operand compares as greater,
            // because CompareTo puts null after everything.
            return left.CompareTo(right) < 0;
        }

        /// <summary>Indicates if the left <see cref="MapRange" /> is greater than the right <see cref="MapRange" />.</summary>
        /// <param name="left">The left <see cref="MapRange" />.</param>
        /// <param name="right">The right <see cref="MapRange" />.</param>
        /// <returns>True if the left <see cref="MapRange" /> is greater than the right <see cref="MapRange" />. Otherwise false.</returns>
        public static bool operator >(MapRange left, MapRange right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Compares this instance with a specified <see cref="object"/> and indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified object.
        /// </summary>
        /// <param name="obj">An <see cref="object"/> to compare with this instance.</param>
        /// <returns>-1, 0, or 1.</returns>
        public virtual int CompareTo(object obj)
        {
            if (obj == null)
            {
                return -1;
            }

            MapRange other = obj as MapRange;
            if (other != null)
            {
                // Ordering uses only Index, so ranges with the same Index and different sizes sort
                // as equal while Equals still treats them as different.
                return this.Index.CompareTo(other.Index);
            }

            // Comparing with a value that is not a MapRange throws instead of returning an order.
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Object is not a {0}.", typeof(MapRange).FullName));
        }

        /// <summary>Returns a value indicating whether this instance and a specified <see cref="object"/> represent the same type and value.</summary>
        /// <param name="obj">An <see cref="object"/> to compare with this instance.</param>
        /// <returns>True or false.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            MapRange other = obj as MapRange;
            if (other == null)
            {
                return false;
            }
            
            // Grouping is compared with the list's own Equals, which for a plain list is reference
            // equality, so equal contents in two separate lists do not match; a null Grouping
            // throws.
            if (!this.Grouping.Equals(other.Grouping))
            {
                return false;
            }
            
            if (!this.Index.Equals(other.Index))
            {
                return false;
            }
            
            if (!this.Size.Equals(other.Size))
            {
                return false;
            }
            
            // A null Range on this side throws here, even though GetHashCode accepts a null Range.
            if (!this.Range.Equals(other.Range))
            {
                return false;
            }
            
            if (!this.RowOffset.Equals(other.RowOffset))
            {
                return false;
            }
            
            // The hash check adds nothing once every hashed field above has matched; it only
            // repeats that work.
            if (!this.GetHashCode().Equals(other.GetHashCode()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            int hash = 17;
            // The hash is multiplied, not added, so a Range hash of -23 sets it to 0 and the seed
            // is lost; a null Range multiplies by 1 and keeps 17.
            hash = hash * (this.Range != null ? this.Range.GetHashCode() + 23 : 1);
            // This uses the hash of the Grouping list object, which agrees with the reference
            // comparison in Equals.
            hash = hash * 23 + this.Grouping.GetHashCode();
            hash = hash * 23 + this.Index.GetHashCode();
            hash = hash * 23 + this.Size.GetHashCode();
            hash = hash * 23 + this.RowOffset.GetHashCode();

            return hash;
        }
    }
}
