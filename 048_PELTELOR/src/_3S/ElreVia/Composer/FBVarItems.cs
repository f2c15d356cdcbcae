using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
  /// Liste mit allen Variablen eines FB-Dekls, die NICHT strukturiert sind. 
  /// Mit <see cref="VarFilterT"/> werden nur diese Variablen ausgewählt, die für den Parameter in Frage kommen.
  /// </summary>
  internal class FBVarItems : ITreeOfItems
  {
    IDecl m_fbDecl;
    VarFilterT m_filter;
    VarSelectableT m_selectable;

    /// <summary>
    /// Erzeuge eine Instanz.
    /// <param name="fbDecl">FB Dekl</param>
    /// <param name="filter">Filter</param>
    /// <param name="selectable">gibt an, ob <paramref name="fbDecl"/> selektierbar ist</param>
    /// </summary>
    public FBVarItems(IDecl fbDecl, VarFilterT filter, VarSelectableT selectable)
    {
      if (fbDecl == null)
        throw new ArgumentNullException("fbDecl");
      if (filter == null)
        throw new ArgumentNullException("filter");
      if (selectable == null)
        throw new ArgumentNullException("selectable");
      // Only a function block declaration is accepted, because the filter and the tree treat the
      // top level as the FB whose variables become parameters.
      if (fbDecl.DeclType != EDeclType.FunctionBlock)
        throw new ArgumentException("fbDecl: expected an FB declaration");

      m_fbDecl = fbDecl;
      m_filter = filter;
      m_selectable = selectable;
    }

    /// <summary>
    /// <see cref="ITreeOfItems.GetItems"/>
    /// </summary>
    public IEnumerable<ITreeItem> GetItems()
    {
      // Variables whose type is neither primitive, enum nor FB/struct yield null from
      // CreateTreeItem and are dropped here, so the tree never holds null nodes.
      return Fun.Filter(NotNull,
        Fun.Map(CreateItem, 
          FilterAllVars(m_fbDecl, m_filter)));
    }

    /// <summary>
    /// Alle zutreffenden Variablen aus <paramref name="dcl"/>
    /// </summary>
    public static IEnumerable<IVar> FilterAllVars(IDecl dcl, VarFilterT filter)
    {
      // The filter sees each variable together with its declaration, so one filter can apply
      // different rules to FB variables and to structure members.
      return Fun.Filter(v => filter(new VarDecl(dcl, v)), dcl.AllVariables);
    }

    /// <summary>
    /// Prüft, ob <paramref name="ti"/> ungleich null ist.
    /// <para>Um null aus IEnumerables zu entfernen, um sie einer ExternalParam-Property zuordnen zu können.</para>
    /// </summary>
    public static bool NotNull(ITreeItem ti)
    {
      return ti != null;
    }

    ITreeItem CreateItem(IVar var)
    {
      // Top-level items start with an empty predecessor list, so their path holds only the
      // variable itself.
      return CreateTreeItem(CompileInfo.Singleton, m_fbDecl, Fun.Tuple<VarDecl>(), var, m_filter, m_selectable);
    }

    /// <summary>
    /// Variablen-Knoten mit allen Eigenschaften erzeugen
    /// </summary>
    public static ITreeItem CreateTreeItem(ICompileInfo ci, IDecl dclParent, IList<VarDecl> predecessors, IVar var, VarFilterT filter, VarSelectableT selectable)
    {
      // Primitive and enum variables become leaves; FB and struct variables become expandable
      // nodes; any other type returns null and callers must filter it out.
      if (ci.IsPrimitiveType(var.Type.Name) || ci.IsEnumType(dclParent, var.Type.Name)) {
        return new VarItemBase(predecessors, dclParent, var, selectable);
      } else if (ci.IsFBOrStructType(var.Type)) {
        return new StructuredVarItem(predecessors, dclParent, var, filter, selectable);
      }

      return null;
    }
  }

  /// <summary>
  /// Ein Variablen-Item mit Pfad.
  /// </summary>
  internal class VarItemBase : ITreeItem
  {
    List<VarDecl> m_path;
    protected VarSelectableT m_selectable;

    /// <summary>
    /// Erzeuge eine Instanz.
    /// <param name="predecessors">Liste der übergeordneten Variablen</param>
    /// <param name="dcl">Dekl der Var</param>
    /// <param name="var">Var</param>
    /// <param name="selectable">gibt an, ob der Knoten selektiert werden darf</param>
    /// </summary>
    public VarItemBase(IList<VarDecl> predecessors, IDecl dcl, IVar var,  VarSelectableT selectable)
    {
      // The predecessors are copied, so siblings that share a parent path never see each other's
      // last element.
      m_path = new List<VarDecl>(predecessors);
      m_path.Add(new VarDecl(dcl, var));
      m_selectable = selectable;
    }

    /// <summary>
    /// Praktische Eigenschaft für die eigene Variable im Pfad
    /// </summary>
    protected IVar Variable
    {
      // The path always holds at least one element, because the constructor appends the own
      // variable.
      get { return m_path[m_path.Count - 1].Var; }
    }

    /// <summary>
    /// <see cref="ITreeItem.Path"/>
    /// </summary>
    public IList<VarDecl> Path
    {
      get { return m_path; }
    }

    /// <summary>
    /// <see cref="ITreeItem.Icon"/>
    /// </summary>
    public Icon Icon
    {
      get { return null; /*alle gleich VarIcon*/ }
    }

    /// <summary>
    /// <see cref="ITreeItem.Name"/>
    /// </summary>
    public string Name
    {
      get { return Variable.Name; }
    }

    /// <summary>
    /// <see cref="ITreeItem.Type"/>
    /// </summary>
    public string Type
    {
      get { return Variable.Type.Name; }
    }

    /// <summary>
    /// <see cref="ITreeItem.GetChildren"/>
    /// </summary>
    public virtual IList<ITreeItem> GetChildren()
    {
      return Fun.Tuple<ITreeItem>();
    }

    /// <summary>
    /// <see cref="ITreeItem.Selectable"/>
    /// </summary>
    public bool Selectable
    {
      // Selectability is asked of the full path each time, so the predicate can decide by any
      // ancestor as well as by the leaf.
      get { return m_selectable(Path); }
    }
  }

  /// <summary>
  /// Ein strukturiertes Variablen-Item (FB- oder StructVar) mit Pfad.
  /// <para>Dieses Item "kennt" den dazugehörigen Typ und erzeugt seine Kinder.</para>
  /// </summary>
	internal class StructuredVarItem : VarItemBase
	{
    IDecl m_dclParent;
    VarFilterT m_filter;

    /// <summary>
    /// Erzeuge eine Instanz.
    /// <param name="predecessors">Liste der übergeordneten Variablen</param>
    /// <param name="dclParent">Parent-Dekl der Var</param>
    /// <param name="var">Var</param>
    /// <param name="filter">Filter für die Variablen</param>
    /// <param name="selectable">gibt an, ob der Knoten selektiert werden darf</param>
    /// </summary>
		public StructuredVarItem(IList<VarDecl> predecessors, IDecl dclParent, IVar var, VarFilterT filter, VarSelectableT selectable)
      : base(predecessors, dclParent, var, selectable)
		{
      m_dclParent = dclParent;
      m_filter = filter;
		}

    /// <summary>
    /// <see cref="ITreeItem.GetChildren"/>
    /// </summary>
    public override IList<ITreeItem> GetChildren()
    {
      var ci = CompileInfo.Singleton;
      // The type is looked up relative to the parent declaration's project and object, so a type
      // name resolves in the scope where the variable was declared.
      var dcl = ci.FindDeclaration(m_dclParent.Pos.ProjectHandle, m_dclParent.Pos.ObjectGuid, Variable.Type.Name);
      // An unresolvable type gives an expandable node with no children instead of an error.
      if (dcl == null) return Fun.Tuple<ITreeItem>();

      // Children are built eagerly into a list on every call; nested FB or struct types are
      // expanded one level at a time as the tree asks for them.
      return ListH.Create<ITreeItem>(Fun.Filter(FBVarItems.NotNull, Fun.Map((IVar var) => CreateItem(dcl, var), FilterAllVars(dcl))));
    }

    IEnumerable<IVar> FilterAllVars(IDecl dcl)
    {
      return FBVarItems.FilterAllVars(dcl, m_filter);
    }

    ITreeItem CreateItem(IDecl dcl, IVar var)
    {
      // The own path becomes the predecessors of the children, so a child path reads from the
      // top-level variable down to the child.
      return FBVarItems.CreateTreeItem(CompileInfo.Singleton, dcl, Path, var, m_filter, m_selectable);
    }
  }
}
