namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Globalization;

    using PELTELOR.ElreVia.Core.Messages;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Provides a class that allows to verify if the variable mapping type is valid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaxRangeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Gets the full message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Process the verification.
        /// </summary>
        /// <param name="deviceBinding">Device binding intance.</param>
        /// <returns>Returns true when there is no error.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding must implement IMapRangeable; otherwise this line throws.
            MapRange range = (deviceBinding as IMapRangeable).MapRangeInformations;

            int startIndex = range.Index;
            int size = range.Size;

            // A size of zero or less means nothing is mapped and always passes.
            if (size > 0)
            {
                // Only the last index is checked against the range; for example index 10 with size
                // 4 ends at 13, which fails when MaxIndex is 12.
                int endIndex = startIndex + size - 1;
                if (endIndex < range.MinIndex || endIndex > range.MaxIndex)
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.MaxRangeVerifier_FullMessage, range.MinIndex, range.MaxIndex);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.MaxRangeVerifier_ShortMessage, range.MinIndex, range.MaxIndex);
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
