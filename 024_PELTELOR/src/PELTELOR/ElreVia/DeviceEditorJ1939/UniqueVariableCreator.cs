/*
 * Hands out identifier names that clash neither with the global declarations of the PLC's IO
 * application nor with names it has handed out before. The set of taken names is loaded on the
 * first check and then only grows, because each name it creates is added to it.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class UniqueVariableCreator
    {
        #region Private variables

        private IIdentifierInfo[] _declInfo;
        private HashSet<string> _hsIdentifier;
        private IDeviceObject _PLC;

        #endregion
 
        public UniqueVariableCreator(IDeviceObject PLC)
        {
            _PLC = PLC;
        }

        private void Initialize()
        {
            System.Guid appGuid = J1939Helper.GetIoApplicationGuid(_PLC);
            IPrecompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);

            //all global variables of the application
            // Without a precompile context (no compiler has seen the application) no declaration
            // is known, and only the names handed out here are kept apart.
            IPrecompileScope scope = context == null ? null : context.CreatePrecompileScope(System.Guid.Empty);
            // Declarations are read once, so ones added later are not seen by this instance.
            _declInfo = scope == null ? new IIdentifierInfo[0] : scope.GetAllDeclarations();

            _hsIdentifier = new HashSet<string>();
            foreach (IIdentifierInfo info in _declInfo)
            {
                _hsIdentifier.Add(info.Name);
            }
        }

        public string CreateUniqueIdentifier(string stBaseName)
        {
            int counter = 1;
            string name = stBaseName;

            // For example, with "Speed" and "Speed_1" taken, the loop tries "Speed_1" and then
            // returns "Speed_2"; a base name "Sig_" gets no extra underscore and tries "Sig_1".
            while (!CheckUniqueIdentifier(name))
            {
                if (stBaseName.EndsWith("_"))
                {
                    name = stBaseName + counter.ToString();
                }
                else
                {
                    name = stBaseName + "_" + counter.ToString();
                }
                counter++;
            }
            _hsIdentifier.Add(name);
            return name;
        }

        private bool CheckUniqueIdentifier(string stIdentifier)
        {
            // An empty name never counts as unique, so an empty base name starts at "_1".
            if (stIdentifier == "") return false;
            // The first check loads the declarations, so creating the object does not touch the
            // language model.
            if (_declInfo == null) Initialize();

            return _hsIdentifier.Contains(stIdentifier) == false;
        }
    }
}
