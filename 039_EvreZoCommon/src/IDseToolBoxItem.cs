using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// An item in the ToolBox
	/// </summary>
    [ReleasedInterface]
    public interface IDseToolBoxItem
    {

        /// <summary>
        /// The id of the ToolBoxItem.
        /// </summary>
        /// <value>The id.</value>
        int Id { get; set; }

        /// <summary>
        /// The name that the ToolBoxItem is known by at design time (within ElreVia).
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// The description displayed in the ElreVia ToolBox.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The index into the Children of its parent.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; set; }

        /// <summary>
        /// Specifies whether this ToolBoxItem represents a parameter.
        /// If true, a DataElementNode will exist for this ToolBoxItem.
        /// </summary>
        /// <value><c>true</c> if this instance is parameter; otherwise, <c>false</c>.</value>
        bool IsParameter { get; set; }
        
        /// <summary>
        /// The Id of parent ToolBoxItem. If null then this is a top level folder.
        /// </summary>
        /// <value>The parent id.</value>
        int? ParentId { get; set;}
        
        /// <summary>
        /// Only used:
        /// for the Diagnostic Screen (to control the filtering) for other Screens.../
        /// </summary>
        /// <value>The parameter.</value>
        int ParameterTag { get; set; }

        /// <summary>
        /// Whether this entity is part of a ElreVia definition (and not the default ElreVia View). 
        /// All top level folders need to be true else they are not visible in the ElreVia ToolBox.
        /// </summary>
        /// <value><c>true</c> if this instance is elrevia entity; otherwise, <c>false</c>.</value>
        bool IsElreviaEntity { get; set; }

        /// <summary>
        /// Overrides the parameter name with the name property.
        /// </summary>
        /// <value><c>true</c> if [override name]; otherwise, <c>false</c>.</value>
        bool OverrideName{ get; set; }

        /// <summary>
        /// Instead of creating one DataElement for a parameter which allows programmers to 
        /// access indecies and bits using PLC keywords, the DSE will create the number of instances
        /// representing the values of NoOfInstances, and name them as the property name with a suffix
        /// of the set of integers offset from 0 or 1 dependent on its listing in the xml file. 
        /// Thus Parameter "HMIDateAndTime" that has 7 instances will be generated in the ElreVia ToolBox
        /// as "HMIDateAndTime1, HMIDateAndTime2, HMIDateAndTime3....HMIDateAndTime7
        /// 
        /// Note that this turns off the DataElement Array behaviour, therefore 
        /// never display a parameter as either ReadWrite or ReadOnly if it has more than 1 instance.
        ///  
        /// This is useful for displaying bitfields with individual details, but with useful byte definitions.
        /// </summary>
        /// <value>The no of instances.</value>
        int NoOfInstances { get; set; }

        /// <summary>
        /// Specifies that a read only parameter must never transition to ReadWrite.
        /// Use this for bitfields and combinations that must never be allowed to be changed.
        /// </summary>
        /// <value><c>true</c> if [show as output only]; otherwise, <c>false</c>.</value>
        bool ShowAsOutputOnly { get; set; }

        /// <summary>
        /// Gets or sets the array display mode.
        /// </summary>
        /// <value>The array display mode.</value>
        ArrayBitFieldDisplayMode ArrayDisplayMode { get; set; }

        /// <summary>
        /// Gets or sets the bit field display mode.
        /// </summary>
        /// <value>The bit field display mode.</value>
        ArrayBitFieldDisplayMode BitFieldDisplayMode { get; set; }
        
        /// <summary>
        /// If parameter=true, a DataElementNode is generated for this parameter.
        /// Note that when IsParameter=true, the attributes
        /// 
        ///         ValidityRuleId="" VisibilityRuleId="" WriteDisabledMask="" IoSupportId=""
        ///         
        /// are automatically generated for the XSD schema, and are populated with values supplied by this ToolBoxParameter->DataElementNode.
        /// </summary>
        /// <value>The data element node.</value>
        IDataElementNode DataElementNode { get; set; }
        
        /// <summary>
        /// Holds every child of this item. The two collections below split the children for
        /// binding: folders go in ToolBoxChildren and parameter items go in ParameterChildren.
        /// </summary>
        List<IDseToolBoxItem> Children { get; }
        /// <summary>
        /// Observable collection of the non-parameter children, so the ToolBox view updates when it
        /// changes.
        /// </summary>
        ObservableCollection<IDseToolBoxItem> ToolBoxChildren { get; }
        /// <summary>
        /// Observable collection of the children that have IsParameter true.
        /// </summary>
        ObservableCollection<IDseToolBoxItem> ParameterChildren { get; }

    }
}
