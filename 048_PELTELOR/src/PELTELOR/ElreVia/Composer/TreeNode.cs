using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
/// <summary>
/// Base node for the mapping tree. It holds the children, the parent and the linked nodes, and
/// derives input, output and link state over the whole subtree.
/// </summary>
public abstract class TreeNode : ITreeTableNode
{
    private MappingViewModel _model;
    private ArrayList _childNodes = new ArrayList();
    private TreeNode _parent = null;

    // #603: Only objects linked to processvariables will be accessible via a link.
    private List<TreeNode> _liLinked = new List<TreeNode>();
    
    // #1087 just info, if child node of io node (contains children), cannot be done in constructor because of init. problems
    private bool _bIsInput;
    private bool _bIsOutput;
    // #1716, draw node with red, if process var belongs to another io-mapping target
    private bool _bDrawSelected;

    private bool _bTopLevelPOUPool;

    public abstract Guid ObjectGuid { get; }
    public abstract int ProjectHandle { get; }
    public abstract string DevPath { get; }
    
    public MappingViewModel Model
    {
        get { return _model; }
        set { _model = value; }
    }

    public bool IsInput
    {
        get { return _bIsInput; }
        set { _bIsInput = value; }
    }

    public bool IsOutput
    {
        get { return _bIsOutput; }
        set { _bIsOutput = value; }
    }

    public bool TopLevelPOUPool
    {
        get { return _bTopLevelPOUPool; }
        set { _bTopLevelPOUPool = value; }
    }

    public bool DrawSelected
    {
        get { return _bDrawSelected; }
        set 
        {
            if (_bDrawSelected!=value)
            {
                _bDrawSelected = value;
                if (_model != null)
                    _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
            }
        }
    }

    /// <summary>
    /// True if this node or any descendant is marked as an input.
    /// </summary>
    public bool ChildIsInput
    {
        get
        {
            foreach (TreeNode child in _childNodes)
            {
                if (child.ChildIsInput)
                    return true;
            }
            return _bIsInput;
        }
    }
    public bool ChildIsOutput
    {
        get
        {
            foreach (TreeNode child in _childNodes)
            {
                if (child.ChildIsOutput)
                    return true;
            }
            return _bIsOutput;
        }
    }
    /// <summary>
    /// True if this node or any descendant has at least one linked node.
    /// </summary>
    public bool HasChildLink
    {
        get
        {
            foreach (TreeNode child in _childNodes)
            {
                if (child.HasChildLink)
                    return true;
            }
            return _liLinked.Count > 0 ;    // #58
        }
    }

    /// <summary>
    /// children
    /// </summary>
    public ArrayList ChildNodes
    {
        get { return _childNodes; }
    }

    /// <summary>
    /// has children
    /// </summary>
    public bool HasChildren
    {
        get { return _childNodes.Count > 0; }
    }

    /// <summary>
    /// number of children
    /// </summary>
    public int ChildCount
    {
        get { return _childNodes.Count; }
    }

    /// <summary>
    /// Returns child with index.
    /// </summary>
    public ITreeTableNode GetChild(int nIndex)
    {
        return (_childNodes[nIndex] as ITreeTableNode);
    }

    public int GetIndex(ITreeTableNode node)
    {
        return _childNodes.IndexOf(node as TreeNode);
    }

    /// <summary>
    /// Get the parent node
    /// </summary>
    public ITreeTableNode Parent
    {
        get { return _parent; }
    }

    /// <summary>
    /// Get the parent node
    /// </summary>
    public TreeNode ParentNode
    {
        get { return _parent; }
        set { _parent = value; }
    }

    // #603
    public List<TreeNode> LinkedNodes
    {
        get { return _liLinked; }
    }

    /// <summary>
    /// Swap
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
        ObjectNode child1 = _childNodes[nIndex1] as ObjectNode;
        if (child1 == null)
            return;

        _childNodes[nIndex1] = _childNodes[nIndex2];
        _childNodes[nIndex2] = child1;
    }

    #region ITreeTableNode Members

    public bool IsEditable(int nColumnIndex)
    {
        return false;
    }

    public virtual object GetValue(int nColumnIndex)
    {
        return string.Empty;
    }

    public void SetValue(int nColumnIndex, object value)
    {
    }

    /// <summary>
    /// Get the object type of the meta object.
    /// </summary>
    public virtual Type ObjectType
    {
        get { return null; }
    }

    /// <summary>
    /// Get the sub object types of the meta object.
    /// </summary>
    public virtual Type[] EmbeddedObjectTypes
    {
        get { return null; }
    }

    public virtual string OrgName
    {
        get { return string.Empty; }
    }

    public virtual int Index
    {
        get { return 0; }
    }

    #endregion
}
}
