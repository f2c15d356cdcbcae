using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Root node for the data source item that is generated automatically
    /// by the data source library.
    /// </summary>
    [TypeGuid("{E6331672-D102-4af8-949C-A4ADCC005BE3}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("SymbolTypeRootDataSourceItem: {Name}")]
    public class SymbolTypeRootDataSourceItem : DataSourceItemBase
    {                  
        /// <summary>
        /// Default constructor. Required by the IObject interface.
        /// </summary>
        public SymbolTypeRootDataSourceItem()
        {
            // Fixed display name; every root item shows the same label, whatever the data source.
            _stName = "DataTypes";
            _icon = SYMBOL_TYPE_ROOT_ICON;			
        }

        public override IDataSourceItem Duplicate()
        {
            SymbolTypeRootDataSourceItem result = new SymbolTypeRootDataSourceItem();
            // Copies the base-class state into the new instance; name and icon already come from
            // the default constructor.
            DuplicateBase(result);
            return result;
        }

        #region IInformationProvider
        #region IInformationProvider Members
        /// <summary>
        /// Gets the documentation in HTML format.
        /// </summary>
        /// <value>
        /// The documentation in HTML format.
        /// </value>
        /// <remarks>
        /// Allows creating HTML-formatted information for this object. 
        /// </remarks>
        public override string HtmlDocumentation
        {
            // This root node provides no documentation and no type description.
            get { return null; }
        }

        /// <summary>
        /// Gets the type description of the information provider.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override string Type
        {
            get { return null; }
        }
        #endregion
        #endregion

        /// <summary>
        /// The icon displayed for this data source item.
        /// </summary>
        internal static readonly System.Drawing.Icon SYMBOL_TYPE_ROOT_ICON
            = APEnvironment.Engine.ResourceManager.GetIcon(
                typeof(SymbolTypeRootDataSourceItem), "PELTELOR.ElreVia.DataSourceObject.Resources.DUTSmall.ico");		
    }
}
