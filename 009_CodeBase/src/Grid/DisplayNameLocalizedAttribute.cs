namespace CodeBase.Grid
{
    using System;

    /// <summary>
    /// The localized name of a device binding property, the heading of its grid column: the
    /// string of this name in the resources of the given Strings type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DisplayNameLocalizedAttribute : Attribute
    {
        public DisplayNameLocalizedAttribute(Type resourceType, string resourceName)
        {
            ResourceType = resourceType;
            ResourceName = resourceName;
        }

        public Type ResourceType { get; private set; }

        public string ResourceName { get; private set; }

        public string DisplayName
        {
            get { return PELTELOR.ElreVia.Core.ResourceManager.Singleton.GetString(ResourceType, ResourceName) ?? ResourceName; }
        }
    }
}
