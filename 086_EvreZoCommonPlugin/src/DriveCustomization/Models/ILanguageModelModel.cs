namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    using System.Text;

    /// <summary>
    /// Appends generated source to a shared StringBuilder, one call per section: initialisation and
    /// global variables.
    /// </summary>
    internal interface ILanguageModelModel
    {
        /// <summary>
        /// Initialisations the section.
        /// </summary>
        /// <param name="sb">The sb.</param>
        void InitialisationSection(StringBuilder sb);

        /// <summary>
        /// Variables the global section.
        /// </summary>
        /// <param name="sb">The sb.</param>
        void VarGlobalSection(StringBuilder sb);
    }
}
