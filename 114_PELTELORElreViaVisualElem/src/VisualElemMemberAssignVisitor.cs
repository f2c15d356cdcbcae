using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
  /// <summary>
  /// Visitor that assigns the values of visual element members to the nodes of a type node tree.
  /// </summary>
  internal class VisualElemMemberAssignVisitor : ITypeNodeVisitor
  {
    #region Private fields

    /// <summary>
    /// If dynamic array type node found.
    /// </summary>
    private bool _bDynamicArrayNodeFound;

    /// <summary>
    /// Members dictionary.
    /// </summary>
    protected Dictionary<long, VisualElemMember> _dictMembersById = new Dictionary<long, VisualElemMember>();
    /// <summary>
    /// Child assignment.
    /// </summary>
    private ChildAssignment _childAssignment = null;
    /// <summary>
    /// The target type is stored here, but no shown method reads it.
    /// </summary>
    private VisualTargetType _targetType = VisualTargetType.TargetNone;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="VisualElemMemberAssignVisitor"/> class.
    /// </summary>
    public VisualElemMemberAssignVisitor()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="VisualElemMemberAssignVisitor"/> class.
    /// </summary>
    /// <param name="targetType">type of the targt that initialized the operation.</param>
    public VisualElemMemberAssignVisitor(VisualTargetType targetType)
    {
      _targetType = targetType;
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Adds the member.
    /// </summary>
    /// <param name="member">The member.</param>
    /// <exception cref="System.ArgumentNullException">member</exception>
    public void AddMember(VisualElemMember member)
    {
      if (member == null) throw new ArgumentNullException("member");

      // Adding an Id that is already present replaces the earlier member, so the last one added
      // wins.
      _dictMembersById[member.Id] = member;
    }

    /// <summary>
    /// Assigns to tree.
    /// </summary>
    /// <param name="tnt">The TNT.</param>
    /// <exception cref="System.ArgumentNullException">tnt</exception>
    public void AssignToTree(ITypeNodeTree tnt)
    {
      if (tnt == null) throw new ArgumentNullException("tnt");

      tnt.Accept(this);
    }
    #endregion

    /// <summary>
    /// This is true once any dynamic array node was visited during assignment. It is never reset,
    /// so a reused instance keeps reporting true.
    /// </summary>
    internal bool DynamicArrayNodeFound
    {
      get { return _bDynamicArrayNodeFound; }
    }
    #region Implementation of ITypeNodeVisitor

    /// <summary>
    /// Visits <see cref="IStructuredTypeNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public void visit(IStructuredTypeNode node)
    {
      bool bIdenticallyTypes = false;
      VisualElemMember elemMemberForNode;
      bool bVisibleConsParameters = false;
      GenericVisualElem visuElemForStruturedNode = null;

      // Stored structured values are handled in two ways. A TypeNode clone is merged or copied
      // into the tree; an ArrayList is fed value by value into the following basic children.
      if (_dictMembersById.TryGetValue(node.CRCIdNumber, out elemMemberForNode))
      {
        IStructuredTypeNode structValue = elemMemberForNode.Value as IStructuredTypeNode;
        TypeNode typeNodeWithChilds = elemMemberForNode.Value as TypeNode;

        // check value of ElemMember
        ArrayList alValue = elemMemberForNode.Value as ArrayList;

        if (structValue != null && typeNodeWithChilds != null)
        {
          visuElemForStruturedNode = elemMemberForNode.ParentElement as GenericVisualElem;

          // The pattern of exactly two children, a dynamic array followed by a basic counter,
          // marks a frame or list container whose sub elements hold per-item members.
          if (typeNodeWithChilds.ChildCount == 2
              && typeNodeWithChilds.GetChild(0) is DynamicArrayNode
              && typeNodeWithChilds.GetChild(1) is BasicTypeNode && visuElemForStruturedNode != null)
          {
            if (CompilerVersions.GE_34_3 && visuElemForStruturedNode.IsFrame)
            {
              TypeNodeTreeValuesMerger merger = new TypeNodeTreeValuesMerger(node, typeNodeWithChilds, visuElemForStruturedNode, true);
              merger.Merge();
            }

            IVisualElemList lSubElems = visuElemForStruturedNode.GetSubElements();
            BasicTypeNode counterNode = (BasicTypeNode)typeNodeWithChilds.GetChild(1);
            VisualElemMember vemCounter;
            // The counter must never be kept as a member of its own, because the count is derived
            // from the array. A stray one is removed from the element.
            if (_dictMembersById.TryGetValue(counterNode.CRCIdNumber, out vemCounter))
            {
              Debug.WriteLine("The counter node must not be stored as visual elem member!!!");
              visuElemForStruturedNode.Remove(vemCounter);
            }
            if (counterNode.Value != null)
            {
              TypeSafeInteger counter = new TypeSafeInteger(counterNode);
              int iCount = counter.AsInt;
              DynamicArrayNode dynArrFromObj = (DynamicArrayNode)typeNodeWithChilds.GetChild(0);
              if (dynArrFromObj.ChildTemplate == null)
              {
                //workaround for HMI Objects: set childtemplate manually
                OptimizedTypeNodeTree otnTree = OptimizedTypeNodeTree.TreeForElement(visuElemForStruturedNode.TypeName);
                if (otnTree != null)
                  dynArrFromObj.ChildTemplate = Utilities.FindTemplateNode(dynArrFromObj, otnTree.TypeNodes,
                    dynArrFromObj.CompletePath);
              }

              // Only an empty array is rebuilt. Resetting the counter to 0 first lets each
              // AddChild increment it, so with iCount 3 the array ends with 3 children and the
              // counter reads 3.
              if (dynArrFromObj.ChildCount == 0 && iCount != 0)
              {
                //dynamic arrays with size 0 were not created from device or application
                dynArrFromObj.RemoveAllChilds();
                dynArrFromObj.CounterNode.Value = 0;
                for (int n = 0; n < iCount; ++n)
                  dynArrFromObj.AddChild();
              }

              if (lSubElems.Count > 0)
              {
                // A sub element is matched by its instance name containing the child path. Each
                // matched child is assigned with a fresh visitor that holds only that element's
                // members.
                for (int n = 0; n < iCount; ++n)
                {
                  // This assumes the array has at least iCount children. An array that was already
                  // non-empty but shorter than the counter is not resized above.
                  ITypeNode childNode = dynArrFromObj.GetChild(n);
                  VisualElemMemberList VEMList = null;

                  for (int m = 0; m < lSubElems.Count; m++)
                  {
                    GenericVisualElem currElem = (GenericVisualElem)lSubElems[m];
                    if (currElem.InstanceName.Contains(childNode.CompletePath))
                    {
                      VEMList = currElem.VisualElemMemberList;
                      break;
                    }
                  }
                  if (VEMList != null)
                  {
                    VisualElemMemberAssignVisitor cur = new VisualElemMemberAssignVisitor();
                    foreach (VisualElemMember vem in VEMList)
                      cur.AddMember(vem);
                    childNode.Accept(cur);
                  }
                }
              }
            }
          }

          #region Zusatz Sektion für Arrays:  copiere childs

          // On newer compilers the values are merged into the existing structure. Older ones
          // replace the children with the stored node's children outright.
          if (CompilerVersions.GE_34_3)
          {
            TypeNodeTreeValuesMerger merger = new TypeNodeTreeValuesMerger(node, typeNodeWithChilds, visuElemForStruturedNode, false);
            merger.Merge();

            // Only for Table and ComboBoxTable is the member later pointed at the live node, so
            // cached columns and expressions follow this tree.
            if (visuElemForStruturedNode != null && (visuElemForStruturedNode.ElementName == "Table" || visuElemForStruturedNode.ElementName == "ComboBoxTable"))
            {
              bIdenticallyTypes = true;
            }
          }
          else
          {
            //falls die Structuren nicht identisch sind, special handling, alle childs vom geladenen typnode hier einfügen.
            TypeNode structNode = (TypeNode)node;
            // The stored children are moved into this node, so after this the member value and the
            // live node share child objects.
            structNode.RemoveAllChilds();
            foreach (TypeNode tn in typeNodeWithChilds)
              structNode.AddChild(tn);
          }

          #endregion
        }
        else if(alValue != null && node.ChildCount > 0)
        {
          // structure has no child defined -> must get childs from elemMember
          StructuredTypeNode structuredNode = node as StructuredTypeNode ;
          if (structuredNode != null)
            structuredNode.Value = alValue;

          // The following basic descendants, visited in order, take successive entries of alValue
          // until the list is used up.
          _childAssignment = new ChildAssignment(alValue);
          bVisibleConsParameters = true;
            
        }
      }


      // now go through children
      foreach (ITypeNode tn in node)
        tn.Accept(this);

      //falls die Structuren nicht identisch sind muss abschließend dem ELemMember
      // der neue TypeNode übergeben werden, damit die korrekten 
      // Expressions, PolygonPoints etc. verwendet werden.
      // unterstützt werden die Editoren Table, ComboBoxTable.
      if (bIdenticallyTypes && elemMemberForNode != null) elemMemberForNode.Value = node;

      // The pending assignment is cleared on leaving the struct, so leftover values never reach
      // nodes outside it.
      if (bVisibleConsParameters)
        _childAssignment = null;
    }
    /// <summary>
    /// Visits <see cref="IArrayTypeNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public void visit(IArrayTypeNode node)
    {
      foreach (ITypeNode tn in node)
        tn.Accept(this);
    }
    /// <summary>
    /// Visits <see cref="IPointerTypeNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public void visit(IPointerTypeNode node)
    {
      foreach (ITypeNode tn in node)
        tn.Accept(this);
    }

    /// <summary>
    /// Assigns value to basic type node.
    /// </summary>
    /// <param name="node">Node.</param>
    /// <param name="vem">VEM.</param>
    protected void AssignBasicTypeNodeValue(IBasicTypeNode node, VisualElemMember vem)
    {
      Debug.Assert(node != null, "node != null");
      Debug.Assert(vem != null, "vem != null");

      // store old value as backup
      object oldValue = node.Value;

      // The failed assignment is swallowed on purpose and the node keeps its prior value.
      try
      {
        object value = vem.Value;
        ArrayList lv = value as ArrayList;
        // An ArrayList here comes from a color or font member. Only element 0 is applied, and an
        // empty list throws, which leads to the restore in the catch.
        if (lv != null)
        {
          //if this is a structured type node, its value is an arraylist
          //get its first element, a uint bit packed values
          value = lv[0];
        }

        BasicTypeNode basicNode = node as BasicTypeNode;
        if (basicNode != null)
          basicNode.SetValueWithoutMemberAssign(value);
        else
          node.Value = value;
      }
      catch (Exception)
      {
        // if an error occurs, restore oldValue
        node.Value = oldValue;
      }
    }
    /// <summary>
    /// Visits <see cref="IBasicTypeNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void visit(IBasicTypeNode node)
    {
      // On compilers from V35.11.30 a pending child assignment takes precedence over any member
      // stored for the node's own id. On older ones it applies only when no member matches.
      if (_childAssignment != null && !_childAssignment.IsFinished && (CompilerVersions.GE_V35_11_30))
      {
        ApplyChildAssignments(node);
      }
      else
      {
        VisualElemMember vem;
        if (_dictMembersById.TryGetValue(node.CRCIdNumber, out vem))
        {
          AssignBasicTypeNodeValue(node, vem);
        }
        else if (node.CRCIdNumber == 2322377816) // $KFSPre.visualization
        {
          // WORKAROUND for old projects which have a STATIC variable for FRAME
          if (!CompilerVersions.GE_V35_9) //FRAME disabled old workaround
          {
            // Before V35.9 a boolean member under this id selects between FRAME and
            // NO_FRAME_WITH_OFFSET.
            if (_dictMembersById.TryGetValue(0x626F753A, out vem))
            {
              node.Value = "NO_FRAME_WITH_OFFSET";
              if (vem.Value != null && vem.Value is bool && (bool)vem.Value == true)
              {
                node.Value = "FRAME";
              }
            }
          }

          // CR7153 - Visualization style is written in the visualization code. 
          if (_dictMembersById.TryGetValue(0x178A0C3C, out vem)) // $KFSPre.Visu_Code.visualization
          {
            // This runs after the older branch above, so when both ids are present this member
            // decides the final value.
            node.Value = "NO_FRAME_WITH_OFFSET";
            if (vem.Value != null && vem.Value is bool && (bool)vem.Value == true)
            {
              node.Value = "FRAME";
            }
          }
        }
        else if (_childAssignment != null)
        {
          ApplyChildAssignments(node);
        }
      }
    }
    /// <summary>
    /// Applies the child variable assignments.
    /// </summary>
    /// <param name="node">The node.</param>
    private void ApplyChildAssignments(IBasicTypeNode node)
    {
      // Each call consumes at most one value and drops the assignment once exhausted, so later
      // basic nodes fall back to lookup by id.
      if (!_childAssignment.IsFinished)
        node.Value = _childAssignment.GetNextValue();
      if (_childAssignment.IsFinished)
        _childAssignment = null;
    }


    /// <summary>
    /// Visits <see cref="IDynamicArrayNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public void visit(IDynamicArrayNode node)
    {
      // The flag is set even for an empty array.
      _bDynamicArrayNodeFound = true;
      foreach (ITypeNode tn in node)
        tn.Accept(this);
    }
    /// <summary>
    /// Visits <see cref="IVisualizationNode"/> node.
    /// </summary>
    /// <param name="node">The node.</param>
    public void visit(IVisualizationNode node)
    {
      foreach (ITypeNode tn in node)
        tn.Accept (this);
    }
    #endregion


    /// <summary>
    /// Child assignment.
    /// </summary>
    private class ChildAssignment
    {
      /// <summary>
      /// Current value index.
      /// </summary>
      private int _nCurrentIndex;
      /// <summary>
      /// Array of values.
      /// </summary>
      private ArrayList _alValues;

      /// <summary>
      /// Initializes a new instance of the <see cref="ChildAssignment"/> class.
      /// </summary>
      /// <param name="alValues">The al values.</param>
      /// <exception cref="System.ArgumentNullException">alValues</exception>
      public ChildAssignment(ArrayList alValues)
      {
        if (alValues == null) throw new System.ArgumentNullException("alValues");

        _alValues = alValues;
        _nCurrentIndex = 0;
      }

      /// <summary>
      /// Gets the next value.
      /// </summary>
      /// <returns></returns>
      public object GetNextValue()
      {
        // Callers must check IsFinished first, because reading past the end throws.
        object oResult = _alValues[_nCurrentIndex];
        ++_nCurrentIndex;
        return oResult;
      }
      /// <summary>
      /// Gets a value indicating whether this instance is finished.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is finished; otherwise, <c>false</c>.
      /// </value>
      public bool IsFinished
      {
        get { return _nCurrentIndex >= _alValues.Count; }
      }
    }
  }

  /// <summary>
  /// Visitor class to assign values to visu elements which are configured with a prefix.
  /// </summary>
  internal class VisualElemMemberAssignVisitorWithPrefix : VisualElemMemberAssignVisitor
  {

    #region Private fields

    /// <summary>
    /// Prefix.
    /// </summary>
    private string _stPrefix;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="VisualElemMemberAssignVisitorWithPrefix"/> class.
    /// </summary>
    /// <param name="targetType">Target type.</param>
    /// <param name="stPrefix">The prefix.</param>
    /// <exception cref="System.ArgumentNullException">prefix</exception>
    public VisualElemMemberAssignVisitorWithPrefix(VisualTargetType targetType, string stPrefix)
      : base(targetType)
    {
      if (stPrefix == null) throw new ArgumentNullException("stPrefix");
      _stPrefix = stPrefix;
    }
    #endregion

    #region Overridden methods

    /// <summary>
    /// Visits <see cref="IBasicTypeNode"/> node.
    /// Adds prefix to ehe node path and searches for it.
    /// If it can't find the node, it calls base functionality for visit.
    /// </summary>
    /// <param name="node">The node.</param>
    public override void visit(IBasicTypeNode node)
    {
      // Assembles the CRC ID from the prefix + the node
      long id = Utilities.CalculateCrc32(_stPrefix + node.CompletePath);
      // A member under the prefixed path wins, and the unprefixed lookup is the fallback.
      VisualElemMember vem;
      if (_dictMembersById.TryGetValue(id, out vem))
        AssignBasicTypeNodeValue(node, vem);
      else
        base.visit(node);
    }
    #endregion
  }
  
  /// <summary>
  /// Visitor to merge two visu tree structures, for example 'VisuToSet' and 'CurrentStyle'.
  /// This visitor could be used to merge both the structures. Merging means: copies the nodes of the newer tree object (rootNodeFrom) to the existing tree-nodes of 
  /// the rootNodeTo element.
  /// The visitor could used with two different options: 
  /// 1. merges the current structure of the rootNodeTo element, that means overwrites the existing tree stucture with this one from rootNodeFrom.
  /// this option is given by parameter bool bCreateElemMembers= false.
  /// 
  /// 2. creates new visual element members for the rootNodeTo element, that means the structural information of rootNode to will not changed.
  /// this option is given by parameter bool bCreateElemMembers= true.
  /// 
  /// </summary>
  internal class TypeNodeTreeValuesMerger : ITypeNodeVisitor
  {

    #region private fields

    /// <summary>
    /// This merges by walking the source tree and keeping _currentDestinationNode in step with it.
    /// Children are paired by index and only when their names match, ignoring case.
    /// </summary>
    private readonly ITypeNode _rootNodeToMergeTo;
    private readonly ITypeNode _rootNodeToMergeFrom;
    private IVisualElem _elem;
    private bool _bCreateElemMembers;
    private ITypeNode _currentDestinationNode;
    #endregion


    #region constructor

    /// <summary>
    /// Internal constructor to initialize TypeNodeTreeValuesMerger.<see cref="TypeNodeTreeValuesMerger"/> class.
    /// </summary>
    /// <param name="rootNodeToMergeTo">The destination Typenode: rootnode for <see cref="IVisualElem"/> element e.g. 'VisuToSet'.</param>
    /// <param name="rootNodeToMergeFrom">The merge Typenode: rootnode for <see cref="IVisualElem"/> element  'CurrentStyle' or from file.</param>
    /// <param name="elem">the visuElement where the children is copied to.</param>
    /// <param name="bCreateElemMembers">If true the visu elem members are created new, if false the merged node replaced the existing node.</param> 
    /// 
    internal TypeNodeTreeValuesMerger(ITypeNode rootNodeToMergeTo, ITypeNode rootNodeToMergeFrom, IVisualElem elem, bool bCreateElemMembers)
    {

      System.Diagnostics.Debug.Assert(rootNodeToMergeTo != null, "rootNodeToMergeTo != null");
      System.Diagnostics.Debug.Assert(rootNodeToMergeFrom != null, "rootNodeToMergeFrom != null");
      System.Diagnostics.Debug.Assert(elem != null, "elem != null");

      _rootNodeToMergeTo = rootNodeToMergeTo;
      _rootNodeToMergeFrom = rootNodeToMergeFrom;
      _elem = elem;
      _bCreateElemMembers = bCreateElemMembers;
    }
    #endregion

    #region Implementation of ITypeNodeVisitor

    /// <summary>
    /// This method starts recursive the Copy process of the node tree RootTypenodeTo from RootTypeNodeMergeFrom
    /// </summary>
    internal void Merge()
    {
      _currentDestinationNode = _rootNodeToMergeTo;
      _rootNodeToMergeFrom.Accept(this);
    }

    /// <summary>
    /// This method handles the structural merge Nodes includes childs.
    /// </summary>
    /// <param name="node"> the current merge Typenode.</param>
    private void MergeStructural(ITypeNode node)
    {
      ITypeNode currenTNOld = _currentDestinationNode;
      for (int i = 0; i < node.ChildCount; ++i)
      {
        ITypeNode tnChild = node.GetChild(i);
        // In create mode the destination is never advanced, so children are visited against the
        // same destination node and only visualization nodes register members.
        if (_bCreateElemMembers)
        {
          // VisElemMembers are created new.
          tnChild.Accept(this);
        }
        else
        {
          // VisElemMembers are updated.        
          if (i < currenTNOld.ChildCount)
          {
            // A child with a name mismatch or no counterpart at the same index is skipped, and its
            // subtree is not merged.
            ITypeNode tnNodeTo = currenTNOld.GetChild(i);
            if (tnChild.Name.Equals(tnNodeTo.Name, StringComparison.OrdinalIgnoreCase))
            {
              _currentDestinationNode = tnNodeTo;
              tnChild.Accept(this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Visit method for structured typenode.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IStructuredTypeNode node)
    {
      StructuredTypeNode tnNodeTo = _currentDestinationNode as StructuredTypeNode;
      if (tnNodeTo != null)
      {

        // The children are merged first; a non-null structured value then overwrites the
        // destination value afterwards.
        MergeStructural(node);

        IStructuredTypeNodeHasValue nodeWithValue = node as IStructuredTypeNodeHasValue;
        if (nodeWithValue != null && nodeWithValue.Value != null)
          tnNodeTo.Value = nodeWithValue.Value;
      }
    }
    /// <summary>
    /// Visit method for array typenode.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IArrayTypeNode node)
    {
      if (_currentDestinationNode is IArrayTypeNode)
        MergeStructural(node);
    }
    /// <summary>
    /// Visit method for pointer typenode.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IPointerTypeNode node)
    {
      if (_currentDestinationNode is IPointerTypeNode)
        MergeStructural(node);
    }

    /// <summary>
    /// Visit method for basic type node.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IBasicTypeNode node)
    {
      // A null source value never clears the destination, and a kind mismatch is ignored.
      if ((_currentDestinationNode is IBasicTypeNode) && (node.Value != null))
        ((IBasicTypeNode)_currentDestinationNode).Value = node.Value;
    }

    /// <summary>
    /// Visit method for dynamicArray typenode.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IDynamicArrayNode node)
    {
      if (_bCreateElemMembers)
      {
        for (int i = 0; i < node.ChildCount; ++i)
        {
          ITypeNode tnChild = node.GetChild(i);
          tnChild.Accept(this);
        }
      }
      else
      {
        IDynamicArrayNode tnNodeTo = _currentDestinationNode as IDynamicArrayNode;
        if (tnNodeTo != null)
        {
          ((TypeNode)tnNodeTo).RemoveAllChilds();
          for (int i = 0; i < node.ChildCount; ++i)
          {
            tnNodeTo.AddChild();
            System.Diagnostics.Debug.Assert((tnNodeTo.ChildCount > i));
            _currentDestinationNode = tnNodeTo.GetChild(i);
            ITypeNode tnChild = node.GetChild(i);
            tnChild.Accept(this);
          }
        }
      }
    }


    /// <summary>
    /// Visit method for Visualization typenode.
    /// </summary>
    /// <param name="node"></param>
    public void visit(IVisualizationNode node)
    {
      //create or update visu elem member
      VisualizationNode tnNodeTo = _currentDestinationNode as VisualizationNode;

      if (_bCreateElemMembers)
      {
        if (node != null && node is IVisualizationNode3)
        {
          MergeStructural(node);
        }
        // In create mode _elem must be a GenericVisualElem, otherwise the cast throws. Passing
        // true lets the member be created for this path.
        GenericVisualElem genVisuElem = (GenericVisualElem)_elem;
        genVisuElem.GetVisualElemMember(node.CompletePath, true, node);
      }
      else
      {
        //update existing visu elem member
        if (tnNodeTo != null)
        {
          tnNodeTo.UpdateReferencedVisualization(node.ReferencedVisualization);
          // In update mode _elem must implement IVisualElem5, otherwise the cast throws. The
          // referenced visualization is updated before the children are merged.
          IVisualElem5 visuElem5 = (IVisualElem5)_elem;
          IVisualElemMember visumember = visuElem5.GetVisualElemMember(node.CompletePath);
          if (visumember != null)
          {
            if (visumember.Value != null)
            {
              if ((visumember.Value is IVisualizationNode2))
              {
                tnNodeTo.AssignChildrenForDescriptionTreeCreation((IVisualizationNode2)visumember.Value);
              }
            }
          }
          MergeStructural(node);
        }
      }

    }

    #endregion
  }

}
