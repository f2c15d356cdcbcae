/*
 * Turns a type node into an access expression string. Setting Node records the path from that node
 * up through its parents. The walk stops below the first ancestor whose type name matches
 * GenerateUpToTypeName, or at the root. Reading Expression joins Prefix with each node's access
 * text, from the outermost node inward. GenerateUpToTypeName must be set before Node, because the
 * path is captured when Node is assigned.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The ExpressionGenerator generates an expression from a TypeNode-tree.
	/// </summary>
	[TypeGuid("{09042DCE-016A-4E51-AD46-BF1D9859039B}")]
	public class ExpressionGenerator : ITypeNodeExpressionGenerator
	{
		#region Fields
		/// <summary>
		/// Holds the path with the outermost node on top, so popping yields it first. Node refills
		/// this stack, and Expression only reads a copy of it.
		/// </summary>
		Stack m_Stack = new Stack();
		string m_stPrefix = string.Empty;
        string _stTypeUpto = string.Empty;
		#endregion

		#region ITypeNodeExpressionGenerator Members
		private string GetAccessString(IPointerTypeNode ptn)
		{
			return ptn.Name + "^";
		}

		private string GetAccessString(IStructuredTypeNode stn)
		{
			return stn.Name + ".";
		}

		private string GetAccessString(IArrayTypeNode atn)
		{
			return atn.Name;
		}

		private string GetAccessString(IBasicTypeNode btn)
		{
			return btn.Name;
		}

		private string GetAccessString(IVisualizationNode node)
		{
			return node.Name;
		}

		private string GetAccessString(IDynamicArrayNode dan,bool bWithoutDeref)
		{
			if (bWithoutDeref)
				return dan.Name;
			return dan.Name + "^";
		}

		public string Expression
		{
			get
			{
				// Works on a clone so Expression can be read any number of times. For example,
				// prefix "a." with the path structure s, pointer p, basic x gives "a." + "s." +
				// "p^" + "x" = "a.s.p^x".
				Stack dupStack=(Stack)m_Stack.Clone();
				string stExpr = m_stPrefix;
				while (dupStack.Count>0)
				{
					ITypeNode tn = (ITypeNode)dupStack.Pop();					
					if (tn is IPointerTypeNode)
						stExpr += GetAccessString((IPointerTypeNode)tn);
					else if (tn is IArrayTypeNode)
						stExpr += GetAccessString((IArrayTypeNode)tn);
					else if (tn is IStructuredTypeNode)
						stExpr += GetAccessString((IStructuredTypeNode)tn);
					else if (tn is IBasicTypeNode)
						stExpr += GetAccessString((IBasicTypeNode)tn);
					else if (tn is IDynamicArrayNode)
						stExpr += GetAccessString((IDynamicArrayNode)tn,dupStack.Count==0);
					else if (tn is IVisualizationNode)
						stExpr += GetAccessString((IVisualizationNode)tn);
					else
						Debug.Assert(false, "Invalid Type");
				}
				return stExpr;
			}
		}

		public ITypeNode Node
		{
			set
			{
				m_Stack.Clear();
				ITypeNode node = value;
				Debug.Assert(node != null);
				// The start node is pushed even when its own type name matches. The matching
				// ancestor itself is left out of the path, and so is everything above it.
				do
				{
					m_Stack.Push(node);
					ITypeNode parent = node.Parent;
                    node = parent;
                    
				} while (node != null && String.Compare(node.Type.Name, _stTypeUpto, StringComparison.OrdinalIgnoreCase) != 0 );
			}
		}


		public string Prefix
		{
			get
			{
				return m_stPrefix;
			}
			set
			{
				// A null prefix is ignored. Any other non-empty prefix is made to end in exactly one
				// trailing dot, so "a" becomes "a.".
				if (value != null)
				{
					if (value.Length > 0 && !value.EndsWith("."))
						m_stPrefix = value + ".";
					else
						m_stPrefix = value;
				}
			}
		}

        public string GenerateUpToTypeName
        {
            get
            {
                return _stTypeUpto;
            }
            set
            {
                _stTypeUpto = value;
            }
        }

		#endregion
	}
}
