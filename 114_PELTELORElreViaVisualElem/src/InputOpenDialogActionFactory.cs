using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Registers the factory under a fixed type GUID; changing it would break lookup of input
    /// actions already stored in projects.
    /// </summary>
    [TypeGuid("{35D45270-C5A5-44ff-9FD4-2D336919356A}")]
    public class InputOpenDialogActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
    {
        /// <summary>
        /// Ermittelt, ob diese Aktion für ein VisuElem verfügbar ist
        /// </summary>
        /// <param name="elem">Visualisierungselement, für das zu prüfen ist, ob die Aktion verfügbar ist</param>
        /// <param name="stEvent">Name des Events, das durch die Aktion behandelt wird</param>
        /// <returns>True, wenn die Aktion verfügbar ist, sonst false</returns>
        public bool IsAvailable(IVisualElem elem, String stEvent)
        {
            // Offered for every element and event; there is no filtering by element kind.
            return true;
        }           

        #region IInputAction-Members

    /// <summary>
    /// Gibt das große Symbol zurück.
    /// </summary>
    /// <value>The large icon.</value>
        public Icon LargeIcon
        {
            get
            {
                // There is no separate large icon, so the list shows the small one in both sizes.
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// Description of the Action, this text is shown in the ListBox on the right side of the first tab of the Inputassistant.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {                
                return Strings.InputOpenDialog_Description;
            }
        }

        /// <summary>
        /// Gibt den Namen des Action-Objekt zurück. Dieser wird im ersten ListBox verwendet.
        /// </summary>
        /// <value>Der Name des Actionobject.</value>
        public string Name
        {
            get
            {
                // Resolved through the engine's resource manager on each access, so the name
                // follows the active UI language.
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "InputOpenDialog_Name");
            }
        }

        /// <summary>
        /// Diese Funktion wird aufgerufen, sobald im zweiten ListBox ein Action-Objekt ausgewählt wird.
        /// Die Funktion erzeugt ein neues Element des Actionobjects und gibt dieses zurück.
        /// </summary>
        public Control CreateControl()
        {
            return new InputOpenDialogControl();
        }

        /// <summary>
        /// Gibt ein IInputAction zurück.
        /// </summary>
        public IInputAction CreateInputAction()
        {
            return new InputOpenDialogAction();
        }

        /// <summary>
        /// Gibt das kleine Icon, welches in der ListBox verwendet wird zurück.
        /// </summary>
        /// <value>Das kleine Icon.</value>
        public Icon SmallIcon
        {
            get
            {
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
            }
        }

        /// <summary>
        /// Returns the category name of theActionobject
        /// </summary>
        public string Category
        {
            get
            {
                // Empty category, so the action is not grouped under any heading.
                return String.Empty;
            }
        }

        /// <summary>
        /// Checks if the action is available for given VisualElement
        /// </summary>
        /// <param name="elem">The Visualelement.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="stEvent">The st event.</param>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        /// <summary>
        /// Must name the same type that CreateInputAction builds, or the cast in ProvideDiffNodes
        /// fails.
        /// </summary>
        public Type GetActionType()
        {
            return typeof(InputOpenDialogAction);
        }

        #endregion

        /// <summary>
        /// Provides the diff nodes using the generic snippet provider interface.
        /// </summary>
        /// <param name="provider">The provider</param>
        /// <param name="ctx">The context of the generic snippet content provider</param>
        /// <param name="action">The IInputAction instance</param>
        /// <returns>Returns the provided IDiffGenericNode instances</returns>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            // The provider must be an InputActionsDiffSnippetProviderBase and the action an
            // InputOpenDialogAction; anything else throws before any node is yielded.
            if (provider == null)
                throw new ArgumentNullException("provider");
            InputActionsDiffSnippetProviderBase prov = provider as InputActionsDiffSnippetProviderBase;
            if (prov == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
            if (action == null)
                throw new ArgumentNullException("action");
            InputOpenDialogAction oda = action as InputOpenDialogAction;
            if (oda == null)
                throw new InvalidOperationException("Instance of InputOpenDialogAction expected");

            // One override instance is shared by the dialog name node and all parameter nodes.
            InputOpenDialogDiffBehaviourOverride diffBehaveOverride = new InputOpenDialogDiffBehaviourOverride();

            {
                // Nodes are yielded lazily in a fixed order: dialog, parameters, return values,
                // modal, position. The comparison view depends on that order, so reordering these
                // blocks changes its layout.
                InputActionCategoryNode diffDialogCatNode = new InputActionCategoryNode(prov, Strings.Dialog);
                diffDialogCatNode.AddChild(new InputOpenDialogDiffNodeDialogName(prov, ctx, diffBehaveOverride, oda.Dialog));
                yield return diffDialogCatNode;
            }
            {
                InputOpenDialogDiffNodeParameterList diffParamCatNode = new InputOpenDialogDiffNodeParameterList(prov, ctx);
                // safety first: sort the input parameters (don't trust the AP to do this)
                SortedSet<KeyValuePair<string, string>> s = new SortedSet<KeyValuePair<string, string>>(oda.Parameters, new KVPByKeyComparer());
                foreach (KeyValuePair<string, string> kvp in s)
                    diffParamCatNode.AddChild(new InputOpenDialogDiffNodeParameter(prov, ctx, diffBehaveOverride, kvp.Key, kvp.Value));
                yield return diffParamCatNode;
            }
            {
                InputActionCategoryNode diffReturnCatNode = new InputActionCategoryNode(prov, Strings.ReturnValues);
                diffReturnCatNode.AddChild(new InputOpenDialogDiffNodeResultValues(prov, ctx, oda.ResultValues));
                yield return diffReturnCatNode;
            }
            {
                InputActionCategoryNode diffCatNodeOpenModal = new InputActionCategoryNode(prov, Strings.DiffOpenModal);
                // The setter casts the incoming value back to bool; the value applied must be of
                // the same type as OpenModal.
                diffCatNodeOpenModal.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, oda.OpenModal,
                    delegate(IInputAction actToModify, object value) { ((InputOpenDialogAction)actToModify).OpenModal = (bool)value; }));
                yield return diffCatNodeOpenModal;
            }
            {
                // Centered flag and X/Y position are grouped under one category so they are
                // compared together.
                InputActionCategoryNode diffCatNodeOpenDialogAtPosition = new InputActionCategoryNode(prov, Strings.DiffOpenDialogAtPosition);
                {
                    InputActionCategoryNode diffCatNodeOpenCentered = new InputActionCategoryNode(prov, Strings.DiffOpenDialogCentered);
                    diffCatNodeOpenCentered.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, oda.OpenCentered,
                        delegate(IInputAction actToModify, object value) { ((InputOpenDialogAction)actToModify).OpenCentered = (bool)value; }));
                    diffCatNodeOpenDialogAtPosition.AddChild(diffCatNodeOpenCentered);
                }
                {
                    InputActionCategoryNode diffCatNodePosX = new InputActionCategoryNode(prov, Strings.DiffOpenDialogPositionX);
                    diffCatNodePosX.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, oda.PositionX,
                        delegate(IInputAction actToModify, object value) { ((InputOpenDialogAction)actToModify).PositionX = (string)value; }));
                    diffCatNodeOpenDialogAtPosition.AddChild(diffCatNodePosX);
                }
                {
                    InputActionCategoryNode diffCatNodePosY = new InputActionCategoryNode(prov, Strings.DiffOpenDialogPositionY);
                    diffCatNodePosY.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, oda.PositionY,
                        delegate(IInputAction actToModify, object value) { ((InputOpenDialogAction)actToModify).PositionY = (string)value; }));
                    diffCatNodeOpenDialogAtPosition.AddChild(diffCatNodePosY);
                }
                yield return diffCatNodeOpenDialogAtPosition;
            }
        }

        /// <summary>
        /// Orders parameter pairs by key only, with the culture-sensitive String.Compare; values
        /// are ignored, so pairs that differ only in value count as equal.
        /// </summary>
        private class KVPByKeyComparer : IComparer<KeyValuePair<string, string>>
        {
            #region IComparer<KeyValuePair<string,string>> Members

            public int Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
            {
                // Null keys sort before any non-null key.
                return String.Compare(x.Key, y.Key);
            }
            #endregion
        }
    }
}
