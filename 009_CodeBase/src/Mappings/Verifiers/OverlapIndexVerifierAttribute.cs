/*
 * Checks a device's mapping ranges for index overlaps and reports each overlap as a separate
 * warning. Verifier builds a lazy sequence of error instances and keeps its enumerator in a field;
 * MoveNext advances it and copies the current error's messages, severity and position onto this
 * instance. Verifier must run before MoveNext, since MoveNext reads the enumerator that Verifier
 * stores. Errors are computed only as the enumerator advances, so each MoveNext call may do part
 * of the pairwise scan.
 */
namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using PELTELOR.ElreVia.Core.Messages;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Class to verify the overlap index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OverlapIndexVerifierAttribute : Attribute, IMultipleMessagesVerifier, IDeviceVerifier, IPositionable
    {
        /// <summary>
        /// Current attribut enumerator.
        /// </summary>
        private IEnumerator<OverlapIndexVerifierAttribute> errorMessages;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlapIndexVerifierAttribute"/> class.
        /// </summary>
        /// <param name="firstMappingParameterId">Mapping parameter id.</param>
        /// <param name="indexColumnOffset">Index column offset.</param>
        /// <param name="mappingType">Mapping Type.</param>
        public OverlapIndexVerifierAttribute(long firstMappingParameterId, short indexColumnOffset, Type mappingType)
        {
            // The parameter id is the base for each reported row position, the offset becomes the
            // reported column, and the mapping type selects which bindings are loaded for the
            // scan.
            this.FirstMappingParameterId = firstMappingParameterId;
            this.IndexColumnOffset = indexColumnOffset;
            this.MappingType = mappingType;
        }

        /// <summary>
        /// Gets the first mapping parameter id.
        /// </summary>
        public long FirstMappingParameterId { get; private set; }

        /// <summary>
        /// Gets the index column offset.
        /// </summary>
        public short IndexColumnOffset { get; private set; }

        /// <summary>
        /// Gets the mapping type.
        /// </summary>
        public Type MappingType { get; private set; }

        /// <summary>
        /// Gets the Full Message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the Short Message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the Severity.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is denied save.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the Position.
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the PositionOffset.
        /// </summary>
        public short PositionOffset { get; private set; }

        /// <summary>
        /// Process the verification.
        /// </summary>
        /// <param name="deviceBinding">Device binding intance.</param>
        /// <returns>Returns true when there is no error.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Replaces any earlier enumerator, so each call restarts the scan from the first
            // error.
            this.errorMessages = this.GenerateErrorMessages(deviceBinding).GetEnumerator();
            // Advancing once both answers whether any overlap exists and fills this instance with
            // the first error, so true means no overlap was found.
            return !this.MoveNext();
        }

        /// <summary>
        /// Return if is possible to move for next enumerator.
        /// </summary>
        /// <returns>True if is possible to move for next, other false.</returns>
        public bool MoveNext()
        {
            bool result = this.errorMessages.MoveNext();
            var currentAttribute = this.errorMessages.Current;

            // The properties are overwritten only when there is a current error, so otherwise they
            // keep what the previous call set.
            if (currentAttribute != null)
            {
                FullMessage = currentAttribute.FullMessage;
                ShortMessage = currentAttribute.ShortMessage;
                Severity = currentAttribute.Severity;
                Position = currentAttribute.Position;
                PositionOffset = currentAttribute.PositionOffset;
            }

            return result;
        }

        /// <summary>
        /// Generate all error messages into a collection.
        /// </summary>
        /// <param name="deviceBinding">Device binding.</param>
        /// <returns>Returns a mapping error collection.</returns>
        private IEnumerable<OverlapIndexVerifierAttribute> GenerateErrorMessages(IDeviceBinding deviceBinding)
        {
            // Maps each group number to the ranges in it. A range listed under several groups is
            // added to each of those lists, so it is checked against every group it belongs to.
            Dictionary<int, List<MapRange>> groupedMappingIndexes = new Dictionary<int, List<MapRange>>();
            List<long> positions = new List<long>();

            DeviceAdapter deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(this.MappingType);
            // Loads all bindings of the configured mapping type from the same object as the
            // binding being verified, not just that binding.
            foreach (IDeviceBinding mapping in deviceAdapter.LoadDevices(deviceBinding.MetaObject))
            {
                MapRange range = (mapping as IMapRangeable).MapRangeInformations;
                // Ranges of size zero or less take no indexes and are left out of the check.
                if (range.Size > 0)
                {
                    foreach (int group in range.Grouping)
                    {
                        if (!groupedMappingIndexes.ContainsKey(group))
                        {
                            groupedMappingIndexes.Add(group, new List<MapRange>());
                        }

                        groupedMappingIndexes[group].Add(range);
                    }
                }
            }

            foreach (List<MapRange> mappings in groupedMappingIndexes.Values)
            {
                // Sorting before the pair loop lets it test only whether the earlier range's end
                // reaches the later range's start.
                mappings.Sort((a, b) => a.CompareTo(b));
                if (mappings.Count > 1)
                {
                    for (int i = 0; i < mappings.Count; i++)
                    {
                        MapRange currentMapRange = mappings[i];
                        int currentMappingStartIndex = currentMapRange.Index;
                        // The end index is inclusive: a range at index 10 with size 4 covers 10 to
                        // 13, so a range starting at 12 overlaps it because 13 >= 12.
                        int currentMappingEndIndex = currentMapRange.Index + currentMapRange.Size - 1;
                        for (int j = i + 1; j < mappings.Count; j++)
                        {
                            MapRange mapRangeToVerify = mappings[j];
                            int mappingToVerifyStartIndex = mapRangeToVerify.Index;
                            if (currentMappingEndIndex >= mappingToVerifyStartIndex)
                            {
                                bool smartOverlap = false;

                                // Overlap is allowed when any group in the current range's
                                // GroupOverlapping is also one of the other range's groups.
                                if (currentMapRange.GroupOverlapping != null)
                                {
                                    foreach (int groupOverlap in currentMapRange.GroupOverlapping)
                                    {
                                        if (mapRangeToVerify.Grouping.Contains(groupOverlap))
                                        {
                                            smartOverlap = true;
                                        }
                                    }
                                }

                                if (!smartOverlap)
                                {
                                    var result = new OverlapIndexVerifierAttribute(this.FirstMappingParameterId, this.IndexColumnOffset, this.MappingType);
                                    // The range with the lower start index is treated as first; on
                                    // equal starts the current range is first.
                                    var first = currentMappingStartIndex <= mappingToVerifyStartIndex ? currentMapRange : mapRangeToVerify;
                                    var second = currentMappingStartIndex > mappingToVerifyStartIndex ? currentMapRange : mapRangeToVerify;
                                    // The warning is placed on the first range's row, found by
                                    // adding its row offset to the first mapping parameter id.
                                    long position = this.FirstMappingParameterId + first.RowOffset;

                                    // Each row is reported once per scan, even when it overlaps
                                    // several ranges or the same pair meets again in another
                                    // group.
                                    if (!positions.Contains(position))
                                    {
                                        positions.Add(position);
                                        result.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.OverlapIndexVerifier_FullMessage, first.Range, second.Range);
                                        result.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.OverlapIndexVerifier_ShortMessage, first.Range, second.Range);
                                        result.Severity = Severity.Warning;
                                        result.Position = position;
                                        result.PositionOffset = this.IndexColumnOffset;
                                        result.IsDeniedSave = false;
                                        // Each error is a new attribute instance holding only the
                                        // message data, which MoveNext then copies onto this
                                        // instance.
                                        yield return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
