/*
 * Registers the parameter subeditor under a fixed GUID and creates ParamEditor instances. It shows
 * the page only for instances whose metadata declares parameters. It turns a position (a parameter
 * index) into a display text, and positions compare as plain numbers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    class ParamEditorFactory : IModuleInstanceSubeditorFactory
    {
        public static Guid TheGuid
        {
            // Returns a new Guid object on each call, but always with the same value, so equality
            // checks still match.
            get { return new Guid("{DFCE688D-7315-4f80-8D52-808C0B52C92D}"); }
        }

        public Guid SubeditorGuid
        {
            get { return TheGuid; }
        }

        public string GetDisplayName(IModuleInstanceObject mio)
        {
            return Strings.SubEd_Param_DisplayName;
        }

        public bool IsVisible(IModuleInstanceObject mio)
        {
            IModule mod = mio.MetaData;
            // Hidden parameters count too, so the page stays visible even if every parameter has
            // the "Hide" modifier.
            return mod != null
                && mod.Params.Count != 0;
        }

        public IModuleInstanceSubeditor Create()
        {
            return new ParamEditor();
        }

        public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
        {
            string stRes = Strings.SubEd_Param_DefPositionText;
            IModule mod = mio.MetaData;
            // Without metadata, or with an index past the end, the default text is returned. For
            // example, position 2 with three parameters gives the third declaration's Id.
            if (mod == null || uiPosition >= mod.Params.Count)
                return stRes;
            IModuleParamDecl decl = Fun.Nth((int)uiPosition, mod.Params);
            return string.Format(Strings.SubEd_Param_PositionText_1, decl.Id);
        }

        public int ComparePositions(uint uiPosition1, uint uiPosition2)
        {
            // Positions order as unsigned numbers, for example 1 before 3.
            return uiPosition1.CompareTo(uiPosition2);
        }
    }
}
