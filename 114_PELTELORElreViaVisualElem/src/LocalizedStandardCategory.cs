/*
 * Finds and caches the localized display name for the category "Standard" by walking a type-node
 * tree with a visitor that asks each node's library for the text id "Standard". The first
 * non-empty translation found is kept in a static field until the culture changes; without a tree
 * or a translation the literal "Standard" is returned and nothing is cached.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using VisuElem = PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    static class LocalizedStandardCategory
    {
        /// <summary>
        /// A cached value wins even when a different tree is passed, so the first tree that yields
        /// a translation decides the result.
        /// </summary>
        internal static string GetStandardCategory(ITypeNodeTree tnt)
        {
            if (s_StandardCategory != null)
                return s_StandardCategory;

            // Not cached, so a later call with a tree can still find a translation.
            if (tnt == null)
                return "Standard";

            // The visitor stops looking once it has a result, so the first matching node in
            // depth-first order decides.
            HelpVisitor v = new HelpVisitor();
            tnt.Accept(v);
            if (v.Result != null)
            {
                s_StandardCategory = v.Result;
                return s_StandardCategory;
            }
            else
                return "Standard";

        }
        

        /// <summary>
        /// Collects the first non-empty localization of "Standard" from any node carrying a library
        /// id.
        /// </summary>
        class HelpVisitor : ITypeNodeVisitor
        {
            private string _result;

            public string Result
            { get { return _result; } }

            /// <summary>
            /// Checks the node itself before its children and does nothing further once a result
            /// exists.
            /// </summary>
            private void visitBase(ITypeNode node)
            {
                if (_result == null)
                {
                    ITypeNode3 node3 = node as ITypeNode3;
                    if (node3 != null && !string.IsNullOrEmpty(node3.LibraryId))
                    {
                        string stValue = LocalizedProperties.Singleton.GetLocalizedName(node3.LibraryId, "Standard");
                        if (!string.IsNullOrEmpty(stValue))
                            _result = stValue;
                    }

                    if (_result == null)
                    {
                        // Recurses into child nodes; their Accept calls come back into one of the
                        // visit overloads below.
                        foreach (ITypeNode tn in node)
                            tn.Accept(this);
                    }
                }
            }

            #region ITypeNodeVisitor Members
            public void visit(IStructuredTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IArrayTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IPointerTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IBasicTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IDynamicArrayNode node)
            {
                visitBase(node);
            }
            public void visit(IVisualizationNode node)
            {
                visitBase(node);
            }
            #endregion
        }

        /// <summary>
        /// Resetting the cache makes the next call look the translation up again in the new
        /// culture.
        /// </summary>
        static void OnCultureChanged(object sender, EventArgs e)
        {
            s_StandardCategory = null;
        }

        /// <summary>
        /// Subscribes once per process, on first use of the class.
        /// </summary>
        static LocalizedStandardCategory()
        {
            s_StandardCategory = null;
            ComponentManager.Singleton.EffectiveCultureChanged += OnCultureChanged;
        }

        static string s_StandardCategory;
        const string FALLBACK_CATEGORY = "Standard";
    }
}
