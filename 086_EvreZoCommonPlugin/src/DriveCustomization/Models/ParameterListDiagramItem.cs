/*
 * A diagram item that refers to a soft menu by serialized ids and shows that menu's children. The
 * object links parentMenu and parentMenuNew are not serialized and have meaning only once they are
 * set after loading. The new-style link can be set only through the explicit
 * IParameterListDiagramItem1.ParentMenu. It feeds MenuChildren and ParameterChildren. EditCommand
 * calls Edit, which raises OnEdit for whoever handles editing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Xml;
using Seldelio.Common.Command;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{3C7751F6-21F9-4770-B4A8-6F4CAB6574F6}"), StorageVersion("3.5.1.0")]
    public class ParameterListDiagramItem : DiagramItem, IParameterListDiagramItem, IParameterListDiagramItem1
    {
        #region Fields

        /// <summary>
        /// Old-style menu link, used only by SoftMenuChildren.
        /// </summary>
        private ISoftMenu parentMenu; 
        /// <summary>
        /// New-style menu link, set only through the explicit interface property below.
        /// </summary>
        private ISoftMenuNew parentMenuNew;
        public event EventHandler OnEdit;

        #endregion


        /// <summary>
        /// Serialized. The proxy constructor does not copy it.
        /// </summary>
        [DefaultSerialization("SoftMenuId")]
        [DefaultDuplication(DuplicationMethod.Default)]
        [StorageVersion("3.5.1.0")]
        public int SoftMenuId { get; set; }

        [DefaultSerialization("ParentMenuId")]
        [DefaultDuplication(DuplicationMethod.Default)]
        [StorageVersion("3.5.1.0")]
        public int ParentMenuId { get; set; }

        /// <summary>
        /// This instance does not have a relationship with the Parent when loaded by serialization unless set deliberately after loading.
        /// Use ParentMenuId instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ISoftMenu ParentMenu
        {
            get { return parentMenu; }

            set
            {
                parentMenu = value;
                // Raises a change notification for ParameterChildren so that bound views read it
                // again.
                OnPropertyChanged("ParameterChildren");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<ISoftMenuNew> MenuChildren
        {
            // Returns null until a new-style menu has been set.
            get { return parentMenuNew != null ? parentMenuNew.Children : null; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<ISoftMenu> SoftMenuChildren
        {
            get
            {
                if (parentMenu != null)
                {
                    return parentMenu.ParameterChildren;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// This list is for convenience only, and must be sync with the parent.ParameterChildren.
        /// It has no meaning when loaded by serialization unless set deliberately after loading.
        /// </summary>
        private ObservableCollection<IDataElementNode> parameterChildren = new ObservableCollection<IDataElementNode>();
        /// <summary>
        /// Returns the same collection instance on every get, cleared and rebuilt each time.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<IDataElementNode> ParameterChildren
        {
            get
            {
                parameterChildren.Clear();
                // Only the first child is checked. Children [parameter A, parameter B] give two
                // nodes, while children [submenu, parameter] give an empty list.
                if ((parentMenuNew != null) && (parentMenuNew.Children.Count > 0) && parentMenuNew.Children[0].IsParameter)
                {
                    foreach (ISoftMenuNew m in parentMenuNew.Children)
                    {
                        parameterChildren.Add(m.DataElementNode);
                    }
                }
                return parameterChildren;
            }
        }

        #region Constructors

        public ParameterListDiagramItem()
        {
        }

        /// <summary>
        /// Copies Image and ParentMenuId from the proxy. The base constructor handles the rest.
        /// </summary>
        public ParameterListDiagramItem(IParameterListDiagramItemProxy d)
            : base(d)
        {
            this.Image = d.Image;
            this.ParentMenuId = d.ParentMenuId;
        }


        #endregion


        #region Commands

        private RelayCommand editCommand;

        public ICommand EditCommand
        {
            get
            {
                if (this.editCommand == null)
                {
                    // Created once on first access and reused afterwards.
                    this.editCommand = new RelayCommand(
                        () => this.Edit(),
                        () => this.CanEdit);
                }

                return this.editCommand;
            }
        }

        private bool CanEdit
        {
            get { return true; }
        }

        #endregion

        public void Edit()
        {
            try
            {
                // Does nothing when there are no subscribers. Any exception thrown by a handler is
                // discarded by the empty catch.
                if (OnEdit != null)
                {
                    OnEdit(this, new EventArgs());
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Setting this raises no property change notification, so bindings to MenuChildren or
        /// ParameterChildren are not told when it changes.
        /// </summary>
        ISoftMenuNew IParameterListDiagramItem1.ParentMenu
        {
            get
            {
                return parentMenuNew;
            }
            set
            {
                parentMenuNew = value;
            }
        }
    }
}
