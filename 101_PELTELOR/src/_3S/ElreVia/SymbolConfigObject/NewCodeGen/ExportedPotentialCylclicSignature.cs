using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  /// <summary>
  /// Base for property and reference signatures whose base type may lead back to a type already on
  /// the current path; such a cycle is reported and the signature is then emitted as a pointer.
  /// </summary>
  internal abstract class ExportedPotentialCylclicSignature : ExportedSignatureWithBaseType
  {
    internal bool CreatesCycle;
    
    protected ExportedPotentialCylclicSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, IType baseType, string stName)
      : base(model, compilerType, contextSignature, baseType, null, stName)
    {
    }

    internal abstract string CyclicMessage { get; }

    internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
    {
      // A cycle exists when this signature or its base is already on the path being walked from
      // the current root.
      if (usedTypes.Contains(this) || usedTypes.Contains(BaseSignature))
      {
        // Read by CalculateSortOrderRank and MaxPropertyReferenceNestingDepth, so it must be set
        // before either is used.
        CreatesCycle = true;
        Model.AddMessage(CyclicMessage, Severity.Warning);
      }
      else
      {
        try
        {
          // The finally removes this again, so the set only ever holds the current path and
          // sibling branches that share a type are not taken for cycles.
          usedTypes.Add(this);
          base.CheckTypeRecursively(usedTypes);
        }
        finally
        {
          usedTypes.Remove(this);
        }
      }
    }

    internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
    {
      // As with ExportedPointerSignature we could do a better job than this by referring to
      // BaseSignature's rank unless BaseSignature.SortOrderRank == 2.  But this is not
      // really important.
      if (_sortOrderRank < 2)
      {
        if (CreatesCycle)
        {
          // This also causes us to output the cyclic struct before the struct referee and
          // any further structs that refer through it.  This is to make takling
          // initialization order issues easier.
          _sortOrderRank = Math.Max(_sortOrderRank, Model.AllExportedTypesCount);
        }
        else
        {
          base.CalculateSortOrderRank(cycleDetector);
        }
      }
    }

    internal override int MaxPropertyReferenceNestingDepth
    {
      get
      {
        // If we created a cycle, we declared a pointer to the signature - and we cannot have
        // any nested references.
        if (CreatesCycle) return 0;
        // Each property or reference level adds one to the depth of its base, e.g. a reference to
        // a property of INT gives 0 + 1 + 1 = 2.
        return BaseSignature.MaxPropertyReferenceNestingDepth + 1;
      }
    }
  }

  internal sealed class ExportedPropertySignature : ExportedPotentialCylclicSignature
  {
    private readonly IVariable _exportedVariable;

    public ExportedPropertySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, IVariable exportedVariable)
      : base(model, compilerType, contextSignature, compilerType, String.Format("{0}_PROPERTY", compilerType))
    {
      _exportedVariable = exportedVariable;
    }
  
    internal override string CyclicMessage
    {
      get
      {
        // This is gettext!
        return "Property creates cycle, degraded to pointer!";
      }
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    /// <summary>
    /// A property is never offered as a call parameter or as a member of one; call code uses
    /// EffectiveType instead.
    /// </summary>
    internal override bool IsSuitableAsCallParameter
    {
      get { return false; }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get { return false; }
    }

    /// <summary>
    /// The AS compiler will disallow passing a property to a function
    /// So we treat it like a simple type in that function
    /// </summary>
    /// <returns></returns>
    internal override ExportedTypesSignature EffectiveType
    {
      get { return BaseSignature; }
    }
  }

  internal sealed class ExportedReferenceSignature : ExportedPotentialCylclicSignature
  {
    /// <summary>
    /// Constructor for a signature that is a custom reference
    /// </summary> 
    public ExportedReferenceSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : base(model, compilerType, contextSignature, model.GetBaseType(compilerType), String.Format("{0}_REF", compilerType))
    {
    }

    internal override string CyclicMessage
    {
      get
      {
        // This is gettext!
        return "Reference creates cycle, degraded to pointer!";
      }
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override bool IsSuitableAsCallParameter
    {
      // Accepted as a call parameter only when its target could be a parameter member; a reference
      // is never accepted as a member itself.
      get { return BaseSignature.IsSuitableAsCallParameterMember; }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get { return false; }
    }

    /// <summary>
    /// The AS compiler will disallow passing a reference to a function
    /// So we treat it like a simple type in that function
    /// </summary>
    /// <returns></returns>
    internal override ExportedTypesSignature EffectiveType
    {
      get { return BaseSignature; }
    }
  }
}
