using System.Collections.Generic;
using PELTELOR.ElreVia.ImplementationObject;

namespace Evsatro.DiagramEditor.Plugin.Interface
{
    /// <summary>
    /// Interface for an external function to take a generic implementation and 
    /// replace the defined entries against a newly received set (e.g. when applying a template)
    /// </summary>
    public interface ICreatePousFromTemplateReplaceAll
    {
        /// <summary>
        /// Get a value indicating whether the given object is something, which this implementation
        /// instance should support
        /// </summary>
        bool IsMatch(IImplementationObject implementationObject);

        /// <summary>
        /// Create a replaced implementation based on the original
        /// </summary>
        IImplementationObject ReplaceImplementation(IImplementationObject implementationObject, List<string> oldParameters, List<string> newParameters);
    }
}
