using PELTELOR.ElreVia.ImplementationObject;

namespace Evsatro.DiagramEditor.Plugin.Interface
{
    /// <summary>
    /// Extends ICreatePousFromTemplateReplaceAll, so a line provider must also implement IsMatch
    /// and ReplaceImplementation. Line indices start at 0. GetLine, RemoveLine and
    /// AppendLineImplementation return null when the provider does not handle the object, so
    /// callers must check for null before using the result. GetImplementationLength returns 0 for
    /// objects that are not handled, and valid indices run from 0 to that count minus one.
    /// </summary>
    public interface ICreatePousFromTemplateReplaceLine : ICreatePousFromTemplateReplaceAll
    {
        /// <summary>
        /// Get the selected pou line of the given implementation object.
        /// </summary>
        /// <param name="implementationObject">The requested object</param>
        /// <param name="line">The line number, starting with 0</param>
        /// <returns>null, if not implemented by that provider or the according subobject</returns>
        IImplementationObject GetLine(IImplementationObject implementationObject, int line);

        /// <summary>
        /// Remove the selected part of the given implementation object.
        /// </summary>
        /// <param name="implementationObject">The given implementation</param>
        /// <param name="line">The line number, starting with 0</param>
        /// <returns>null, if not implemented by the plugin, otherwise the modified implementation</returns>
        IImplementationObject RemoveLine(IImplementationObject implementationObject, int line);

        /// <summary>
        /// Append the given new ImplemntationObject to the given Implementation instance
        /// </summary>
        /// <returns>null, if not implemented by the plugin, otherwise the modified implementation</returns>
        IImplementationObject AppendLineImplementation(IImplementationObject implementationObject, IImplementationObject replaceImplementation);

        /// <summary>
        /// Get the number of considered lines of the implementation
        /// </summary>
        /// <returns>Count, not handled objects are "0" or one descriptopm line more than 0</returns>
        int GetImplementationLength(IImplementationObject implementationObject);
    }
}
