/*
 * Gives script wrappers value equality based on the script object they wrap.
 */
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal abstract class ScriptCommonBaseObject : IEquatable<ScriptCommonBaseObject>
    {
        internal readonly IScriptObject BaseObject;

        public override int GetHashCode()
        {
            return BaseObject.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScriptCommonBaseObject);
        }

        public bool Equals(ScriptCommonBaseObject other)
        {
            if (other == null) return false;
            // Equal only for the same runtime type over equal base objects, while the hash ignores
            // type, so different wrapper classes over one script object are unequal yet hash
            // alike.
            return GetType().Equals(other.GetType()) && BaseObject.Equals(other.BaseObject);
        }

        protected ScriptCommonBaseObject(IScriptObject baseObject) { BaseObject = baseObject; }
    }
}
