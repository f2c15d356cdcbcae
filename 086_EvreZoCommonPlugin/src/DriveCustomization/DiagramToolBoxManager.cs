/*
 * Builds the toolbox groups offered to the diagram editor: a fixed General group, a fixed
 * Terminals group and a Menus group filled from soft menus. The ToolBoxes getter builds the first
 * two groups the first time it is read and appends the shared MenusToolBox as the third.
 * UpdateToolBoxItems only clears and refills that same MenusToolBox, so the collection the getter
 * returns picks up new menu items without being replaced. The two members can therefore be called
 * in either order.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.SoftParameters;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization
{
    internal class DiagramToolBoxManager : IDiagramToolBoxManager
    {
        #region Member Variables
        /// <summary>
        /// The getter always returns this one collection instance; it is never reassigned, and the
        /// getter is the only code that adds to it.
        /// </summary>
        private ObservableCollection<ToolBox> toolBoxes = new ObservableCollection<ToolBox>();
        /// <summary>
        /// Kept in a field so UpdateToolBoxItems can refill its items after the getter has placed
        /// the same object into toolBoxes.
        /// </summary>
        private ToolBox MenusToolBox = new ToolBox { Name = "Application Menus" };
        #endregion

        #region Properties
        public ObservableCollection<ToolBox> ToolBoxes
        {
            get
            {
                // The fixed groups are built only while the collection is empty, so this runs on
                // the first read; later reads return the same three toolboxes.
                if (toolBoxes.Count() == 0)
                {
                    ToolBox aGeneralToolBox = new ToolBox { Name = "General" };
                    aGeneralToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "Comment", ToolBoxItemType = ToolBoxItemType.Comment});
                    aGeneralToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "Picture", ToolBoxItemType = ToolBoxItemType.Picture });

                    ToolBox aTerminalsToolBox = new ToolBox { Name = "Terminals" };
                    // Every terminal item uses BaseTerminalBlock, and the Name is the only thing
                    // telling them apart; the DIGOUT, ANOUT and RELAY entries also set
                    // IsOutputTerminal, while inputs keep the default.
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 01 (X13/02)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 02 (X13/03)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 03 (X13/04)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 04 (X12/01)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 05 (X12/02)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 06 (X12/03)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGIN 07 (X12/04)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGOUT 01 (X12/01)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGOUT 02 (X12/02)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGOUT 03 (X12/03)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "DIGOUT 04 (X12/04)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock , IsOutputTerminal = true});
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "ANIN 01 (X11/01)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock});
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "ANIN 02 (X11/02)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "ANOUT 01 (X11/03)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "ANOUT 02 (X11/04)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock , IsOutputTerminal = true});
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "RELAY 01 (X14/01-02)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });
                    aTerminalsToolBox.ToolBoxItems.Add(new ToolBoxItem { Name = "RELAY 02 (X14/03-04)", ToolBoxItemType = ToolBoxItemType.BaseTerminalBlock, IsOutputTerminal = true });

                    toolBoxes.Add(aGeneralToolBox); //First Toolbox
                    toolBoxes.Add(aTerminalsToolBox); //Second Toolbox
                    // This is the same object UpdateToolBoxItems fills, so menu items appear here
                    // whether the update ran before or after this first read.
                    toolBoxes.Add(MenusToolBox); //Third Toolbox
                }

                return toolBoxes;
            }
        }
        #endregion

        #region Public Methods

        public void UpdateToolBoxItems(IEnumerable<SoftParameters.ISoftMenuNew> menus)
        {
            // Clearing first makes each call replace the previous menu items instead of appending
            // to them.
            MenusToolBox.ToolBoxItems.Clear();

            // Signatures already added, so menus that share a MenuSignature produce one entry
            // only.
            var menuSignatures = new List<uint>();
            // Sorting by Name orders the items alphabetically and decides which duplicate wins:
            // for menus "A" and "B" with the same signature, only "A" is added.
            foreach (var menu in menus.OrderBy(m => m.Name))
            {
                // A menu qualifies only when it is not a parameter itself and its first child is a
                // parameter; null or empty Children are skipped, and children after the first are
                // not checked.
                if (!menu.IsParameter && (menu.Children != null && menu.Children.Count > 0 && menu.Children[0].IsParameter))
                {
                    if (!menuSignatures.Contains(menu.MenuSignature))
                    {
                        // The menu object itself is tagged as ParameterGroup and added, so no new
                        // toolbox item is created for it.
                        menuSignatures.Add(menu.MenuSignature);
                        ((IDiagramToolBoxItem)menu).ToolBoxItemType = ToolBoxItemType.ParameterGroup;
                        MenusToolBox.ToolBoxItems.Add(menu as IDiagramToolBoxItem);
                    }
                }
            }
        }
        #endregion
    }
}
