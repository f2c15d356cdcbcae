/*
 * Shows the properties of two library manager items side by side in a dialog, so that they can be
 * compared. The designer part builds paired left and right controls. Initialize fills each side
 * from an item's namespace, its extended attributes and, where the item supports them, its
 * parameter values. Initialize must be called after the constructor, because the controls it
 * writes to are created in InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/project_compare.htm")]
	public partial class LibManPropertiesDiffViewer : Form
	{
		public LibManPropertiesDiffViewer() 
		{
			InitializeComponent();
		}

        /// <summary>
        /// Each side is filled independently. A null label or a null item skips that side's
        /// assignments, so its controls keep the state InitializeComponent gave them. This lets an
        /// item that exists on only one side be shown against an empty column.
        /// </summary>
        internal void Initialize(ILibManItem lmiLeft, string stLeftLabel, ILibManItem lmiRight, string stRightLabel)
        {
            if (stLeftLabel != null)
            {
                _leftLabelTextBox.Text = stLeftLabel;
            }

            if (lmiLeft != null)
            {
                ExtendedLibManItemAttributes attributesLeft = ExtendedLibManItemAttributes.CreateFromItem(lmiLeft);
                _leftNamespaceTextBox.Text = lmiLeft.Namespace;
                // Only placeholder items have a default resolution; for any other item the box is
                // cleared to an empty string.
                _leftDefaultResolutionTextBox.Text = lmiLeft is IPlaceholderLibManItem ? ((IPlaceholderLibManItem)lmiLeft).DefaultResolution : string.Empty;
                _leftPublishSymbolsInContainerCheckBox.Checked = attributesLeft.PublishSymbolsInContainer;
                _leftQualifiedAccessOnlyCheckBox.Checked = attributesLeft.QualifiedOnly;
                _leftOptionalCheckBox.Checked = attributesLeft.Optional;
                _leftHideWhenReferencedAsDependencyCheckBox.Checked = attributesLeft.HideWhenReferencedAsDependency;
                _leftSystemLibraryCheckBox.Checked = attributesLeft.SystemLibrary;
                _leftParameterValuesTextBox.Text = GetParameterValuesString(lmiLeft);
            }

            if (stRightLabel != null)
            {
                _rightLabelTextBox.Text = stRightLabel;
            }

            if (lmiRight != null)
            {
                ExtendedLibManItemAttributes attributesRight = ExtendedLibManItemAttributes.CreateFromItem(lmiRight);
                _rightNamespaceTextBox.Text = lmiRight.Namespace;
                _rightDefaultResolutionTextBox.Text = lmiRight is IPlaceholderLibManItem ? ((IPlaceholderLibManItem)lmiRight).DefaultResolution : string.Empty;
                _rightPublishSymbolsInContainerCheckBox.Checked = attributesRight.PublishSymbolsInContainer;
                _rightHideWhenReferencedAsDependencyCheckBox.Checked = attributesRight.HideWhenReferencedAsDependency;
                _rightQualifiedAccessOnlyCheckBox.Checked = attributesRight.QualifiedOnly;
                _rightOptionalCheckBox.Checked = attributesRight.Optional;
                _rightSystemLibraryCheckBox.Checked = attributesRight.SystemLibrary;
                _rightParameterValuesTextBox.Text = GetParameterValuesString(lmiRight);
            }
        }

        /// <summary>
        /// Renders one "key := value" line per parameter entry, in the order the collection
        /// enumerates them. For example, key A with value 5 gives "A := 5" followed by a line
        /// break. The result is empty when the item is not an ILibManItem3 or when it returns no
        /// collection.
        /// </summary>
        private static string GetParameterValuesString(ILibManItem lmi)
        {
            if (lmi is ILibManItem3)
            {
                var parameterValues = ((ILibManItem3)lmi).GetParameterValues();
                if (parameterValues != null)
                {
                    var builder = new Utilities.LStringBuilder();
                    foreach (var parameter in parameterValues)
                    {
                        builder.Append(parameter.Key);
                        builder.Append(" := ");
                        builder.Append(parameter.Value.ToString());
                        builder.AppendLine();
                    }
                    return builder.ToString();
                }
            }

            return string.Empty;
        }
    }
}
