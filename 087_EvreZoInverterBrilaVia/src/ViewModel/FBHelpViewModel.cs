// The function block help of the application editor: the signature of the POU selected in the
// CFC editor, taken from the help system, for the graphical view to draw.
using System;
using EvreZo.Common.HelpSystem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class FBHelpViewModel
    {
        private readonly IHelpSystemManager helpSystemManager;

        public FBHelpViewModel(IHelpSystemManager helpSystemManager)
        {
            this.helpSystemManager = helpSystemManager;
        }

        public event EventHandler FbGraphicChanged;

        public ISignature PouSignature { get; private set; }

        public void GetFBGraphic(string documentationKey)
        {
            helpSystemManager.SetPouHelp(documentationKey);
            ISignature signature = helpSystemManager.PouSignature;
            if (signature != PouSignature)
            {
                PouSignature = signature;
                FbGraphicChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
