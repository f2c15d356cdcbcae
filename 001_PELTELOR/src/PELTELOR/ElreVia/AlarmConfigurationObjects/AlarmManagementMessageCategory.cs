/*
 * Supplies the category for alarm management messages as one shared instance whose text is
 * Strings.AlarmConfigurationProvider.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The message category of the alarm management.
    /// </summary>
    [TypeGuid("{D8B2F4A6-3C91-4E5D-B7A0-2F6E8C1D4B95}")]
    internal class AlarmManagementMessageCategory : IMessageCategory
    {
        public static readonly IMessageCategory Singleton = new AlarmManagementMessageCategory();

        public string Text
        {
            get { return Strings.AlarmConfigurationProvider; }
        }
    }
}
