namespace PELTELOR.ElreVia.LibManEditor
{
    public enum DocumentationInfoMode : int
    {
        /// <summary>
        /// Normal is 0 and therefore the default of an unset field.
        /// </summary>
        Normal = 0, 
        /// <summary>
        /// Only used for availability.
        /// </summary>
        Creating = 1, 
        /// <summary>
        /// Only used for availability
        /// </summary>
        Recreating = 2,
        /// <summary>
        /// Only used for availability
        /// </summary>
        NoDocumentation = 3,
        /// <summary>
        /// Only used for availability
        /// </summary>
        UpdateImpossibleNewerLibrary = 4,
        /// <summary>
        /// Unlike values 1 to 4, this one is not limited to availability.
        /// </summary>
        CreationError = 5
    }
}
