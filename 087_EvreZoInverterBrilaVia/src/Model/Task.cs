/*
 * Describes a task by a fixed id, a list of page view models, and display and help text. It also
 * holds a drive-online flag and drawing size and index values. ToString returns Name, and
 * IsEnabled is always true.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System.Collections.Generic;

namespace EvreZo.Inverter.BrilaVia.Model
{
    internal class Task: ITask, ILocalizable
    {
        private int id;
        /// <summary>
        /// Starts as an empty list, so Pages is non-null until the setter replaces it.
        /// </summary>
        private List<IViewModel> pages = new List<IViewModel>();

        public Task(int id)
        {
            this.id = id;
        }

        public List<IViewModel> Pages
        {
            get 
            {
                return pages;
            }
            set
            {
                pages = value;
            }
        }

        public bool IsDriveOnline { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string HelpText { get; set; }
        public string HelpKeyword { get; set; }

        #region Drawing Properties
        public int Height { get; set; }
        public int Index { get; set; }
        public int Width { get; set; }
        #endregion

        public override string ToString() { return Name; }

        #region Interface

        /// <summary>
        /// Set only by the constructor and never changed afterwards.
        /// </summary>
        public int Id => id;

        public bool IsEnabled => true;

        #endregion Interface
    }
}
