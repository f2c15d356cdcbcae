using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// The two overloads differ only in argument type, so the compile-time type of the argument
    /// picks which conversion runs.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnIntegrationCommandHelper
    {
        /// <summary>
        /// Converts an <see cref="ISvnRevision"/> into the resp.
        /// string notation for command line execution.
        /// </summary>
        /// <param name="revision">.. a revision (any).</param>
        /// <returns>Representation of revision as needed for command line execution.</returns>
        string ToCommandParameterRepresentation( ISvnRevision revision );

        /// <summary>
        /// Converts an <see cref="ISvnObjectId"/> into the resp.
        /// string notation for command line execution.
        /// </summary>
        /// <param name="objectId">.. an object id</param>
        /// <returns>Representation of object id as needed for command line execution.</returns>
        string ToCommandParameterRepresentation( ISvnObjectId objectId );
    }
}
