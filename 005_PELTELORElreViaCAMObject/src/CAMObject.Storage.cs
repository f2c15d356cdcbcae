/*
 * Declares the persisted state of a cam: name, master/slave area, periodicity and period, points,
 * segments, tappet tracks, the continuity bit mask and properties. Each field carries its storage
 * version and serialization key. The bool, double and uint fields are duplicated by copying the
 * value; the reference-typed fields are duplicated by cloning.
 */
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CAMObject
{
    public partial class CAMObject
    {

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _Name;

        [DefaultSerialization("Dimension")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        private CAMArea _Dimension;

        [DefaultSerialization("Periodic")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [StorageVersion("3.3.0.0")]
        private bool _Periodic;

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Period")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private double _Period;

        [DefaultDuplication(DuplicationMethod.Clone)]
        [DefaultSerialization("Points")]
        [StorageVersion("3.3.0.0")]
        private ArrayList _Points;

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Segments")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ArrayList _Segments;

        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("TappetTracks")]
        private ArrayList _TappetTracks;

        /// <summary>
        /// Bit n enables the continuity check of order n in CheckContinuity (0 position, 1
        /// velocity, 2 acceleration, 3 jerk), so the default 7 checks the first three and leaves
        /// jerk unchecked.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("ContinuityRequirements")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private uint _ContinuityRequirements = 0x00000007;  // default all three

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Properties")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private CAMProperty _Properties;
    }
}
