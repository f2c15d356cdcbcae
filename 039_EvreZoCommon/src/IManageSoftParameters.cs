using EvreZo.Common.SoftParameters;
using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// Defines a service allowing the ElreVia and Seldelio Drive System to add SoftParameters
    /// to the collection of SoftParameters which are sent as part of a Device Download.
    /// 
    /// Generally related parameters are grouped together in an Enum, and any number of enums may be sent.
    /// 
    /// The UI creates a Software Parameter Menu which references the SoftParameter ItemName. In this way the GUI
    /// and application can share information and show the user requested messages on the screen.
    /// </summary>

    [ReleasedInterface]
    public interface IManageSoftParameters
    {
        /// <summary>
        /// Adds the soft parameter enum.
        /// </summary>
        /// <param name="softParameterEnum">The soft parameter enum.</param>
        /// <returns></returns>
        bool AddSoftParameterEnum(ISoftParameterEnum softParameterEnum);

        /// <summary>
        /// Removes the soft parameter enum.
        /// </summary>
        /// <param name="softParameterEnumToRemove">The soft parameter enum to remove.</param>
        void RemoveSoftParameterEnum(ISoftParameterEnum softParameterEnumToRemove);

        /// <summary>
        /// Adds the soft parameter.
        /// </summary>
        /// <param name="softParameter">The soft parameter.</param>
        /// <returns></returns>
        bool AddSoftParameter(ISoftParameter softParameter);

        /// <summary>
        /// Removes the soft parameter.
        /// </summary>
        /// <param name="id">The id to remove.</param>
        void RemoveSoftParameter(long id);

        /// <summary>
        /// Removes all soft parameters.
        /// </summary>
        void RemoveAllSoftParameters();
    }
}
