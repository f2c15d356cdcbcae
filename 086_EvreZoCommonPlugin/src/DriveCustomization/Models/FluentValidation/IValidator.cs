namespace EvreZo.Common.Plugin.DriveCustomization.Models.FluentValidation
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Contravariant, so a validator of a base type serves derived types. Errors also surface
    /// through INotifyDataErrorInfo.
    /// </summary>
    public interface IValidator<in T> : INotifyDataErrorInfo
	{
        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
		IDictionary<string, string> Validate(T instance);

        /// <summary>
        /// Gets all errors.
        /// </summary>
        IList<string> GetAllErrors();
    }
}
