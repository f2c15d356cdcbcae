using System.Linq;

namespace BriviDor.Elrevia
{
    using System;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Components;
    using System.IO;

    class PluginInformation
    {
        /// <summary>
        /// Instances come only from Create.
        /// </summary>
        private PluginInformation()
        { }

        public PluginName Name { get; private set; }

        public string SourcePath { get; private set; }

        public string DestinyPath { get; private set; }

        public string RelativePath { get; private set; }

        public string Folder { get; private set; }

        public PluginConstraint Constraint { get; private set; }

        public static PluginInformation Create(string sourcePath)
        {
            // Title is the file name without its last extension, so Foo.plugin.dll gives
            // Foo.plugin.
            var sourcePluginFloder = Path.GetFileNameWithoutExtension(sourcePath);

            // LoadFrom loads the plug-in into the current process, while the version is read from
            // the file's assembly name.
            var pluginAssembly      = Assembly.LoadFrom(sourcePath);
            var assemblyName        = AssemblyName.GetAssemblyName(sourcePath);
            var pluginKeyAttribute  = pluginAssembly.GetCustomAttribute<PlugInKeyAttribute>();
            string.Join(";", pluginKeyAttribute.Flags);

            // A plug-in without PlugInGuidAttribute makes this line throw NullReferenceException.
            var pluginName = new PluginName(sourcePluginFloder, assemblyName.Version,
                pluginAssembly.GetCustomAttribute<PlugInGuidAttribute>().Guid);

            var pluginConstraint = new PluginConstraint
            {
                PluginId = pluginName.Guid,
                Version = pluginName.Version,
            };

            var relativePath = Path.Combine(
                pluginName.Guid.ToString(), pluginName.Version.ToString(), Path.GetFileName(sourcePath));

            var pluginsrootPath = ElreviaHelper.ComponenteMgr.PlugInsFolder;

            var pluginInformation = new PluginInformation
            {
                Name = pluginName,
                RelativePath = relativePath,
                SourcePath = sourcePath,
                DestinyPath = Path.Combine(pluginsrootPath,relativePath),
                Folder = Path.Combine(pluginsrootPath, pluginName.Guid.ToString()),
                Constraint = pluginConstraint
            };
            return pluginInformation;
        }
    }
}
