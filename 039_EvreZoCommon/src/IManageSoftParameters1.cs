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
    public interface IManageSoftParameters1 : IManageSoftParameters
    {
        /// <summary>
        /// Rebuilds the application menus after soft parameters have changed.
        /// </summary>
        void UpdateApplicationMenus();
    }
}
