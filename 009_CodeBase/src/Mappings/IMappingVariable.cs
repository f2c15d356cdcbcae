namespace CodeBase.Mappings
{
    /// <summary>
    /// This interface is used to get the <see cref="MappingVariable"/> class.
    /// </summary>
    public interface IMappingVariable
    {
        /// <summary>
        /// Gets the Mapping that is contained in the Observer.
        /// </summary>
        MappingVariable MappingVariable { get; }
    }
}
