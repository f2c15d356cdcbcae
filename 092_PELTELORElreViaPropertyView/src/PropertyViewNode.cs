#region Using Directives
using System;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
    #region PropertyViewNode
    /// <summary>
    /// A base class for a <see cref="PropertyViewNode"/> item.
    /// </summary>
    /// <remarks>
    /// PropertyViewNodes embed <see cref="PropertyViewItem"/>, which contain a <see cref="PropertyViewItem.ObjectWrapper"/>,
    /// aswell as <see cref="PropertyViewItem.RendererFactory"/> and <see cref="PropertyViewItem.EditorFactory"/> implemetations. Those
    /// factories enable views and renderers needed for displaying this item.
    /// <para>
    /// In general, an instance of the <see cref="PropertyViewNode"/> class is added to the <see cref="PropertyView"/>
    /// for which the nodes are created by the <see cref="PropertyViewModel"/>.
    /// </para>
    /// </remarks>
    public class PropertyViewNode : PropertyNode, IPropertyViewNode5, IGenericInterfaceExtensionProvider
    {
        #region default construction

		/// <summary>
		/// Use functions contained in <see cref="APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl()"/> as default/base
		/// implementation for usable GenericInterfaceExtension functions which are available via IGenericInterfaceExtensionProvider
		/// implementation, also in derived classes.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

        /// <summary>
        /// Default construction.
        /// </summary>
        public PropertyViewNode()
            : base()
        {
        }
        /// <summary>
        /// The base receives String.Empty as its fourth argument.
        /// </summary>
        public PropertyViewNode(PropertyModel model, PropertyViewNode parent, IPropertyViewItem propertyViewItem)
            : base(model, parent, (IPropertyItem)propertyViewItem, String.Empty) 
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// <see cref="IPropertyViewItem"/> embedded in this <see cref="PropertyViewNode"/>, beeing cloned.
        /// </summary>
        public new IPropertyViewItem Item
        {
            set
            {
                // The setter stores a clone, so later changes to the passed item do not reach this
                // node. The value must implement ICloneable or the cast throws.
                base.PropertyItem = (IPropertyItem)((ICloneable)value).Clone();
            }
            get
            {
                return (IPropertyViewItem)base.PropertyItem;
            }
        }

        /// <summary>
        /// <see cref="IPropertyViewItem"/> embedded in this <see cref="PropertyViewNode"/>, without being cloned.
        /// </summary>
        public IPropertyViewItem ItemNoClone
        {
            set
            {
                // Stores the reference itself, so the caller and this node share one item.
                base.PropertyItem = (IPropertyItem)value;
            }
            get
            {
                return (IPropertyViewItem)base.PropertyItem;
            }
        }

        /// <summary>
        /// Parent <see cref="PropertyViewNode"/> of this node.
        /// </summary>
        public new IPropertyViewNode ParentNode
        {
            set
            {
                base.ParentNode = (IPropertyNode)value;
            }
            get
            {
                return (IPropertyViewNode)base.ParentNode;
            }
        }
        #endregion

        #region member functions

        /// <summary>
        /// Append a new child node to this node. This function can be called from out of a plugin.
        /// </summary>
        public void AppendChild(IPropertyViewNode node)
        {
            base.AppendChild((IPropertyNode)node);
        }

        /// <summary>
        /// Get a configuration item by its name.
        /// </summary>
        /// <remarks>
        /// Returns null if no child is found.
        /// </remarks>
        public IPropertyViewNode GetChild(string stName)
        {
            return (IPropertyViewNode)base.GetChild(stName);
        }

        /// <summary>
        /// Get a child node by its index position.
        /// </summary>
        /// <remarks>
        /// Returns null if no child is found.
        /// </remarks>
        public IPropertyViewNode GetChild(int iIndex)
        {
            return (IPropertyViewNode)base.GetChild(iIndex);
        }

        /// <summary>
        /// <see cref="PropertyViewModel"/> for this node.
        /// </summary>
        public new PropertyViewModel Model
        {
            set
            {
                // Writes the base model field directly; the getter casts it back, so a model that
                // is not a PropertyViewModel makes the getter throw.
                this._model = value;
            }
            get
            {
                return (PropertyViewModel)this._model;
            }
        }


        /// <summary>
        /// Attach an extended own Event to this Node (Not a Property, but a Function).
        /// </summary>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            // The provider is created when the node is built and may be null; the event calls then
            // throw NotImplementedException instead of doing nothing.
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Detach from an extended own Event
        /// </summary>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Raise an extended Event defined or used only by this Provider with given parameters
        /// Please also attach the Callback to "SubscribeEvent_"+providerGuid
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Check whether this provider supports a function with the given name.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            // Only these two names are answered; CallFunction handles exactly the same set.
            if (stFunction == "GetId" ||
                stFunction == "SetId")
                return true;

            return false;
        }

        /// <summary>
        /// Call an extended own Function (without naming an Event and inform this about the result).
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            // The result always has an "Output" root element, even for unknown function names,
            // which return it empty.
            XmlDocument xmlResult = new XmlDocument();
            xmlResult.AppendChild(xmlResult.CreateElement("Output"));

            switch (stFunction)
            {
                case "GetId":
                    // GetId writes the node id as the root element text.
                    xmlResult.DocumentElement.InnerText = this.Id;
                    break;
                case "SetId":
                    // SetId takes the new id from the root element text of functionData, so
                    // functionData needs a document element.
                    this.Id = functionData.DocumentElement.InnerText;
                    break;
            }
            return xmlResult;
        }

        


        #endregion

        /// <summary>
        /// IPropertyViewNode5: reading or writing of SortFlag propertyView node
        /// </summary>
        public new int SortFlag {
            get { return base.SortFlag; }
            set { base.SortFlag = value; }
        }

        /// <summary>
        /// IPropertyViewNode5: GetId of this node
        /// </summary>
        /// <returns>return of base.Id</returns>
        public string GetId()
        {
            return base.Id;
        }

        /// <summary>
        /// IPropertyViewNode5: SetId of this node
        /// </summary>
        public void SetId(string stId)
        {
            base.Id = stId;
        }


        /// <summary>
        /// IPropertyViewNode5: Addition Flag of this node
        /// </summary>
        public int AdditionalFlag
        {
            get { return base.AdditionalFlag; }
            set { base.AdditionalFlag = value; }
        }
	}

    #endregion
}
