/*
 * Emits a saveable dynamic assembly into folder and returns the full path of the written file.
 * Each tuple in classes supplies a public class name, a type guid and the help topics to attach to
 * that class.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace Tests.Programs
{
    /// <summary>
    /// Writes a plug-in assembly: a plug-in guid, a version, and classes with a type guid, each
    /// with the online help topics given.
    /// </summary>
    static class PlugInBuilder
    {
        public static string Write(string folder, string file, Guid plugIn, Version version, params Tuple<string, Guid, string[]>[] classes)
        {
            Directory.CreateDirectory(folder);
            // The file name without its extension gets a new guid appended, for example "plug.dll"
            // becomes "plug" followed by 32 hex digits, so each call defines a distinct assembly
            // name.
            var name = new AssemblyName(Path.GetFileNameWithoutExtension(file) + Guid.NewGuid().ToString("N")) { Version = version };
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(PlugInGuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { plugIn.ToString() }));
            ModuleBuilder module = assembly.DefineDynamicModule(name.Name, file);
            foreach (var c in classes)
            {
                TypeBuilder type = module.DefineType(c.Item1, TypeAttributes.Public | TypeAttributes.Class);
                // The type guid is written in braces format.
                type.SetCustomAttribute(new CustomAttributeBuilder(typeof(TypeGuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { c.Item2.ToString("B") }));
                foreach (string topic in c.Item3)
                    type.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssociatedOnlineHelpTopicAttribute).GetConstructor(new[] { typeof(string) }), new object[] { topic }));
                type.CreateType();
            }
            // file is resolved against the folder given to DefineDynamicAssembly, and it matches
            // the module's file name.
            assembly.Save(file);
            return Path.Combine(folder, file);
        }
    }
}
