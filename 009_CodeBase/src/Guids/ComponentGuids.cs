using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// Type guids of the platform's components that the code base creates.
    /// </summary>
    public static class ComponentGuids
    {
        public static readonly Guid CompileMessageCategoryGuid = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
    }
}
