/*
 * Looks up a localized string from the Strings resources by key and, when arguments are given,
 * fills its placeholders with String.Format.
 */
using System;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    internal abstract class Helper
    {
        public static string I18N(string st, params object[] args)
        {
            // With no arguments the resource text is returned as is, so literal braces in it
            // cannot make String.Format throw a FormatException.
            if (args == null || args.Length == 0)
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
            return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
        }
        
    }
}
