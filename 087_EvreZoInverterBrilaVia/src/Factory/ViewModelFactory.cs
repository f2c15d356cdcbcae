/*
 * Turns the Page elements of an XML wizard configuration into view models and builds the task
 * selection page. CreateViewModels reads each page's id and type attributes and picks a view model
 * class from the type without regard to case. It then names the view model through
 * LocalisationResourceService if it is ILocalizable, or otherwise from the Neutral element's name
 * attribute. Pages whose type maps to no class are dropped. A page that fails is reported and
 * skipped, so the remaining pages still load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using EvreZo.Inverter.BrilaVia.Interfaces;
using PELTELOR.ElreVia.Core;
using static PELTELOR.ElreVia.Core.SystemInstances;
using EvreZo.Inverter.BrilaVia.ViewModel;
using EvreZo.Inverter.BrilaVia.Model.Services;

namespace EvreZo.Inverter.BrilaVia.Factory
{
    /// <summary>
    /// Factory class for creating wizard pages from the configuration files
    /// </summary>
    internal class ViewModelFactory
    {
        /// <summary>
        /// Factory for creation of wizard pages defined in the xml configuration file(s)
        /// </summary>
        /// <param name="data">XML configuration data for the page</param>
        /// <returns>List of pages for the wizard</returns>
        internal static List<IViewModel> CreateViewModels(XElement data, IWizardManager wizardManager, ITask task)
        {
            // Filled in document order and returned even when empty or only partly filled.
            List<IViewModel> viewModels = new List<IViewModel>();

            // The outer catch covers failures outside any single page, such as a null data
            // element, and the pages built before the failure are still returned.
            try
            {
                foreach (XElement element in data.Elements("Page"))
                {
                    // Any exception for one page is caught below so the loop goes on to the next
                    // Page, for example a missing id or type attribute, an id outside the Int16
                    // range, a failing constructor or a missing Neutral element.
                    try
                    {
                        IViewModel viewModel = null;
                        // Parsed as a 16-bit value and then widened to int: id="7" gives 7, while
                        // id="40000" throws and that page is skipped.
                        int id = Convert.ToInt16(element.Attribute("id").Value);
                        String type = element.Attribute("type").Value;

                        // The upper-cased type is matched, so "scan_upload" and "SCAN_UPLOAD" both
                        // build DriveScanViewModel with the flags true, false.
                        switch (type.ToUpperInvariant())
                        {
                            case "APPLICATIONIDE":
                                viewModel = new ApplicationIdeVM(wizardManager, task, id);
                                break;
                            case "SCAN":
                                // The two booleans tell SCAN (false, false), SCAN_UPLOAD (true,
                                // false) and SCAN_NODEF (false, true) apart.
                                viewModel = new DriveScanViewModel(wizardManager, task, id, false, false);
                                break;
                            case "SCAN_UPLOAD":
                                viewModel = new DriveScanViewModel(wizardManager, task, id, true, false);
                                break;
                            case "SCAN_NODEF":
                                viewModel = new DriveScanViewModel(wizardManager, task, id, false, true);
                                break;
                            case "DRIVEHARDWARE":
                                viewModel = new DriveHardwareViewModel(wizardManager, task, id);
                                break;
                            case "MONITOR":
                                viewModel = new DriveMonitorViewModel(wizardManager, task, id);
                                break;
                            case "COMMISSION":
                                viewModel = new DriveCommissioningViewModel(wizardManager, task, id);
                                break;
                            case "MOTOR":
                                // These types leave viewModel null, so no page is added for them;
                                // a type string that matches no case is handled the same way.
                                break;
                            case "MOTOR_USER":
                                break;
                            case "MOTORCONTROL":
                                break;
                            case "COMMS":
                                break;
                            case "IO":
                                break;
                            case "APPLICATION":
                                // APPLICATION builds the same view model as APPLICATIONIDE.
                                viewModel = new ApplicationIdeVM(wizardManager, task, id);
                                break;

                            //Firmware
                            case "FIRMWARE":
                                viewModel = new FirmwareViewModel(wizardManager, task, id);
                                break;

                            case "OFFLINEDRIVE":
                                break;
                            case "SAVE":
                                break;
                            case "LOAD":
                                break;

                                
                            //Drive report
                            case "REPORT":
                                // Unlike the other pages, the report view model gets neither the
                                // task nor the page id.
                                viewModel = new ReportViewModel(wizardManager);
                                break;

                            //Drive/System Error and Info Messages
                            case "INFO":
                                viewModel = new SystemInfoViewModel(wizardManager, task, id);
                                break;

                            case "STORE":
                                viewModel = new StoreViewModel(wizardManager, task, id);
                                break;

                        } //End Switch

                        //Only localize from configuration file
                        if (viewModel != null)
                        {
                            // Localisable view models take their text from the page element.
                            // Others only get a Name from the Neutral child, and a missing Neutral
                            // element or name attribute throws and skips the page.
                            if (viewModel is ILocalizable)
                            {
                                ILocalizable localizedObject = (ILocalizable)viewModel;
                                LocalisationResourceService.Translate(ref localizedObject, element);
                            }
                            else
                            {
                                viewModel.Name = element.Element("Neutral").Attribute("name").Value;
                            }

                            viewModels.Add(viewModel);
                        }
                    }
                    catch (Exception)
                    {
                        // Each failing page is shown to the user through the engine's message
                        // service and also written to the trace log.
                        SystemInstances.Engine.MessageService.Error(" Error creating page");
                        Trace.TraceError("PDQ:CreateViewModels"); 
                    }

                } //End foreach
            }
            catch (Exception)
            {
                Trace.TraceError("PDQ:CreateViewModels2"); 
            }

            return viewModels;
        }

        /// <summary>
        /// Factory for creation of the task wizard page
        /// </summary>
        /// <param name="tasks">List of available tasks</param>
        /// <returns>Task page</returns>
        internal static IViewModel CreateTaskViewModel(System.Collections.ObjectModel.ObservableCollection<ITask> tasks, IWizardManager wizardManager)
        {
            // The page name comes from the shared localised strings, not from the configuration
            // XML.
            IViewModel retVal = new TaskViewModel(wizardManager);
            retVal.Name = Seldelio.Common.Localisation.Strings.TaskPageName;

            return retVal;
        }
    }
} //End namespace
