namespace CodeBase.Grid
{
    using System;

    /// <summary>
    /// The localized text of an enumeration value, shown in the grid instead of its name: the
    /// string of this name in the resources of the given Strings type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DescriptionLocalizedAttribute : Attribute
    {
        public DescriptionLocalizedAttribute(Type resourceType, string resourceName)
        {
            ResourceType = resourceType;
            ResourceName = resourceName;
        }

        public Type ResourceType { get; private set; }

        public string ResourceName { get; private set; }

        public string Description
        {
            get { return PELTELOR.ElreVia.Core.ResourceManager.Singleton.GetString(ResourceType, ResourceName) ?? ResourceName; }
        }
    }
}
