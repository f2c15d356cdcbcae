// The application page's parameter menus: the application's menus with their parameters.
using System.Collections.Generic;
using System.Linq;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class ParameterMenuVM : CommandMenuVM
    {
        private readonly ILanguageModelManager languageModelManager;
        /// <summary>
        /// Fixed at construction and exposed through OnlineMode for the view.
        /// </summary>
        private readonly bool onlineMode;
        /// <summary>
        /// Starts empty, so Menus is never null, even before Initialise.
        /// </summary>
        private List<IMenuItem> menus = new List<IMenuItem>();

        public ParameterMenuVM(IWizardManager wizardManager, ILanguageModelManager languageModelManager, bool onlineMode)
            : base(wizardManager)
        {
            this.languageModelManager = languageModelManager;
            this.onlineMode = onlineMode;
        }

        public List<IMenuItem> Menus => menus;

        public bool OnlineMode => onlineMode;

        public void Initialise()
        {
            // Copies the menus into a new list, so a missing menu set gives an empty list. Calling
            // Initialise again picks up the current menus.
            menus = (wizardManager.ApplicationMenus ?? Enumerable.Empty<IMenuItem>()).ToList();
            OnPropertyChanged("Menus");
        }

        public override void Dispose()
        {
            // Clears only this page's own copy; ToList made it, so the wizard manager's menus are
            // untouched.
            menus.Clear();
            base.Dispose();
        }
    }
}
