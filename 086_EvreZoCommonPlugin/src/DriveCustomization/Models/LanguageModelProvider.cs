/*
 * Builds the XML language-model document for a drive customization: a first language-model element
 * holds a global-interface whose declaration text is assembled by seven helper models, and a
 * second holds a generated init function. The helpers are created in GetLanguageModel, each
 * appends its global VAR declarations, and they are then collected in languageModelModels.
 * CreateSoftInitialise reads that list to build the init body, so it has to run after the list is
 * filled. FW1V9FeatureSupport is passed to every helper and selects the header comments.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    internal class LanguageModelProvider : ILanguageModelProvider2
    {

        /// <summary>
        /// Two-tab prefix used to indent every emitted line of language-model text.
        /// </summary>
        const string tab = "\t\t";
        /// <summary>
        /// Set before calling GetLanguageModel: it chooses between the FW 1.9+ and the FW 1.8
        /// header and is handed to each helper model's constructor.
        /// </summary>
        public bool FW1V9FeatureSupport { get; set; }

        public LanguageModelProvider(IDriveCustomization driveCustomization)
        {
            this.driveCustomization = driveCustomization;
        }

        /// <summary>
        /// Returns the complete XML as a string; throws InvalidOperationException without a
        /// MetaObject, because the application-id, id and name attributes are taken from it.
        /// </summary>
        public string GetLanguageModel()
        {
            if (this.driveCustomization.MetaObject == null)
                throw new System.InvalidOperationException("This object does not belong to a meta object.");

            System.IO.StringWriter writer = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(writer);
            xmlWriter.Formatting = System.Xml.Formatting.Indented;

            StringBuilder languageModel;
            languageModel = new StringBuilder();

            // Nesting built below: language-model-list, then language-model > global-interface >
            // interface, then a second language-model holding a pou.
            xmlWriter.WriteStartElement("language-model-list");
            xmlWriter.WriteStartElement("language-model");
            xmlWriter.WriteAttributeString("application-id", this.driveCustomization.MetaObject.ParentObjectGuid.ToString());
            xmlWriter.WriteStartElement("global-interface");
            xmlWriter.WriteAttributeString("id", this.driveCustomization.MetaObject.ObjectGuid.ToString());
            xmlWriter.WriteAttributeString("name", this.driveCustomization.MetaObject.Name);

            // Emptied on each call so a repeated call does not keep helpers from an earlier run
            // and initialise them twice.
            languageModelModels.Clear();

            languageModel.AppendLine();
            languageModel.AppendLine(tab + "(* Language Model for AC30 Drive Customization *)");
            // The custom-menu and custom-GKP-wizard headers only appear in FW 1.9+ output, and
            // each only when its flag on the customization is set.
            if (FW1V9FeatureSupport)
            {
                languageModel.AppendLine(tab + "(* FW 1.9 or newer Language Model (including _v2 structures) *)");
                if (driveCustomization.IsCustomTopMenu)
                {
                    languageModel.AppendLine(tab + "(* FULLY CUSTOM MENUS *)");
                }
                if(driveCustomization.IsCustomGkpWizard)
                {
                    languageModel.AppendLine(tab + "(* FULLY CUSTOM GKP WIZARD *)");
                }

            }
            else
            {
                languageModel.AppendLine(tab + "(* FW 1.8 or older Language Model *)");
            }
            languageModel.AppendLine(tab + "(* ==== VARS ==== *)");

            //Soft Menu config
            var softMenuModelConfig = new SoftMenuConfigModelLM(this.driveCustomization, FW1V9FeatureSupport);
            softMenuModelConfig.VarGlobalSection(languageModel);
            //Soft Parameter EnumStrings
            var softParEnumStrsModel = new SoftParameterEnumStringsModelLM(this.driveCustomization, FW1V9FeatureSupport);
            softParEnumStrsModel.VarGlobalSection(languageModel);
            //Variable Units
            var varUnitsModel = new VariableUnitFunctionModelLM(this.driveCustomization, FW1V9FeatureSupport);
            varUnitsModel.VarGlobalSection(languageModel);
            //SW Validity Rule
            var softValRuleModel = new SoftValidityFunctionRuleModelLM(this.driveCustomization, FW1V9FeatureSupport);
            softValRuleModel.VarGlobalSection(languageModel);
            //Soft Parameter
            var softParModel = new SoftParameterModelLM(this.driveCustomization, FW1V9FeatureSupport);
            softParModel.VarGlobalSection(languageModel);
            //Soft Menus
            var softMenuModel = new SoftMenuModelLM(this.driveCustomization, FW1V9FeatureSupport);
            softMenuModel.VarGlobalSection(languageModel);
            //Multi language structures
            var multiLanguageLM = new MultiLanguageModelLM(this.driveCustomization, softMenuModel.UsedRootMenus, softMenuModel.UsedChildMenus, FW1V9FeatureSupport);
            multiLanguageLM.VarGlobalSection(languageModel);
            // The add order here, not the declaration order above, fixes the order of the init
            // blocks: multi-language, menu config, enum strings, units, parameters, validity
            // rules, menus.
            if (multiLanguageLM != null)
                languageModelModels.Add(multiLanguageLM);
            if (softMenuModelConfig != null)
                languageModelModels.Add(softMenuModelConfig);
            if (softParEnumStrsModel != null)
                languageModelModels.Add(softParEnumStrsModel);
            if (varUnitsModel != null)
                languageModelModels.Add(varUnitsModel);
            if (softParModel != null)
                languageModelModels.Add(softParModel);
            if (softValRuleModel != null)
                languageModelModels.Add(softValRuleModel);
            if (softMenuModel != null)
                languageModelModels.Add(softMenuModel);
            // The whole declaration text becomes the text content of one interface element;
            // XmlTextWriter escapes characters such as < and &.
            xmlWriter.WriteElementString("interface", languageModel.ToString());
            // These two end calls close global-interface and then the first language-model.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("language-model");
            xmlWriter.WriteAttributeString("application-id", this.driveCustomization.MetaObject.ParentObjectGuid.ToString());
            // Placed after the helpers were collected, since the init body is generated from
            // languageModelModels.
            CreateSoftInitialise(xmlWriter, string.Empty);
            xmlWriter.WriteEndElement();

            // Closes language-model-list; closing the writer flushes it into the StringWriter
            // before the text is read.
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
            return writer.ToString();
        }


        /// <summary>
        /// Writes a pou element for a BOOL function named after the meta object plus "_Init", e.g.
        /// "Drive1" gives "Drive1_Init", with fixed id and object-id GUIDs.
        /// </summary>
        private void CreateSoftInitialise(XmlTextWriter xmlWriter, string qualificationString)
        {
            Guid pouGUID = new Guid("{6D8E7585-6F1E-44D7-8718-061D302A421E}");
            Guid objectGuid = new Guid("{5D8E7585-6F1E-44D7-8718-061D302A421E}"); // must be different from pouGUID
            xmlWriter.WriteStartElement("pou");
            string name = this.driveCustomization.MetaObject.Name + "_Init";
            xmlWriter.WriteAttributeString("id", pouGUID.ToString());
            xmlWriter.WriteAttributeString("name", name);
            xmlWriter.WriteAttributeString("object-id", objectGuid.ToString());
            StringBuilder declaration = new StringBuilder();
            declaration.AppendLine();
            declaration.AppendLine(tab + "{attribute 'hide'}");
            declaration.AppendLine(tab + "{attribute '" + CompileAttributes.ATTRIBUTE_LINK_ALWAYS + "'}");
            declaration.AppendLine(tab + "{attribute 'call_after_global_init_slot' := '1'}"); // don't remove the space around the :=
            declaration.AppendLine(tab + "FUNCTION " + name + " : BOOL");
            xmlWriter.WriteElementString("interface", declaration.ToString());

            StringBuilder body = new StringBuilder();
            body.AppendLine();
            body.AppendLine(tab + "(* Initialise DriveCustomization *)");
            // Each collected helper appends its own initialisation statements, in the list's
            // order.
            foreach (LanguageModelModelbase provider in this.languageModelModels)
            {
                provider.InitialisationSection(body);
            }
            body.AppendLine();
            body.AppendLine(tab + "(* === COMPLETED === *)");
            // Emitted after all helper blocks, as the last statement of the body.
            body.AppendLine(tab + "Soft_Menu_All_Declared();");
            xmlWriter.WriteElementString("body", body.ToString());

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool NeedsContextForLanguageModelProvision => false;

        #region fields

        private System.Collections.Generic.Dictionary<string, UsedMenu> usedChildMenus = new System.Collections.Generic.Dictionary<string, UsedMenu>();
        /// <summary>
        /// Filled by GetLanguageModel and read by CreateSoftInitialise.
        /// </summary>
        private System.Collections.Generic.List<ILanguageModelModel> languageModelModels = new System.Collections.Generic.List<ILanguageModelModel>();

        private IDriveCustomization driveCustomization;

        #endregion

    }
}
