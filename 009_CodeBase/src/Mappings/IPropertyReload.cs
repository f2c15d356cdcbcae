namespace CodeBase.Mappings
{
    /// <summary>
    /// This interface is used to setup flag if the system must reload the data in all instance of this class.
    /// </summary>
    public interface IPropertyReload
    {
        /// <summary>
        /// Method called when system want suspend the application. Use case: Used in when the system instantiates a new Property and we don't want to load immediately.
        /// </summary>
        void SuspendReload();

        /// <summary>
        /// Method called when system want continue the application. Use case: Used when the user disposes the custom property, as the user closing a full property (Appstep, Peripheral, Extension...).
        /// </summary>
        void ResumeReload();
    }
}
