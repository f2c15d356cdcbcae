/*
 * Declares the command category under which the GVL editor commands are grouped, identified by a
 * fixed GUID; its display text and description are read from the Strings resources through the
 * engine's resource manager.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{82CBBA3F-6998-4468-BD65-97E38F6006FA}")]
    internal class GVLCommonCommands : ICommandCategory
    {
        /// <summary>
        /// Holds the same GUID as the TypeGuid attribute above, so commands such as
        /// AddAllInstancePathsVarConfig can return it as their Category.
        /// </summary>
        internal static Guid TheGuid = new Guid("{82CBBA3F-6998-4468-BD65-97E38F6006FA}");

        public string Text
        { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_GVLCategory"); } }
        public string Description
        { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_GVLDescription");} }
    }
}
