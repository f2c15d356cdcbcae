/*
 * Holds the parent check shared by the text list enumeration factory and its text list object,
 * which decides where such an object may be placed in the project tree.
 */
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.TextList
{
    public static class Common
    {
        /// <summary>
        /// A null parent yields true, and so do application objects and C source component objects.
        /// Every other parent, a PLC logic object included, yields false. Each check goes by the
        /// interface's full name through ReflectionHelper.
        /// </summary>
        public static bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject != null)
            {
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName))
                    return true;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentObject).FullName))
                    return true;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).FullName))
                    return false;
                return false;
            }
            return true;
        }
    }
}
