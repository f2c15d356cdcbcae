using System.Windows.Controls;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Model.Managers;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    /// <summary>
    /// The state of the project documentation, used to decide what the documentation view shows.
    /// </summary>
    public enum DocumentationInfoMode
    {
        Normal,             //Just normal documentation without problem
        Creating,           //Documentation is been created
        Recreating,         //Documentation is been recreated
        NoDocumentation,    //Documentation isn't created yet
        //The following 2 modes are the reasons why documentation is missing
        UpdateImpossibleNewerLibrary, //documentation creation was aborted because document is older than opened project
        CreationError,       //error while reading the project / loaded items

    }
}
