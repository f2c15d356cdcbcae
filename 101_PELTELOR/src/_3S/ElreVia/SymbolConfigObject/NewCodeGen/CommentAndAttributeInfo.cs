using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  /// <summary>
  /// Comments and attributes of one type or variable, and which of them go to the runtime.
  /// </summary>
  internal sealed class CommentAndAttributeInfo
  {
    /// <summary>
    /// Shared empty list; an info object always has a non-null AttributeList.
    /// </summary>
    internal static readonly Attribute[] NO_ATTRIBUTES = new Attribute[0]; // Make it easier for someone with a CommentAndAttributeInfo to differentiate no attributes from some attributes

    internal readonly IList<Attribute> AttributeList;
    internal readonly Attribute? NormalComment;
    internal readonly Attribute? DocuComment;
    internal readonly int AttributesAndCommentsCountRuntime;
    private readonly bool _runtimeIncludeAttributes;
    private readonly bool _runtimeIncludeComments;

    public CommentAndAttributeInfo(IList<Attribute> collector, Attribute? normal_comment, Attribute? docu_comment, bool attributesInRuntime, bool commentsInRunTime)
    {
      AttributeList = collector;
      NormalComment = normal_comment;
      DocuComment = docu_comment;
      // Runtime output needs the option set and something to output, so
      // AttributesAndCommentsCountRuntime matches what AttributesAndCommentsRuntime yields.
      _runtimeIncludeAttributes = attributesInRuntime && (AttributeList.Count > 0);
      _runtimeIncludeComments = commentsInRunTime && (normal_comment != null || docu_comment != null);
      int count = 0;
      if (_runtimeIncludeAttributes) count += AttributeList.Count;
      if (_runtimeIncludeComments)
      {
        if (NormalComment != null) count += 1;
        if (DocuComment != null) count += 1;
      }
      AttributesAndCommentsCountRuntime = count;
    }

    /// <summary>
    /// Used in places where the model is needed, but may be null (for file generation)
    /// </summary>
    /// <param name="model"></param>
    /// <param name="variable"></param>
    /// <returns></returns>
    internal static CommentAndAttributeInfo CreateForTypeTreeIf(SymbolConfigDataModel model, IVariable variable)
    {
      // Gives null, meaning no info, when there is no model or type nodes need no comments or
      // attributes.
      if (model == null || !model.NeedTypeNodeCommentsOrAttributes) return null;
      return CreateFromListOfNames(model, variable.Attributes, variable.GetAttributeValue, true);
    }

    /// <summary>
    /// Used in places where the model is needed, but may be null (for file generation)
    /// </summary>
    /// <param name="model"></param>
    /// <param name="signature"></param>
    /// <returns></returns>
    internal static CommentAndAttributeInfo CreateForTypeTreeIf(SymbolConfigDataModel model, ISignature signature)
    {
      if (model == null || !model.NeedTypeNodeCommentsOrAttributes) return null;
      return CreateFromListOfNames(model, signature.Attributes, signature.GetAttributeValue, true);
    }

    /// <summary>
    /// Used in places where the model is needed, but may be null (for file generation)
    /// </summary>
    /// <param name="model"></param>
    /// <param name="variable"></param>
    /// <returns></returns>
    internal static CommentAndAttributeInfo CreateForNamespaceTreeIf(SymbolConfigDataModel model, IVariable variable, bool inTypeTree = false)
    {
      // As in the type tree overloads, a null model gives null, because
      // CreateFromListOfNames reads from it.
      if (model == null) return null;
      return CreateFromListOfNames(model, variable.Attributes, variable.GetAttributeValue, inTypeTree);
    }

    /// <summary>
    /// Used in places where the model is needed, but may be null (for file generation)
    /// </summary>
    /// <param name="model"></param>
    /// <param name="signature"></param>
    /// <returns></returns>
    internal static CommentAndAttributeInfo CreateForNamespaceTreeIf(SymbolConfigDataModel model, ISignature signature)
    {
      if (model == null) return null;
      return CreateFromListOfNames(model, signature.Attributes, signature.GetAttributeValue, false);
    }

    private static CommentAndAttributeInfo CreateFromListOfNames(SymbolConfigDataModel model, IList<string> names, Func<string, string> getValue, bool inTypeTree)
    {
      if (names == null || names.Count == 0) return null;
      // Null stands for no info, so callers must check for it before use.
      if (!model.NeedAttributes && !model.NeedComments) return null;

      bool needNormalComment = false;
      bool needDocuComment = false;
      bool includeAttributesInRuntime = model.IncludeAttributesInRuntime;
      // In the type tree, attributes go to the runtime only when both runtime options are set.
      if (inTypeTree) includeAttributesInRuntime &= model.IncludeTypeNodeAttributesInRuntime;
      bool includeCommentsInRuntime = model.IncludeCommentsInRuntime;
      // The same holds for comments.
      if (inTypeTree) includeCommentsInRuntime &= model.IncludeTypeNodeAttributesInRuntime;

      IList<Attribute> attributes = new List<Attribute>(names.Count);
      // Note that we will accept both (//) and (/*) comments.
      foreach (string name in names)
      {
        // Comment names only set flags; their Attribute objects are created after the filter
        // below.
        if (name == CompileAttributes.ATTRIBUTE_COMMENT)
        {
          needNormalComment |= model.NeedComments;
        }
        else if (name == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
        {
          needDocuComment |= model.NeedComments;
        }
        else if (model.NeedAttributes && model.AttributeNameFilter(name))
        {
          Attribute exportedAttribute = new Attribute(model, name, getValue, includeAttributesInRuntime);
          attributes.Add(exportedAttribute);
        }
      }
      // Trims the comments to the filter: NormalComment and DocuComment keep their own kind,
      // AllComments prefers the docu comment, NoComment keeps only the normal comment if there is
      // one.
      switch (model.EffectiveCommentFilterSelection)
      {
        case SymbolCommentFilterType.NormalComment:
          needDocuComment = false;
          break;
        case SymbolCommentFilterType.DocuComment:
          needNormalComment = false;
          break;
        case SymbolCommentFilterType.AllComments:
          if (needDocuComment) needNormalComment = false;
          break;
        case SymbolCommentFilterType.NoComment:
          if (needNormalComment) needDocuComment = false;
          break;
      }
      // Nothing left after filtering gives null rather than an empty object.
      if (attributes.Count == 0 && !needDocuComment && !needNormalComment) return null;

      if (attributes.Count == 0)
      {
        attributes = NO_ATTRIBUTES;
      }
      Attribute? commentAttribute = null;
      if (needNormalComment)
      {
        commentAttribute = new Attribute(model, CompileAttributes.ATTRIBUTE_COMMENT, getValue, includeCommentsInRuntime);
      }
      Attribute? docuCommentAttribute = null;
      if (needDocuComment)
      {
        docuCommentAttribute = new Attribute(model, CompileAttributes.ATTRIBUTE_DOCUCOMMENT, getValue, includeCommentsInRuntime);
      }
      return new CommentAndAttributeInfo(attributes, commentAttribute, docuCommentAttribute, includeAttributesInRuntime, includeCommentsInRuntime);
    }

    /// <summary>
    /// Yields attributes first, then the normal comment, then the docu comment, as many as
    /// AttributesAndCommentsCountRuntime counts.
    /// </summary>
    internal IEnumerable<Attribute> AttributesAndCommentsRuntime
    {
      get
      {
        if (_runtimeIncludeAttributes)
        {
          foreach (Attribute attribute in AttributeList)
          {
            yield return attribute;
          }
        }
        if (_runtimeIncludeComments)
        {
          if (NormalComment != null)
          {
            yield return (Attribute)NormalComment;
          }
          if (DocuComment != null)
          {
            yield return (Attribute)DocuComment;
          }
        }
      }
    }
  }
}
