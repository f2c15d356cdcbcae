using PELTELOR.ElreVia.VarDeclObject;

namespace CodeBase.Gvl
{
    /// <summary>
    /// Utility class for creating variable declarations to GVLs.
    /// </summary>
    public class GvlVarDeclaration : IVarDeclaration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GvlVarDeclaration"/> class.
        /// </summary>
        /// <param name="name">The declaration name.</param>
        /// <param name="type">The declaration type.</param>
        public GvlVarDeclaration(string name, string type)
        {
            Flags = VarDeclarationFlags.None;
            Name = name;
            Type = type;
        }

        #region IVarDeclaration Members

        /// <summary>
        /// Address, Comment and InitValue start as null until a caller sets them.
        /// </summary>
        public string Address { get; set; }

        public string Comment { get; set; }

        public VarDeclarationFlags Flags { get; set; }

        public string InitValue { get; set; }

        public string Name { get; set; }

        public VarDeclarationScope Scope
        {
            // Fixed combined scope that ignores any setting and cannot be changed per instance.
            get { return VarDeclarationScope.Input | VarDeclarationScope.Local | VarDeclarationScope.Output; }
        }

        public string Type { get; set; }

        #endregion
    }
}
