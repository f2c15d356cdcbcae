/*
 * Diagram item for a terminal, recording the function it names and whether it is an output
 * terminal. Both properties store their value, raise a change notification under their own name,
 * and are the values serialized for the item. The proxy constructor lets the base copy shared
 * state, then copies the function and the output flag through the properties, so each one raises
 * its notification.
 */
using EvreZo.Common.SoftParameters;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{8D003EC8-CEF7-4F28-9E25-3937A484D584}")]
    [StorageVersion("3.5.1.0")]
    public class TerminalDiagramItem : DiagramItem, ITerminalDiagramItem
    {
        /// <summary>
        /// Backing fields for TerminalFunction and IsOutputTerminal; the function starts null and
        /// the flag starts false until set.
        /// </summary>
        private string terminalFunction;
        private bool isOutputTerminal;


        [DefaultSerialization("IsOutputTerminal")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public bool IsOutputTerminal
        {
            get
            {
                return isOutputTerminal;
            }
            set
            {
                isOutputTerminal = value;
                OnPropertyChanged("IsOutputTerminal");
            }
        }
        [DefaultSerialization("TerminalFunction")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string TerminalFunction
        {
            get
            {
                return terminalFunction;
            }
            set
            {
                terminalFunction = value;
                OnPropertyChanged("TerminalFunction");
            }
        }

        public TerminalDiagramItem()
        {
        }

        public TerminalDiagramItem(ITerminalDiagramItemProxy d)
            : base(d)
        {
            this.TerminalFunction = d.TerminalFunction;
            this.IsOutputTerminal = d.IsOutputTerminal;
        }

    }
}
