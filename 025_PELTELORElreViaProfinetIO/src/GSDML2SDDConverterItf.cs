/*
 * Gives access to an optional converter component that is created through the component manager
 * and called only through reflection. The constructor creates the instance, rejects it unless its
 * runtime type name matches, and looks up four methods by name and exact parameter types. Each
 * public method returns a fallback (false or an empty string) while no instance is held. If its
 * method was not found, it drops the instance, reports an error and returns the fallback;
 * otherwise it invokes the method and casts the result. Dropping the instance on the first missing
 * method disables all four calls from then on, so the error is reported only once.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class GSDML2SDDConverterItf
    {
        /// <summary>
        /// Identifier handed to the component manager to create the converter.
        /// </summary>
        private static readonly Guid _gsdml2SddConverterGuid = new Guid("{41FEA661-7340-49d3-8530-BFDD21540E5A}");
        /// <summary>
        /// Compared with the simple Name of the created type, not its full name, so the namespace
        /// is not checked.
        /// </summary>
        private static readonly String _gsdml2SddConverterType = "GSDML2SDDConverter";
        /// <summary>
        /// Null means the converter is unavailable; every public method tests this first and
        /// returns its fallback.
        /// </summary>
        private object _gsdml2SddConverterInstance;
        /// <summary>
        /// Each MethodInfo is null when GetMethod found no public method with exactly the listed
        /// parameter types; this is only checked when the matching wrapper is first called.
        /// </summary>
        private MethodInfo _importMethod;
        private MethodInfo _createSddXmlForVirtualSubmoduleItemOfDapMethod;
        private MethodInfo _createSddXmlForVirtualSubmoduleItemOfModuleItemMethod;
        private MethodInfo _createSddXmlForSubmoduleItemMethod;
        private static readonly String _importMethodName = "Import";
        private static readonly String _createSddXmlForVirtualSubmoduleItemOfDapMethodName = "CreateSddXmlForVirtualSubmoduleItemOfDap";
        private static readonly String _createSddXmlForVirtualSubmoduleItemOfModuleItemMethodName = "CreateSddXmlForVirtualSubmoduleItemOfModuleItem";
        private static readonly String _createSddXmlForSubmoduleItemMethodName = "CreateSddXmlForSubmoduleItem";

        public Object GSDML2SDDConverterInstance
        {
            get { return _gsdml2SddConverterInstance; }
        }

        public GSDML2SDDConverterItf()
        {
            try
            {
                // Any exception from creation is swallowed, which leaves the instance null and the
                // wrapper inert.
                _gsdml2SddConverterInstance = ComponentManager.Singleton.CreateInstance(_gsdml2SddConverterGuid);
            }
            catch
            {
                // the converter is optional: if it can't be created, it is not used
            }
            if (_gsdml2SddConverterInstance != null)
            {
                Type instanceType = _gsdml2SddConverterInstance.GetType();
                // On a mismatch the method fields are never looked up and stay null.
                if (instanceType.Name != _gsdml2SddConverterType)
                {
                    _gsdml2SddConverterInstance = null;
                    return;
                }
                // GetMethod with a Type array matches parameter types exactly; for example, an
                // Import(Stream) overload without the String would not be found.
                _importMethod = instanceType.GetMethod(_importMethodName,
                                                       new Type[] { typeof(System.IO.Stream), typeof(String) });
                _createSddXmlForVirtualSubmoduleItemOfDapMethod = instanceType.GetMethod(_createSddXmlForVirtualSubmoduleItemOfDapMethodName,
                                                                                         new Type[] { typeof(String), typeof(String) });
                _createSddXmlForVirtualSubmoduleItemOfModuleItemMethod = instanceType.GetMethod(_createSddXmlForVirtualSubmoduleItemOfModuleItemMethodName,
                                                                                                new Type[] { typeof(String), typeof(String) });
                _createSddXmlForSubmoduleItemMethod = instanceType.GetMethod(_createSddXmlForSubmoduleItemMethodName,
                                                                             new Type[] { typeof(String) });
            }
        }

        public Boolean Import(System.IO.Stream stream, String stStreamName)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return false;
            }
            if (_importMethod == null)
            {
                // Clearing the instance turns every later call on any of the four wrappers into a
                // silent fallback.
                _gsdml2SddConverterInstance = null;
                String stMessage = String.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.Import") + " " + 
                                   Strings.ErrorCreateSddXmlFiles;
                SystemInstances.MessageService.Error(stMessage, "GSDML2SDDConverterItf.ErrorImport");
                return false;
            }
            // Reflection wraps an exception thrown inside the converter in a
            // TargetInvocationException, which is not caught here and reaches the caller.
            return (Boolean)_importMethod.Invoke(_gsdml2SddConverterInstance, new object[] { stream, stStreamName });
        }

        public String CreateSddXmlForVirtualSubmoduleOfDap(String stDapId, String stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return String.Empty;
            }
            if (_createSddXmlForVirtualSubmoduleItemOfDapMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                String stMessage = String.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForVirtualSubmoduleItemOfDap") + " " +
                                   Strings.ErrorCreateSddXmlFiles;
                SystemInstances.MessageService.Error(stMessage, "GSDML2SDDConverterItf.ErrorCreateSddXmlForVirtualSubmoduleOfDap");
                return String.Empty;
            }
            // A null returned by the converter passes through the cast as null, so callers can get
            // null as well as String.Empty.
            return (String)_createSddXmlForVirtualSubmoduleItemOfDapMethod.Invoke(_gsdml2SddConverterInstance, new Object[] { stDapId, stSubmoduleId });
        }

        public String CreateSddXmlForVirtualSubmoduleOfModuleItem(String stModuleId, String stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return String.Empty;
            }
            if (_createSddXmlForVirtualSubmoduleItemOfModuleItemMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                String stMessage = String.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForVirtualSubmoduleItemOfModuleItem") + " " + 
                                   Strings.ErrorCreateSddXmlFiles;
                SystemInstances.MessageService.Error(stMessage, "GSDML2SDDConverterItf.ErrorCreateSddXmlForVirtualSubmoduleOfModuleItem");
                return String.Empty;
            }
            return (String)_createSddXmlForVirtualSubmoduleItemOfModuleItemMethod.Invoke(_gsdml2SddConverterInstance, new Object[] { stModuleId, stSubmoduleId });
        }

        /// <summary>
        /// Same pattern with a single identifier argument.
        /// </summary>
        public String CreateSddXmlForSubmoduleItem(String stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return String.Empty;
            }
            if (_createSddXmlForSubmoduleItemMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                String stMessage = String.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForSubmoduleItem") + " " + 
                                   Strings.ErrorCreateSddXmlFiles;
                SystemInstances.MessageService.Error(stMessage, "GSDML2SDDConverterItf.ErrorCreateSddXmlForSubmoduleItem");
                return String.Empty;
            }
            return (String)_createSddXmlForSubmoduleItemMethod.Invoke(_gsdml2SddConverterInstance, new Object[] { stSubmoduleId });
        }
    }
}
