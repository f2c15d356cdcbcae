using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// The code generation of a data source selection, common to the textual and the structured
	/// language model: it takes the selection's tree apart into its types, its data unit types and
	/// the symbol tree below the sentinel, and hands them to the generator of one kind.
	/// </summary>
	internal abstract class DataSourceSelectionCodeGeneration_Base
	{
		protected readonly DataSourceSelection _selection;

		protected DataSourceSelectionCodeGeneration_Base(DataSourceSelection selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");
			_selection = selection;
		}

		/// <summary>
		/// The root of the selected symbol tree while the code is generated.
		/// </summary>
		protected SymbolPathItem Sentinel { get; private set; }

		protected IMetaObject MetaObject
		{
			get { return _selection.MetaObject; }
		}

		/// <summary>
		/// Generates the code of the selection: without a selected item the initialization block
		/// alone, else the data unit types of the selected items and the selection's code. The
		/// type root is taken out of the tree for that; the generator of the selection code puts
		/// it back.
		/// </summary>
		internal bool Generate()
		{
			SymbolPathItem sentinel = _selection._Sentinel as SymbolPathItem;
			if (sentinel == null || sentinel.ChildCount == 0)
			{
				GenerateNothingConfiguredFunctionblock();
				return true;
			}
			Sentinel = sentinel;

			SymbolTypeRootDataSourceItem typesEntry = null;
			foreach (IDataSourceItem child in sentinel.GetItems())
			{
				if (child is SymbolTypeRootDataSourceItem)
				{
					typesEntry = (SymbolTypeRootDataSourceItem)child;
					sentinel.RemoveItem(child);
				}
			}

			GeneratedTypeList gtl = new GeneratedTypeList();
			if (_selection.DataTypes != null)
				gtl.AddRangeIfNew(_selection.DataTypes);
			ArrayList alTypes = gtl.GetAsTypeArrayList();

			ChildTypesDutCollection duts = new ChildTypesDutCollection();
			foreach (IDataSourceItem item in sentinel.GetItems())
			{
				if (!(item is IVariableDataSourceItem))
					duts.CreateDut(item, _selection, true, item.Type, MetaObject, alTypes, MetaObject.Name, sentinel);
			}
			GenerateDUTs(duts);
			GenerateSelectionCode(gtl, typesEntry);
			return true;
		}

		protected abstract void GenerateNothingConfiguredFunctionblock();

		protected abstract void GenerateDUTs(ChildTypesDutCollection duts);

		protected abstract void GenerateSelectionCode(GeneratedTypeList gtl, SymbolTypeRootDataSourceItem typesEntry);

		/// <summary>
		/// The language model guid the selection keeps under the name.
		/// </summary>
		protected Guid LMGuid(string stName)
		{
			return _selection.GetLanguageModelGuid(stName);
		}

		/// <summary>
		/// "{nobp}{messageguid '...'}" and a newline: messages of the code go to the object, and the
		/// code is not part of the boot project.
		/// </summary>
		protected string GetMessageGuidPragma(Guid gdObject)
		{
			return string.Format("{{nobp}}{{messageguid '{0}'}}\n", gdObject);
		}

		/// <summary>
		/// The selected variables that are monitored by default (attribute MonitorByDefault is
		/// "true"), in the order of the tree.
		/// </summary>
		protected IList<VolatileVariablePathItem> CollectUpdateByDefaultItems()
		{
			List<VolatileVariablePathItem> items = new List<VolatileVariablePathItem>();
			if (Sentinel != null)
				CollectUpdateByDefaultItems(Sentinel, items);
			return items;
		}

		private static void CollectUpdateByDefaultItems(IDataSourceItem item, List<VolatileVariablePathItem> items)
		{
			VolatileVariablePathItem variable = item as VolatileVariablePathItem;
			if (variable != null && variable.HasAttribute("MonitorByDefault")
				&& string.Compare(variable.GetAttributeValue("MonitorByDefault"), "true", StringComparison.OrdinalIgnoreCase) == 0)
			{
				items.Add(variable);
			}
			foreach (IDataSourceItem child in item.GetItems())
				CollectUpdateByDefaultItems(child, items);
		}
	}
}
