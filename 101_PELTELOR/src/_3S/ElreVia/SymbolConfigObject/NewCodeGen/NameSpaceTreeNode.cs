/*
 * Base node of the namespace tree, with a name, an optional parent container, flags and an
 * interface index. A node with a parent adds itself to that parent while it is being built. A node
 * without a parent is the root. Full paths are built by walking up the parents and joining the
 * names with dots.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
  internal abstract class NameSpaceTreeNode
  {
    private readonly AbstractNameSpaceContainerNode _parentNode;

    internal readonly SymbolConfigDataModel Model;

    internal readonly AbstractExportedVariable PositionVariable;

    internal int InterfaceIndex { get; set; }

    internal SuffixType ImplementationArraySuffix { get; private set; }

    internal abstract void Visit(INameSpaceTreeVisitor visitor);

    public abstract void IncreaseYourCounter(AbstractNameSpaceContainerNode node);

    protected internal string Name { get; private set; }

    protected internal string LowerCaseName { get; private set; }

    internal NamespaceNodeFlags NamespaceNodeFlagsValue { get; set; }

    internal bool Hidden
    {
      get { return NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.NodeFlagHidden); }
    }

    internal NameSpaceTreeNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, string name, SuffixType implementationArraySuffix, AbstractExportedVariable positionVariable, NamespaceNodeFlags basicNodeFlags)
    {
      System.Diagnostics.Trace.Assert(model != null);
      Model = model;
      Name = name;
      // The invariant culture keeps the lower-cased name independent of the current locale.
      LowerCaseName = name.ToLowerInvariant();
      _parentNode = parentNode;
      System.Diagnostics.Trace.Assert(implementationArraySuffix != SuffixType.Itf);
      ImplementationArraySuffix = implementationArraySuffix;
      PositionVariable = positionVariable;
      NamespaceNodeFlagsValue |= basicNodeFlags;

      if (parentNode == null)
      {
        // This is the root path, and it always implicitly exists.
        InterfaceIndex = -1;
      }
      else
      {
        InterfaceIndex = -2;  // Was not yet interface, even in IT-world
        // This runs in the base constructor, so the parent holds the node before any subclass
        // constructor body has run.
        parentNode.Add(this);
      }
    }

    internal AbstractNameSpaceContainerNode ParentNode
    {
      get
      {
        return _parentNode;
      }
    }

    internal virtual NameSpaceRootNode RootNode
    {
      get
      {
        // Walks up the parent chain; a node without a parent must override this, since ParentNode
        // is null there.
        return ParentNode.RootNode;
      }
    }

    internal static string FormatVariableAccess(string instanceBaseName, SuffixType type)
    {
      // For example, base name "pos" with SuffixType.Itf gives "pos_Itf", using the enum member's
      // name.
      return string.Format("{0}_{1}", instanceBaseName, type);
    }

    public string GetFullPath()
    {
      if (ParentNode != null)
      {
        // For node b under a under root r this yields "r.a.b", so the root's name is always the
        // first segment.
        return ParentNode.GetFullPath() + "." + Name;
      }
      else
      { // That's for RootNode
        return Name;
      }
    }
  }
}
