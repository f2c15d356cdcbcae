namespace CodeBase.Verifiers
{
    using CodeBase.DeviceBinding;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Interface to create verifications.
    /// </summary>
    public interface IAllowVerifier
    {
        /// <summary>
        /// Verification to configure what types of variable accpets this validation.
        /// </summary>
        /// <param name="propertyDescription">Information about variable.</param>
        /// <returns>If can be verified.</returns>
        bool AllowVerify(PropertyDescription propertyDescription);
    }
}
