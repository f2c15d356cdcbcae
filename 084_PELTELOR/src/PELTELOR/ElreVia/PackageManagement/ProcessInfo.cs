/*
 * Models one external program to run: its file name, arguments, window flag, environment variables
 * and a list of exit-code rules. The XML constructor validates and reads a process element,
 * filling the EnvironmentVariables dictionary and then a Variable[] copy of it that the property
 * grid edits. GetCustomProperties replaces the descriptors of Exits and EnvironmentVariablesList
 * with array editors bound to concrete element types. ProcessExit holds one exit rule, in which a
 * null Code marks a catch-all rule, and ExternalCallItem.Execute reads these rules after the
 * process ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Drawing.Design;
using System.Linq;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{   
    // Not Undo-aware
    internal class ProcessInfo : AbstractCustomTypeDescriptor, IProcessInfo2, IHasAssociatedOnlineHelpTopic
    {    
        // Fields
        private string _stFileName;
        private string _stArguments;
        private bool _bCreateNoWindow;
        private IDictionary<string, string> _environmentVariables;

        /// <summary>
        /// Built from EnvironmentVariables at the end of the XML constructor; the two properties
        /// have separate setters and fields, so assigning one afterwards leaves the other as it
        /// was.
        /// </summary>
        Variable[] _variables;

        /// <summary>
        /// The element must be non-null. The package is only handed to each ProcessExit, which
        /// throws ArgumentNullException for a null package, so a null package fails only when the
        /// element has at least one Exit child.
        /// </summary>
        internal ProcessInfo(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Validation runs before any value is read, and it limits the children to these five
            // names.
            XmlHelper.CheckAllowedElementsNoAttributes(
                element,
                new [] { "FileName", "Arguments", "CreateNoWindow", "EnvironmentVariable", "Exit" });

            // FileName is taken verbatim; environment variables in it are expanded only when
            // ExternalCallItem.Execute starts the process.
            this.FileName = XmlHelper.GetRequiredSingleElement(element, "FileName").InnerText;
            XmlElement argumentsElement = XmlHelper.GetOptionalSingleElement(element, "Arguments");
            if (argumentsElement != null)
            {
                this.Arguments = argumentsElement.InnerText;
            }
            else
            {
                // After XML parsing Arguments is never null; a missing Arguments element becomes
                // an empty string.
                Arguments = string.Empty;
            } 
            // When the element is absent the default is true, the same value the parameterless
            // constructor sets.
            this.CreateNoWindow = XmlHelper.GetOptionalBoolElement(element, "CreateNoWindow", true);

            // Exit rules keep their document order, and Execute scans them in that order.
            this.Exits = Array.ConvertAll(
                XmlHelper.GetOptionalMultipleElements(element, "Exit"),
                el => new ProcessExit(el, package));

            this.EnvironmentVariables = new Dictionary<string,string>();

            // Names are written through the indexer, so a name that appears twice keeps the value
            // of its later element instead of throwing.
            foreach (XmlElement envVarElement in XmlHelper.GetOptionalMultipleElements(element, "EnvironmentVariable"))
            {
                // Each variable element may carry only Name and Value, both required, and may have
                // no child elements.
                XmlHelper.CheckAllowedAttributes(envVarElement, new [] { "Name", "Value" });
                XmlHelper.CheckAllowedElements(envVarElement, new string[] { });
                
                string stName = XmlHelper.GetRequiredStringAttribute(envVarElement, "Name");
                string stValue = XmlHelper.GetRequiredStringAttribute(envVarElement, "Value");

                this.EnvironmentVariables[stName] = stValue;
            }

            // The copy follows the dictionary's enumeration order and is made after all variables
            // have been read.
            _variables = Array.ConvertAll(this.EnvironmentVariables.ToArray(),
                envvar => new Variable(envvar.Key,envvar.Value)
                );
        }

		// required if we implement non-generic deserialization
        internal ProcessInfo()
        {
            // Only CreateNoWindow gets a value here; FileName, Arguments, EnvironmentVariables,
            // the variable list and Exits stay null until they are assigned.
            _bCreateNoWindow = true;
        }
		
        // Properties
        [Mandatory(MandatoryCheckType.String)]
        [LocalizedDisplayName("PropertyGridProcessInfoDisplayNameAttributeFileName")]
        [LocalizedDescription("PropertyGridProcessInfoDescriptionAttributeFileName")]
        public string FileName
        {
            get
            {
                return _stFileName;
            }
            set
            {
                _stFileName = value;
            }
        }
        [LocalizedDisplayName("PropertyGridProcessInfoDisplayNameAttributeArguments")]
        [LocalizedDescription("PropertyGridProcessInfoDescriptionAttributeArguments")]
        public string Arguments
        {
            get
            {
                return _stArguments;
            }
            set
            {
                _stArguments = value;
            }
        }
        [LocalizedDisplayName("PropertyGridProcessInfoDisplayNameAttributeCreateNoWindow")]
        [LocalizedDescription("PropertyGridProcessInfoDescriptionAttributeCreateNoWindow")]
        public bool CreateNoWindow
        {
            get
            {
                return _bCreateNoWindow;
            }
            set
            {
                _bCreateNoWindow = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid, which edits EnvironmentVariablesList instead, while
        /// Execute reads this dictionary when it builds the process start info.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, string> EnvironmentVariables
        {
            get
            {
                return _environmentVariables;
            }

            set
            {
                _environmentVariables = value;
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid query every property again after this one is
        /// edited.
        /// </summary>
        [Browsable(true)]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [LocalizedDisplayName("PropertyGridProcessInfoDisplayNameAttributeEnvironmentVariable")]
        [LocalizedDescription("PropertyGridProcessInfoDescriptionAttributeEnvironmentVariable")]
        public Variable[] EnvironmentVariablesList
        {
            get
            {
                return  _variables;
            }

            set
            {
                _variables = value;
            }
        }

        /// <summary>
        /// SerializeAs gives the name "Exit", which matches the XML child element name the
        /// constructor reads.
        /// </summary>
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [SerializeAs("Exit")]
        [LocalizedDisplayName("PropertyGridProcessInfoDisplayNameAttributeExit")]
        [LocalizedDescription("PropertyGridProcessInfoDescriptionAttributeExit")]
        public IProcessExit[] Exits
        {
            get;
            set;
        }

		/// <summary>
		/// Process infos never accept child objects.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}

        // Custom property descriptors
        protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
        {
            // Allowed properties are only controlled by how the item was created
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
            // A new collection is built with the same order; only Exits and
            // EnvironmentVariablesList are wrapped, and every other descriptor is added unchanged.
            PropertyDescriptorCollection pdcCustom = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (PropertyDescriptor pd in pdc)
            {           
                if (pd.Name == "Exits")
                {
                    // The ArrayEditor gets the concrete ProcessExit[] type because new entries
                    // cannot be created from the interface type IProcessExit that Exits declares.
                    pdcCustom.Add(new CustomPropertyDescriptor(pd,
                        typeof(ProcessExit[]), 
                        new System.ComponentModel.Design.ArrayEditor(typeof(ProcessExit[])), 
                            new CustomArrayConverter()));
                }
                else if (pd.Name == "EnvironmentVariablesList")
                {
                    pdcCustom.Add(new CustomPropertyDescriptor(pd,
                        typeof(Variable[]),
                        new System.ComponentModel.Design.ArrayEditor(typeof(Variable[])),
                            new CustomArrayConverter()));
                }
                else
                {
                    pdcCustom.Add(pd);
                }
            }
            return pdcCustom;
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            // No keyword topic; help is reached through the URL below.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Innstallation.htm";
        }

        #endregion

      
    }

    // Not Undo-aware
    [Serializable]
    [TypeConverter(typeof(ProcessExitConverter))]
    // The editor is also the converter here because the ArrayEditor uses the converters knownValues to add entries
    [Editor(typeof(PopupEditor), typeof(UITypeEditor))]
    internal class ProcessExit : IProcessExit
    {      
        /// <summary>
        /// Both arguments are required. The package supplies the string table used to localize
        /// Message.
        /// </summary>
        public ProcessExit(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (package == null)
                throw new ArgumentNullException("package");
 
            XmlHelper.CheckAllowedElementsNoAttributes(element, 
                new [] { "Code", "IsError", "Message" });

            // -4711 works as a marker for "no Code element", which gives a null Code, the
            // catch-all rule. An explicit Code of -4711 is read the same way and also becomes
            // null.
            int code = XmlHelper.GetOptionalIntElement(element, "Code", -4711);
            if (code != -4711)
                this.Code = code;
            else
                this.Code = null;

            // An exit rule counts as an error unless IsError says otherwise.
            this.IsError = XmlHelper.GetOptionalBoolElement(element, "IsError", true);
            // A missing Message becomes an empty localized string, which makes Execute fall back
            // to its generic error text.
            this.Message = XmlHelper.GetOptionalLocalizedStringElement(element, "Message", string.Empty, package.StringTable);
        }

		// required if we implement non-generic serialization
        public ProcessExit()
        {
        }

        /// <summary>
        /// Builds a rule directly; a null nCode makes it the catch-all rule.
        /// </summary>
        public ProcessExit(int? nCode, bool bIsError, ILocalizedString lstMessage)
        {
            this.Code = nCode;
            this.IsError = bIsError;
            this.Message = lstMessage;
        }

        // IProcessExit Members
        [Browsable(true)]
        [TypeConverter(typeof(IntConverter))]
        [LocalizedDisplayName("PropertyGridProcessExitDisplayNameAttributeCode")]
        [LocalizedDescription("PropertyGridProcessExitDescriptionAttributeCode")]
        public int? Code
        {
            // A matching value makes this rule decide the outcome as soon as Execute reaches it;
            // null makes the rule the fallback for exit codes that no coded rule matched.
            get;
            set;
        }
        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridProcessExitDisplayNameAttributeIsError")]
        [LocalizedDescription("PropertyGridProcessExitDescriptionAttributeIsError")]
        public bool IsError
        {
            get;
            set;
        }
        [Browsable(true)]
        [TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDisplayName("PropertyGridProcessExitDisplayNameAttributeMessage")]
        [LocalizedDescription("PropertyGridProcessExitDescriptionAttributeMessage")]
        public ILocalizedString Message
        {
            get;
            set;
        }
    }
}
