/*
 * Turns NamespaceNodeFlags values into text for IEC and XML output, caching each result per flags
 * value in static dictionaries. The IEC form is the flags value in IEC hexadecimal notation,
 * followed by the enum's ToString text inside an IEC comment. Unless CompilerVersions.GE_V35_10_0
 * is set, four exported-variable flags are first swapped for their Bogus counterparts in the
 * numeric part only. The XML form is the ToString text with the separators replaced by blanks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// NamespaceNodeFlags has no serialization attributes, only a ToString().
    /// Therefore the IEC representation is the hexadecimal value of the flags,
    /// followed by their names inside an IEC comment. For older compilers the
    /// exported-variable flags are mapped to their legacy values first.
    /// The XML representation lists the flag names separated by blanks.
    /// </summary>
    internal static class NamespaceFlagFormatter
    {
        /// <summary>
        /// Keyed by the caller's original flags but holding strings built from the remapped value,
        /// so the two IEC modes need separate caches.
        /// </summary>
        private static readonly Dictionary<NamespaceNodeFlags, string> _iecCacheBogus = new();
        private static readonly Dictionary<NamespaceNodeFlags, string> _iecCache = new();
        private static readonly Dictionary<NamespaceNodeFlags, string> _xmlCache = new();

        internal static string GetIecRepresentation(NamespaceNodeFlags flags)
        {
            if (CompilerVersions.GE_V35_10_0)
            {
                if (_iecCache.TryGetValue(flags, out var result))
                {
                    return result;
                }

                var asUInt64 = (UInt64) flags;
                var flagDescription = flags.ToString();
                // A value of 33 becomes 16#21, followed by the ToString text between (* and *).
                result = $"16#{asUInt64:X} (*{flagDescription}*)";
                _iecCache[flags] = result;

                return result;
            }

            if (_iecCacheBogus.TryGetValue(flags, out var noParsableExplanation))
            {
                return noParsableExplanation;
            }

            // The original value is kept as the key because the flags variable is rewritten below.
            var cacheKey = flags;
            // Taken before remapping, so the comment shows the original flag names even though the
            // number uses the Bogus values.
            string originalFlagDescription = flags.ToString();

            // Each of the four checks clears one flag and sets its Bogus counterpart; all other
            // bits pass through unchanged.
            if (flags.HasFlag(NamespaceNodeFlags.ExportedVariableFlag))
            {
                flags &= ~NamespaceNodeFlags.ExportedVariableFlag;
                flags |= NamespaceNodeFlags.ExportedVariableFlagBogus;
            }

            if (flags.HasFlag(NamespaceNodeFlags.ExportedStaticVariableFlag))
            {
                flags &= ~NamespaceNodeFlags.ExportedStaticVariableFlag;
                flags |= NamespaceNodeFlags.ExportedStaticVariableFlagBogus;
            }

            if (flags.HasFlag(NamespaceNodeFlags.ExportedPropertyVariableFlag))
            {
                flags &= ~NamespaceNodeFlags.ExportedPropertyVariableFlag;
                flags |= NamespaceNodeFlags.ExportedPropertyVariableFlagBogus;
            }

            if (flags.HasFlag(NamespaceNodeFlags.ExportedExecutableVariableFlag))
            {
                flags &= ~NamespaceNodeFlags.ExportedExecutableVariableFlag;
                flags |= NamespaceNodeFlags.ExportedExecutableVariableFlagBogus;
            }

            var asUInt64Bogus = (UInt64) flags;
            noParsableExplanation = $"16#{asUInt64Bogus:X} (*{originalFlagDescription}*)";
            _iecCacheBogus[cacheKey] = noParsableExplanation;

            return noParsableExplanation;
        }

        /// <summary>
        /// Zero returns an empty string without caching, so no zero-value text from ToString ever
        /// reaches the XML. Other values are cached, and "A, B" becomes "A B"; the second Replace
        /// catches commas that have no following blank.
        /// </summary>
        internal static string GetXmlRepresentation(NamespaceNodeFlags flags)
        {
            if ((UInt64) (flags) == 0)
            {
                return "";
            }

            if (_xmlCache.TryGetValue(flags, out var result))
            {
                return result;
            }

            result = flags.ToString()
                .Replace(", ", " ")
                .Replace(',', ' ');
            _xmlCache[flags] = result;

            return result;
        }
    }
}
