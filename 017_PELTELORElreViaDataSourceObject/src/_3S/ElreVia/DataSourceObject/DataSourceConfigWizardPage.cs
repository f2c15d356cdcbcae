/*
 * Lets the user choose a data source provider and then one of its sources for a new data source
 * object. The constructor fills the provider combo box, and each change of its selection stores
 * the chosen provider and rebuilds the source tree through UpdateProviders and Refill. Refill
 * wraps the provider's possible sources in a ProviderSourcesModel, expands every branch and
 * selects the first leaf. Validate and Provider both read the first selected tree node and, if it
 * is selectable, assign its ProviderNode to the provider's ProviderSource.
 * ConfigureByBatchArguments makes the same choices from a provider type guid and arguments instead
 * of user input.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Settings page for a new instance of data source
    /// </summary>
    /// <remarks>This Control can validate itself.</remarks>
    public class DataSourceConfigWizardPage : System.Windows.Forms.UserControl, IValidateableControl
    {
        #region private members

        // the resource manager
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        //The Guid of the new dataSourceObject
        private System.Guid _guidObject = System.Guid.Empty;
        //The handle of the actual project
        private int _nProjectHandle;
        // the selected provider
        private IDataSourceProvider _selectedProvider;
        //the providers, which can be selected be the user
        private IEnumerable<IDataSourceProvider> _providers;

        #endregion private members

        #region public methods


        /// <summary>
        /// Sets the project handle and the object guid and fills the provider types.
        /// </summary>
        /// <param name="nProjectHandle">the project handle.</param>
        /// <param name="guidObject">the object guid.</param>
        public DataSourceConfigWizardPage( int nProjectHandle, Guid guidObject )
        {
            // Must run first because it creates the controls and hooks
            // OnProviderTypeSelectedIndexChanged to the combo box.
            InitializeComponent();

            // Assigned before the loop below because setting SelectedIndex there fires the change
            // handler, whose Refill passes these values to GetPossibleProviderSources.
            _nProjectHandle = nProjectHandle;
            _guidObject = guidObject;

            // the providers we can select
            _providers = APEnvironment.CreateDataSourceProviders();

            // Count - 1 is the index of the item just added, so each StandardPLCDataSourceProvider
            // match selects itself and fires the handler, and the last match wins. With no match
            // nothing is selected and the tree stays empty until the user picks a provider.
            foreach( var provider in _providers )
            {
                _comboBoxProviderType.Items.Add( provider );
                if( provider is StandardPLCDataSourceProvider )
                    _comboBoxProviderType.SelectedIndex = _comboBoxProviderType.Items.Count - 1;
            }
        }

        /// <summary>
        /// Updates all providers.
        /// </summary>
        public void UpdateProviders()
        {
            // The finally block makes sure EndUpdate runs even when Refill throws, for example
            // when the provider's sources cannot be read or are null, which the
            // ProviderSourcesModel constructor rejects.
            try
            {
                _ttvProviderSelection.BeginUpdate();
                Refill();
            }
            finally
            {
                _ttvProviderSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Reinitializes the available data sources.
        /// </summary>
        public void Refill()
        {
            // With a provider a new model replaces the old one; without one the existing model
            // only has its root nodes cleared.
            if( _selectedProvider != null )
            {
                TreeTableViewNode firstViewNode = null;

                // create the model and set it to the table
                _ttvProviderSelection.Model = new ProviderSourcesModel( _selectedProvider.GetPossibleProviderSources( _nProjectHandle, _guidObject ) );

                // Starting from null means the walk begins at the tree's root nodes and records
                // the first leaf in depth-first order.
                ExpandProviderItems( null, ref firstViewNode );

                // An empty source list yields no leaf, so nothing is selected and Validate later
                // reports NoProviderSelected.
                if( firstViewNode != null )
                {
                    // select first
                    firstViewNode.Selected = true;
                    firstViewNode.Focus( 0 );
                }

            }
            else
            {
                ProviderSourcesModel model = _ttvProviderSelection.Model as ProviderSourcesModel;
                if( model != null )
                    model.Clear();
            }
        }

        /// <summary>
        /// Expands every node that has children and stores only the first leaf met, because
        /// nodeToSelect is set once and then left alone. Example: roots A with leaves A1 and A2,
        /// then leaf B: A is expanded, A1 is chosen, and A2 and B are passed over. A view node
        /// whose model node is not a ProviderSourcesNode is skipped together with its subtree.
        /// </summary>
        void ExpandProviderItems( TreeTableViewNode node, ref TreeTableViewNode nodeToSelect )
        {
            // enumerate all nodes
            var nodes = node != null ? node.Nodes : _ttvProviderSelection.Nodes;

            Debug.Assert( nodes != null );

            foreach( TreeTableViewNode viewNode in nodes )
            {
                ProviderSourcesNode pNode = _ttvProviderSelection.GetModelNode( viewNode ) as ProviderSourcesNode;
                if( pNode != null )
                {
                    if( pNode.ChildCount == 0 )
                    {
                        if( nodeToSelect == null )
                            nodeToSelect = viewNode;
                    }
                    else
                    {
                        viewNode.Expand();
                        ExpandProviderItems( viewNode, ref nodeToSelect );
                    }
                }
            }
        }

        #endregion public methods

        /// <summary>
        /// Returns the same text box as NameControl.
        /// </summary>
        internal System.Windows.Forms.Control ObjectNameControl => _nameTextBox;

        #region designer part

        //Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceConfigWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._comboBoxProviderType = new System.Windows.Forms.ComboBox();
            this._labelProviderType = new System.Windows.Forms.Label();
            this._ttvProviderSelection = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _comboBoxProviderType
            // 
            this._comboBoxProviderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboBoxProviderType, "_comboBoxProviderType");
            this._comboBoxProviderType.Name = "_comboBoxProviderType";
            this._comboBoxProviderType.SelectedIndexChanged += new System.EventHandler(this.OnProviderTypeSelectedIndexChanged);
            // 
            // _labelProviderType
            // 
            resources.ApplyResources(this._labelProviderType, "_labelProviderType");
            this._labelProviderType.Name = "_labelProviderType";
            // 
            // _ttvProviderSelection
            // 
            this._ttvProviderSelection.BackColor = System.Drawing.SystemColors.Window;
            this._ttvProviderSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvProviderSelection.DoNotShrinkColumnsAutomatically = true;
            this._ttvProviderSelection.GridLines = false;
            this._ttvProviderSelection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvProviderSelection.HideSelection = true;
            this._ttvProviderSelection.ImmediateEdit = false;
            this._ttvProviderSelection.Indent = 20;
            this._ttvProviderSelection.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._ttvProviderSelection, "_ttvProviderSelection");
            this._ttvProviderSelection.Model = null;
            this._ttvProviderSelection.MultiSelect = false;
            this._ttvProviderSelection.Name = "_ttvProviderSelection";
            this._ttvProviderSelection.OpenEditOnDblClk = false;
            this._ttvProviderSelection.ReadOnly = false;
            this._ttvProviderSelection.Scrollable = true;
            this._ttvProviderSelection.ShowLines = true;
            this._ttvProviderSelection.ShowPlusMinus = true;
            this._ttvProviderSelection.ShowRootLines = true;
            // 
            // DataSourceConfigWizardPage
            // 
            this.Controls.Add(this._ttvProviderSelection);
            this.Controls.Add(this._comboBoxProviderType);
            this.Controls.Add(this._labelProviderType);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "DataSourceConfigWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        #endregion //designer part

        #region private methods


        /// <summary>
        /// A null SelectedItem casts to null, which makes Refill clear the tree.
        /// </summary>
        private void OnProviderTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedProvider = (IDataSourceProvider)_comboBoxProviderType.SelectedItem;
            this.UpdateProviders();
        }

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <param name="stMessage">The error message in this case</param>
        /// <param name="failedControl">Returns the control in failed mode.</param>
        /// <returns>True if everything is all right, false otherwise</returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // Checks run in order: a provider type, then any tree selection, then a selectable
            // node; only the first selected node counts, since MultiSelect is off.
            if (_selectedProvider == null)
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoProviderTypeSelected");
                failedControl = _comboBoxProviderType;
                return false;
            }

            if (_ttvProviderSelection.SelectedNodes.Count == 0)
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoProviderSelected");
                failedControl = _ttvProviderSelection;
                return false;
            }

            var node = _ttvProviderSelection.GetModelNode(_ttvProviderSelection.SelectedNodes[0]) as ProviderSourcesNode;

            if (node != null && node.Selectable)
            {
                // The provider may reject the source by throwing; it is then reset to null so it
                // does not keep a half-applied source, and the exception message is reported.
                try
                {
                    _selectedProvider.ProviderSource = node.ProviderNode;
                }
                catch (Exception exc)
                {
                    _selectedProvider.ProviderSource = null;
                    stMessage = exc.Message;
                    failedControl = _ttvProviderSelection;
                    return false;
                }
                return true;
            }

            // Reached when the selected node is not a ProviderSourcesNode or is not selectable.
            stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNodeSelected");
            failedControl = _ttvProviderSelection;

            return false;
        }

        #endregion private methods

        public Control NameControl => _nameTextBox;

        /// <summary>
        /// Each read assigns the selected node's source to the provider as a side effect. It
        /// returns null for a missing or unselectable selection, and unlike Validate it lets an
        /// exception from the ProviderSource setter propagate.
        /// </summary>
        public IDataSourceProvider Provider
        {
            get
            {
                if ( _selectedProvider != null && _ttvProviderSelection.SelectedNodes.Count != 0 )
                {
                    var node = _ttvProviderSelection.GetModelNode( _ttvProviderSelection.SelectedNodes[ 0 ] );

                    if( node is ProviderSourcesNode providerNode && providerNode.Selectable)
                        _selectedProvider.ProviderSource = ( (ProviderSourcesNode)node ).ProviderNode;
                    else
                        return null;

                    return _selectedProvider;
                }
                return null;
            }
        }

        /// <summary>
        /// An empty guid clears the provider; a guid that matches no provider's TypeGuidAttribute
        /// leaves the current provider unchanged.
        /// </summary>
        internal void ConfigureByBatchArguments(Guid providerTypeGuid, string[] providerArgs)
        {
            try
            {
                _ttvProviderSelection.BeginUpdate();

                if (providerTypeGuid == Guid.Empty)
                    _selectedProvider = null;
                else
                {
                    foreach (var provider in _providers)
                    {
                        var attr = TypeGuidAttribute.FromObject(provider);
                        if (attr != null && attr.Guid == providerTypeGuid)
                        {
                            _selectedProvider = provider;
                            break;
                        }
                    }
                }

                // Rebuilds the tree from the provider's sources before the batch arguments are
                // applied, and auto-selects the first leaf.
                UpdateProviders();

                //select source node
                if (providerArgs != null && providerArgs.Length > 0 && _selectedProvider is IParameterizableDataSourceProvider p)
                    p.Initialize(providerArgs);

                // DeselectAll drops the automatic first-leaf selection, so afterwards only the
                // node matching the provider is selected. GetNodeFromProvider matches only
                // StandardPLCDataSourceProviderBase providers by application guid, so other
                // providers end with no selection.
                ProviderSourcesModel model = _ttvProviderSelection.Model as ProviderSourcesModel;
                
                _ttvProviderSelection.DeselectAll();
                if (model != null)
                {
                    var node = model.GetNodeFromProvider(_selectedProvider);
                    if (node != null)
                    {
                        var viewNode = _ttvProviderSelection.GetViewNode(node);
                        if (viewNode != null)
                            viewNode.Selected = true;
                    }
                }
            }
            finally
            {
                _ttvProviderSelection.EndUpdate();
            }
        }

        #region private members fore components

        /// <summary>
        /// Created in InitializeComponent; _comboBoxProviderType holds the providers and
        /// _ttvProviderSelection shows their sources.
        /// </summary>
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.ComboBox _comboBoxProviderType;
        private System.Windows.Forms.Label _labelProviderType;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvProviderSelection;

        #endregion
    }
}
