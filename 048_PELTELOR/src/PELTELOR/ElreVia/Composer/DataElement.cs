/*
 * Declares node kinds, diff categories and the node contract for a tree of data elements compared
 * with a counterpart tree. Each node links to its counter node, records its diff type, carries an
 * accept flag and offers DoChange and DoReChange, both taking a diff viewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public enum DataElemNodeType {Item, List, Dict, None}
	public enum DiffType {Deletion, Addition, Change, None, Unassigned};
	
	public interface IDataElemNode : ITreeTableNode
	{
		void AddChild(ITreeTableNode node);
		void InsertChild(int nIndex, ITreeTableNode node);
		IList<ITreeTableNode> Childs { get;}
		IDataElemNode CounterNode { get; set;}
		DiffType DiffToCounter { get; set;}
		DataElemNodeType NodeType { get; }
		bool AcceptChange { get; set;}
		void DoChange(ModuleInstDiffViewer diffViewer);
		void DoReChange(ModuleInstDiffViewer diffViewer);
		bool EqualValues(Object obj);
		bool EqualProps(Object obj);
		IModuleDataElem ModuleDataValue { get; }
	}	
}
