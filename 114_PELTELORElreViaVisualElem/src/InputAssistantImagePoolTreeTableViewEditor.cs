/*
 * Edits an image reference in a property view as a single-line text box with a "..." button beside
 * it. The button opens the input assistant dialog, which lists the image pools returned by the
 * image pool searcher for the stored project handle and object guid. Typing a letter, digit,
 * underscore or leading space opens an IntelliSense list of pool-qualified image IDs. Those IDs
 * are collected once into _htIntellisense and then reused. BeginEdit must run before any keys
 * arrive, because the key handler, OpenIntelliSense and OnIntelliSenseDone all work on the
 * _textBox it stores. Either the two-argument constructor or Initialize must set the project and
 * object before the searches give useful results. Subclasses add a default entry by overriding
 * GetDefaultImageForDefaultCategory, AdditionalDefaultEntry and GetDefaultIntelliSenseItem.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.IECTextEditor;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Serves both as the property view editor and as the target of the input assistant and
    /// IntelliSense lists it opens.
    /// </summary>
    [TypeGuid("{1BA3A6F6-3831-4FEA-8B62-1610BA6FB0C2}")]
    public class InputAssistantImagePoolTreeTableViewEditor : IPropertyViewEditor3, IPropertyViewEditor2, IPropertyViewEditor, IInputAssistantTarget, IImagePoolInputAssistantHelper
    {
        /// <summary>
        /// Object the image pool searches and the namespace lookup run against; stays Guid.Empty
        /// until the two-argument constructor or Initialize sets it.
        /// </summary>
        private Guid _gdObject;
        /// <summary>
        /// Project handle for the same searches; stays 0 with the parameterless constructor.
        /// </summary>
        private int _nProjectHandle;
        private string _stStandardTextFile = String.Empty;

        /// <summary>
        /// Text box made by the latest BeginEdit; each call replaces it, so the key handler and
        /// IntelliSense callbacks always act on the most recent editor.
        /// </summary>
        private TextBox _textBox = null;
        /// <summary>
        /// Open IntelliSense list, or null when none is open; the key handler uses this to choose
        /// between opening a new list and forwarding keys to the open one.
        /// </summary>
        private IntelliSenseView _intellisense = null;
        /// <summary>
        /// Character index the open list was anchored at; -1 while no list is open.
        /// </summary>
        private Int32 _intellisensePosition = -1;
        /// <summary>
        /// Absolute index in the text box where the token being completed starts; -1 after a list
        /// closes.
        /// </summary>
        private int _nStartIndex = -1;
        /// <summary>
        /// Typed text used to preselect a list entry; it grows by one character for each key
        /// forwarded to an open list.
        /// </summary>
        private string _stIntellisenseToken = String.Empty;
        /// <summary>
        /// Qualified picture names, held as keys with null values; null until FillIntellisense
        /// first runs, and never rebuilt after that.
        /// </summary>
        private Hashtable _htIntellisense = null;

        /// <summary>
        /// Icon shown beside every IntelliSense entry; stays null with the parameterless
        /// constructor unless Initialize is called.
        /// </summary>
        private Icon _ImagePoolIcon = null;
       
        /// <summary>
        /// Leaves handle 0, guid empty and icon null; Initialize can supply them later.
        /// </summary>
        public InputAssistantImagePoolTreeTableViewEditor()
        {
        }

        /// <summary>
        /// Stores the search context and loads the list icon, exactly as Initialize does.
        /// </summary>
        public InputAssistantImagePoolTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _ImagePoolIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ImagePoolSmall.ico");
        }

      
        #region IPropertyViewEditor3 Members


        /// <summary>
        /// Builds a panel at the node's bounds, with a 24-pixel button on the right and the text
        /// box filling the rest. For example, bounds of 200×20 put the button at x=176 and give the
        /// text box a width of 176. When cImmediate is '\0', the box shows the current value fully
        /// selected. Otherwise it starts with just the typed character and the caret after it.
        /// bEditComplete is left unchanged.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");
            
            object value=nodeDescription.Value;
           
           // Container for Text / Button
            Panel container = new Panel();
            container.Bounds=nodeDescription.Bounds;
            // The panel passes focus on to its text box, so focusing the returned control puts the
            // caret in the editor.
            container.GotFocus += new EventHandler(OnPanelGotFocus);
            
           // Magnifying glass Button
            Button button=new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text="..."; 
            button.Size=new Size(24,container.Bounds.Height);
            button.Location=new Point(container.Bounds.Width-button.Size.Width, 0);
            button.Font=nodeDescription.Font;
            button.Click+=new EventHandler(OnButtonClick);
            
            // Editor
            TextBox textBox=new TextBox();
            textBox.BackColor=nodeDescription.BackColor;
            textBox.BorderStyle=BorderStyle.FixedSingle;
            textBox.Bounds=new Rectangle(0,0,container.Bounds.Width-button.Bounds.Width,container.Bounds.Height);
            textBox.Font=nodeDescription.Font;
            textBox.ForeColor=nodeDescription.ForeColor;
            textBox.Multiline=false ;
            textBox.ScrollBars = ScrollBars.Horizontal;
            // A typed start character replaces the old value instead of being appended to it.
            textBox.Text = (cImmediate == '\0') ? ((value != null) ? value.ToString() : String.Empty) : cImmediate.ToString();
            textBox.TextAlign=nodeDescription.Alignment;
            // Keeps the value's runtime type; a null value leaves the tag null.
            textBox.Tag = value == null ? null : value.GetType();
            if (cImmediate == '\0')
                textBox.SelectAll();
            else
                textBox.Select(1, 0);
            // Replaces the editor used by the IntelliSense code; the KeyPress handler drives the
            // popup list.
            _textBox = textBox;
            // add a keypress event handler to provide continuous assist while typing
            _textBox.KeyPress +=new KeyPressEventHandler(_textBox_KeyPress);

            // Original value; AcceptEdit and the dialog only treat it as editable text when it is
            // a string, and PerformButtonClick overwrites it with a dialog result.
            container.Tag = value;
            // Lets PerformButtonClick get from the clicked button back to the panel and its text
            // box.
            button.Tag = container;
            // The text box must be added first: AcceptEdit, the position methods, OnPanelGotFocus
            // and PerformButtonClick all read it as Controls[0].
            container.Controls.Add (_textBox);
            container.Controls.Add(button);
            return container;
        }

        
        /// <summary>
        /// control is the panel from BeginEdit. The text is returned only when the panel's Tag is a
        /// string, meaning the original value was a string or the dialog stored a result there;
        /// otherwise null is returned.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string cur = control.Tag as string;
            TextBox textBox = control.Controls[0] as TextBox;

            if(cur!=null && textBox!=null) 
                return textBox.Text;

            return null;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }



        /// <summary>
        /// Unpacks the single long into a selection start and length and applies them to the text
        /// box; GetPositionOffset does the reverse packing.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            TextBox textBox = control.Controls[0] as TextBox;
            
            Int32 nSelectionStart = 0;
            Int32 nSelectionLength = 0;
            ControlPositionHelper.SplitPosition(lPositionOffset, out nSelectionStart, out nSelectionLength);

            if(textBox !=null)
                textBox.Select(nSelectionStart, nSelectionLength);
        }

        /// <summary>
        /// Reports a zero start and length when the first child is not a text box.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            TextBox textBox = control.Controls[0] as TextBox;

            Int32 nSelectionStart = 0;
            Int32 nSelectionLength = 0;

            if (textBox != null)
            {
                nSelectionStart = textBox.SelectionStart;
                nSelectionLength = textBox.SelectionLength;
            }

            return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionLength);
        }

        #endregion
        /// <summary>
        /// sender is the panel; its first child is the text box built in BeginEdit.
        /// </summary>
        private void OnPanelGotFocus(object sender, System.EventArgs e)
        {
            TextBox textBox= (sender as Control).Controls[0] as TextBox;
            if(textBox!=null)
                textBox.Focus();
        }

        /// <summary>
        /// sender is the button, whose Tag holds the panel; PerformButtonClick takes it both as the
        /// dialog owner and as the control to edit.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
             PerformButtonClick(sender as Control, sender as Control);
        }
        #region Intellisense methods
        /// <summary>
        /// Passes the access path to the shared callback helper together with this editor's project
        /// and object.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons,
            out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(
                stAccessPath,
                out icons,
                out texts,
                out descriptions,
                out bIncludeKeywordsIfAppropriate,
                _nProjectHandle,
                _gdObject,
                false, null);
        }
        #endregion

        /// <summary>
        /// This formatter and the other *ArgumentsFormatter properties below return null.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// Dialog categories come from the shared singleton, scoped to this editor's project and
        /// object.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
        }

        public void InputAssistantCompleted(string stText)
        {
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// Always reports the assistant as enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return true; }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// Builds the picture list at most once per instance. It asks the searcher for image pool
        /// stubs in search order, including the global pool and libraries. Each pool name gets its
        /// project's namespace as a prefix when the namespaces table has an entry for that project.
        /// Every non-empty picture ID is then added as "Pool.ID". For example, a library pool
        /// "Icons" with namespace "Lib" holding "Start" gives "Lib.Icons.Start".
        /// </summary>
        public void FillIntellisense()
        {
            // only fille the intellisense if it hasn't been filled already
            if (_htIntellisense != null)
                return;

            _htIntellisense = new Hashtable();
            IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(_nProjectHandle, _gdObject, false);
            searcher.LookInGlobalImagePool = true;
            searcher.LookInLibraries = true;
            IMetaObjectStub[] stubs = searcher.GetImagePoolStubsInSearchOrder();

            // Only the global imagepool has to be shown byitself. The local imagepool mustn't be
            // shown.
            // Therefore it is necessary to look up, if the first imagepool found in search order is the global imagepool.
            // And remember the name of the global imagepool.
            string stGlobalImagePoolName = String.Empty;
            // The global pool name is taken only when the first stub is a global image pool of
            // this same project; otherwise it stays empty and every entry is qualified.
            if (stubs.Length != 0)
            {
                IMetaObject firstStub = APEnvironment.ObjectMgr.GetObjectToRead(stubs[0].ProjectHandle, stubs[0].ObjectGuid);
                if (firstStub != null)
                {
                    if (firstStub.Object is IGlobalImagePoolObject)
                        if (firstStub.ProjectHandle == _nProjectHandle)
                            stGlobalImagePoolName = firstStub.Name;
                }
            }
            
            // so far so good, we have the name of the global imagepool ( maybe it is String.Empty )
            // and the list of all other imagepools
            // now remove all duplicate in hashtable's keys  
           
            Dictionary<string, string> namespacesTable = NamespacesCache.GetNamespacesTable(
                Utilities.GetApplicationGuid(this._nProjectHandle, this._gdObject));
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            List<IInputAssistantCategory> categories = new List<IInputAssistantCategory>();
            // special handling for target visu
            bool bIsTargetVisuLight = false;
            // The creator may return null; in that case the TargetVisu filtering below stays off.
            ITargetVisuLight trl = APEnvironment.TryCreateTargetVisuLight();
            if (trl != null)
            {
                trl.Initialize(_nProjectHandle, _gdObject);
                bIsTargetVisuLight = trl.IsTargetVisuLight();
            }

            Hashtable solveDuplicates = new Hashtable();
            foreach (IMetaObjectStub stub in stubs)
            {
                // handling for optimizedc codegen
                IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(stub.ProjectHandle);
                string stImagePoolName = stub.Name;
                string stNamespace = String.Empty;
                // The lookup is keyed by project Id; pools of projects with no entry keep their
                // bare name.
                if (namespacesTable.TryGetValue(proj.Id, out stNamespace))
                    stImagePoolName = stNamespace + "." + stImagePoolName;

                // hide style
                if (bIsTargetVisuLight && (stImagePoolName.ToLowerInvariant().Contains("__visualizationstyle") || stub.ParentObjectGuid == Guid.Empty))
                {
                    // In TargetVisu light mode, pools whose name contains "__visualizationstyle"
                    // in any casing are skipped, and so are stubs with no parent object.
                    continue;
                }

                if (!solveDuplicates.ContainsKey(stImagePoolName))
                {
                    // Objects that are not image pools contribute no entries.
                    IMetaObject stubMeta = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                    IImagePoolObject actImagePool = stubMeta.Object as IImagePoolObject;
                    if (actImagePool != null)
                    {
                        for (int i = 0; i < actImagePool.Count; i++)
                        {
                            string stPicture = actImagePool[i].ID;
                            // Pictures of the global pool are added unqualified. Empty IDs are
                            // skipped, and for a name already present the first pool in search
                            // order wins.
                            string stQualifiedPicture = stImagePoolName + "." + stPicture;

                            // if the actual imagepool is the global imagepool ( it is the one and only !? ), than 
                            // it is the only imagepool in the list to be shown, and it isn't qualified with extra tokens
                            if (stImagePoolName.Equals(stGlobalImagePoolName))
                                stQualifiedPicture = stPicture;

                            // only add image pool entries with content
                            if (!String.IsNullOrEmpty(stPicture) &&!_htIntellisense.ContainsKey(stQualifiedPicture))
                                _htIntellisense.Add(stQualifiedPicture, null);
                        }
                    }
                }            
            }
        }

        /// <summary>
        /// Returns null without opening a dialog when objectValue is null or no primary project is
        /// loaded. Because PerformButtonClick passes the panel's Tag cast to string, a non-string
        /// original value means the button only refocuses the text box. Otherwise it builds one
        /// category per distinct pool name, using the same naming and filters as FillIntellisense.
        /// It adds an optional "Default" category, shows the dialog and strips the global pool
        /// prefix from the result.
        /// </summary>
        private string HandleInputAssistantDialog(IWin32Window owner, Control control, string objectValue)
        {
            int projectHandleForDefault = 0;
            Guid objectGuidForDefault = Guid.Empty;
            Image defaultImage = null;
            IImagePoolItem3 defaultItem = null;
            if (objectValue == null)
                return null;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return null;

            IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(_nProjectHandle, _gdObject, false);
            searcher.LookInGlobalImagePool = true;
            searcher.LookInLibraries = true;
            IMetaObjectStub[] stubs = searcher.GetImagePoolStubsInSearchOrder();

            // Only the global imagepool has to be shown byitself
            // The local imagepool mustn't be
            // shown.
            // Therefore it is necessary to look up, if the first imagepool found in search order is the global imagepool.
            // And remember the name of the global imagepool.
            string stGlobalImagePoolName = String.Empty;
            // The global pool name is found the same way as in FillIntellisense, so dialog results
            // and typed entries are qualified alike.
            if (stubs.Length != 0)
            {
                IMetaObject firstStub = APEnvironment.ObjectMgr.GetObjectToRead(stubs[0].ProjectHandle, stubs[0].ObjectGuid);
                if (firstStub != null)
                {
                    if (firstStub.Object is IGlobalImagePoolObject)
                        if (firstStub.ProjectHandle == _nProjectHandle)
                            stGlobalImagePoolName = firstStub.Name;
                }
            }


			
            Dictionary<string, string> namespacesTable = NamespacesCache.GetNamespacesTable(Utilities.GetApplicationGuid(_nProjectHandle, _gdObject));
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            List<IInputAssistantCategory> categories = new List<IInputAssistantCategory>();
            IInputAssistantCategory[] cats = null;
            // hide style in TargetVisu
            bool bIsTargetVisuLight = false;
            ITargetVisuLight trl = APEnvironment.TryCreateTargetVisuLight();
            if (trl != null)
            {
                trl.Initialize(_nProjectHandle, _gdObject);
                bIsTargetVisuLight = trl.IsTargetVisuLight();
            }
            // Here names are recorded as categories are added, so when two stubs share a name the
            // one earlier in search order is shown.
            Hashtable solveDuplicates = new Hashtable();
            foreach (IMetaObjectStub stub in stubs)
            {
                // handling for optimizedc codegen
                IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(stub.ProjectHandle);
                string stImagePoolName = stub.Name;
                string stNamespace = String.Empty;
                if (namespacesTable.TryGetValue(proj.Id, out stNamespace))
                    stImagePoolName = stNamespace + "." + stImagePoolName;

                // exclude own ImagePool from other projects' ImagePool list
                if (stImagePoolName.ToLowerInvariant().EndsWith("__visualizationstyle") && stub.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    // Style pools ending in "__visualizationstyle" are shown only for the primary
                    // project; pools of that name from other projects are left out.
                    continue;
                }

                // hide style
                if (bIsTargetVisuLight && (stImagePoolName.ToLowerInvariant().Contains("__visualizationstyle") || stub.ParentObjectGuid == Guid.Empty))
                {
                    // The same TargetVisu light filter as in FillIntellisense.
                    continue;
                }

                if (!solveDuplicates.ContainsKey(stImagePoolName))
                {
                    categories.Add(new AvailableImagePoolsInputAssistantCategory(stub.ProjectHandle, stub.ObjectGuid, stImagePoolName));
                    solveDuplicates.Add(stImagePoolName,"");
                    // default
                    if (stImagePoolName.Equals("__VisualizationStyle"))
                    {
                        // This exact-case match picks the style pool as the source of the default
                        // image. The base GetDefaultImageForDefaultCategory yields nulls, so only
                        // subclasses produce a default category.
                        projectHandleForDefault = stub.ProjectHandle;
                        objectGuidForDefault = stub.ObjectGuid;
                        GetDefaultImageForDefaultCategory(
                            projectHandleForDefault, objectGuidForDefault, out defaultImage, out defaultItem);
                    }
                }
            }

            // The "Default" category is added only when both the image and the item were supplied,
            // and always at the front of the list.
            if (defaultImage != null && defaultItem != null)
                categories.Insert(0, new DefaultImagePoolInputAssistantCategory(
                    projectHandleForDefault, objectGuidForDefault, "Default", defaultImage, defaultItem));
            
            cats = categories.ToArray();               
            string stResult = service.Invoke(
                cats,
                null,
                null,
                null,
                null,
                null,
                this._nProjectHandle,
                this._gdObject,
                owner);

            // handling for optimized codegen: force removing namespaces when the actual global imagepool 
            // is the result of the input assistant
            if (stResult != null)
            {
                // Qualified results from the global pool are reduced to the bare picture ID,
                // matching FillIntellisense; "Pool.Logo" becomes "Logo" when the global pool is
                // "Pool". When no global pool was found, the prefix is just ".", so ordinary
                // results come back unchanged.
                if (stResult.StartsWith(stGlobalImagePoolName + "."))
                    stResult = stResult.Substring(stResult.IndexOf(".") + 1);
            }
            return stResult;
        }

        /// <summary>
        /// control is the "..." button, whose Tag is the panel. A non-null dialog result replaces
        /// the text, is fully selected and is stored in the panel's Tag, so AcceptEdit then returns
        /// the text. Focus returns to the text box in every case, and the method always returns
        /// null.
        /// </summary>
        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            if (control == null) return null;
            Panel container = control.Tag as Panel;
            TextBox textBox = container.Controls[0] as TextBox;
            string value = container.Tag as string;

            string stResult = HandleInputAssistantDialog(owner, control, value);
            if (stResult != null)
            {
                textBox.Text = stResult;
                textBox.Select(0, textBox.Text.Length);
                container.Tag = stResult;
            }

            textBox.Focus();
            return null;
        }

        /// <summary>
        /// The base version supplies no default, so no "Default" category appears; subclasses
        /// override it to add one.
        /// </summary>
        protected virtual void GetDefaultImageForDefaultCategory(int projectHandleForDefault, 
            Guid objectGuidForDefault, out Image defaultImage, out IImagePoolItem3 defaultItem)
        {
           defaultImage = null;
           defaultItem = null;
        }

        public bool IsTextEditable(Control control)
        {
            return true;
        }

        /// <summary>
        /// Reads the text from the first child of the panel held in control.Tag, but only if that
        /// child is a single-line IEC text editor; otherwise, or when control is null, it returns
        /// an empty string.
        /// </summary>
        public string ConvertToString(Control control)
        {
            Panel container = control != null ? control.Tag as Panel : null;
            ISingleLineIECTextEditor textEditor = (container != null && container.Controls.Count > 0) ?
                container.Controls[0] as ISingleLineIECTextEditor : null;
            return textEditor != null ? textEditor.Text : String.Empty;
        }

        /// <summary>
        /// Writes to the same single-line IEC editor that ConvertToString reads; when none is found
        /// the call does nothing.
        /// </summary>
        public void ConvertFromString(string stText, Control control)
        {
            Panel container = control != null ? control.Tag as Panel : null;
            ISingleLineIECTextEditor textEditor = (container!=null && container.Controls.Count > 0) ? 
                container.Controls[0] as ISingleLineIECTextEditor:null;

            if (textEditor != null)
                textEditor.Text = stText;
        }

        /// <summary>
        /// Finds a token inside a line
        /// a token is separated by a space for simplicity
        /// this token is the one whose text zone (index + length) contains the given index
        /// </summary>
        private string FindToken(string stLine, int nIndex , out int nStartIndex)
        {
            // Walks the line once and tracks the start and length of the current space-separated
            // word. Example: stLine "ab cd" with nIndex 4. At the space, "ab" spans 0..2, which
            // does not contain 4, so the next word starts at 3. At the end, "cd" spans 3..5, so
            // "cd" is returned with nStartIndex 3. Both ends of a span count, so a caret just
            // after a word still finds it.
            int nLastWordStart = 0;
            
            int wLength = 0;
            for (int i = 0; i < stLine.Length; i++)
            {
                // found a separator
                if (stLine[i] == ' ')
                {
                    // Set at every separator so the out parameter is assigned on each return path.
                    nStartIndex = nLastWordStart;
                    // found the word
                    if (nLastWordStart <= nIndex && nLastWordStart + wLength >= nIndex)
                        return stLine.Substring(nLastWordStart, wLength);
                    else
                    {
                        // otherwise prepare to parse the next word ( separated by a space )
                        nLastWordStart = i + 1;
                        wLength = 0;
                    }
                }
                else
                    wLength++;
            }
            // Handles the word after the last space. A trailing space gives a zero-length word, so
            // an index there returns an empty token.
            nStartIndex = nLastWordStart;
            if (nLastWordStart <= nIndex && nLastWordStart + wLength >= nIndex)
                return stLine.Substring(nLastWordStart, wLength);

            return String.Empty;
        }
        /// <summary>
        /// Closes any open list, then creates a new view bound to _textBox. It is shown 15 pixels
        /// below the character at nPosition, with a width of nMaxWidth capped at the active view's
        /// width; for example, 800 against a 600-pixel view gives 600. Any exception resets the
        /// list state to closed. The method always returns false, so callers check _intellisense
        /// instead.
        /// </summary>
        private bool OpenIntelliSense(Int32 nPosition, IntelliSenseItem[] isits,int nMaxWidth)
        {
            try
            {
                if (_intellisense != null)
                    _intellisense.Close(true);

                _intellisense = new IntelliSenseView();
                _intellisensePosition = nPosition;
                _intellisense.Initialize(
                    _textBox,
                    isits
                    );
              
                Point p1 = _textBox.GetPositionFromCharIndex(nPosition);
                p1.Y += 15;

                // restrict intellisense width to view port width
                Control vp = APEnvironment.Engine.Frame.ActiveView.Control;
                // The width is the smaller of nMaxWidth and the active view's width.
                int nWidth = Math.Min(vp.Width, nMaxWidth);

                _intellisense.Show(p1, nWidth);
                // Done is subscribed only after a successful Show; OnIntelliSenseDone removes the
                // handler again.
                _intellisense.Done +=new IntelliSenseEventHandler(OnIntelliSenseDone);
            }
            catch
            {
                _intellisense = null;
                _intellisensePosition= -1;
            }
            return false;
        }


        /// <summary>
        /// Runs when the list finishes. It unhooks itself, applies a non-empty selection and resets
        /// the list, anchor and token-start fields. The fields are reset even when an exception
        /// occurs.
        /// </summary>
        void OnIntelliSenseDone(object sender, IntelliSenseEventArgs e)
        {
            try
            {
                System.Diagnostics.Debug.Assert(_intellisense != null);
                if (_intellisense == null)
                    return;
                _intellisense.Done -= new IntelliSenseEventHandler(OnIntelliSenseDone);
               
                if ((e.SelectedItem != null) && !String.IsNullOrEmpty(e.SelectedItem.MainText))
                {
                    string stSelectedText = e.SelectedItem.MainText;
                    // The chosen entry replaces the whole text box content, not just the current
                    // token, and is left fully selected.
                    _textBox.Text = e.SelectedItem.MainText;
                    _textBox.Select(0, e.SelectedItem.MainText.Length);
                }

                _intellisense = null;
                _intellisensePosition = -1;
                _nStartIndex = -1;

                return;
            }
            catch (Exception) { }
            _intellisense = null;
            _intellisensePosition = -1;
            _nStartIndex = -1;
        }

        /// <summary>
        /// Ignores stAccessPath and both handle parameters, using the instance fields through
        /// FillIntellisense instead. It copies every collected name into three parallel arrays,
        /// each with the pool icon and an empty description. The order follows Hashtable
        /// enumeration and is not sorted. Keywords are never requested.
        /// </summary>
        public void TextIntellisenseCallbackHelper(
            string stAccessPath,
            out System.Drawing.Icon[] icons,
            out string[] texts,
            out string[] descriptions,
            out bool bIncludeKeywordsIfAppropriate,
            int nProjectHandle,
            Guid gdObject)
            {
                bIncludeKeywordsIfAppropriate = false;
                icons = null;
                texts = null;
                descriptions = null;
                FillIntellisense();
                
                int nIntellisenseSize = _htIntellisense.Count;
                int i = 0;
               
                icons = new Icon[nIntellisenseSize];
                texts = new string[nIntellisenseSize];
                descriptions = new string[nIntellisenseSize];
                string lowerText = String.Empty;
                foreach (DictionaryEntry entry in _htIntellisense)
                {
                    lowerText = entry.Key as string;
                    icons[i] = _ImagePoolIcon;
                    texts[i] = lowerText;
                    descriptions[i] = String.Empty;
                    i++;
                }
        }

        /// <summary>
        /// Letters, digits, underscore and space either open a new list or narrow the open one. Any
        /// other key closes an open list: a line feed calls Close(false) and all other keys call
        /// Close(true).
        /// </summary>
        private void _textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;

            // test for valid entry input, alphanumeric, underscore and space
            if (Char.IsLetterOrDigit(keyChar) || keyChar == '_' || (keyChar == ' '))
            {
                if (_intellisense == null)
                {
                    int nPosition = _textBox.SelectionStart;
                    int nLineBegin = _textBox.GetFirstCharIndexOfCurrentLine();
                    int nLine = _textBox.GetLineFromCharIndex(nPosition);


                    // A space opens the list only at the start of the line; in this single-line
                    // box that means position 0.
                    if (keyChar == ' ' && nLineBegin - nPosition != 0)
                    {
                        return;
                    }
                    else
                    {
                        Icon[] icons;
                        // get intellisense
                        string[] texts, descriptions;
                        bool bIncludeKeywordsIfAppropriate;
                        // The token passed here is left over from the previous key; the helper
                        // ignores it anyway.
                        TextIntellisenseCallbackHelper(
                            _stIntellisenseToken,
                            out icons,
                            out texts,
                            out descriptions,
                            out bIncludeKeywordsIfAppropriate,
                            _nProjectHandle,
                            _gdObject);

                        // The array gets one extra slot, the last, when a subclass supplies a
                        // default entry.
                        IntelliSenseItem[] items = null;
                        // Still use Icon and Description in IntelliSenseItem
                        if (AdditionalDefaultEntry() == true)
                            items = new IntelliSenseItem[icons.Length + 1];
                        else
                            items = new IntelliSenseItem[icons.Length];

                        string[] lines = _textBox.Lines;

                        // obtain the current entry
                        _stIntellisenseToken = String.Empty;
                        if (lines.Length > nLine)
                            _stIntellisenseToken = FindToken(lines[nLine], nPosition - nLineBegin, out _nStartIndex);
                        else
                            _nStartIndex = 0;
                        // Turns the line-relative start into an absolute index. KeyPress runs
                        // before the character is inserted, so the pressed key is put in front of
                        // the token when the caret sits at its start, and added after it
                        // otherwise. Example: text "ab", caret at 2, key 'c' gives the token
                        // "abc".
                        _nStartIndex += nLineBegin;

                        // need to correct token with currently pressed key
                        if (nPosition == _nStartIndex && _stIntellisenseToken.Length > 0)
                            _stIntellisenseToken = keyChar.ToString() + _stIntellisenseToken;
                        else
                            _stIntellisenseToken += keyChar.ToString();

                        // With a default entry, all items are IntelliSenseItemDefault, so
                        // comparisons go through its CompareTo, which puts "<default>" first.
                        if (AdditionalDefaultEntry() == true)
                        {
                            for (int i = 0; i < icons.Length; i++)
                                items[i] = new IntelliSenseItemDefault(icons[i], texts[i], descriptions[i]);
                          
                            items[items.GetLength(0) - 1] = GetDefaultIntelliSenseItem();
                        }
                        else
                        {
                            for (int i = 0; i < icons.Length; i++)
                                items[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);
                        }

                        // ..and open the intellisense
                        OpenIntelliSense(nPosition, items, 800);
                        // _intellisense stays null when OpenIntelliSense failed, so the
                        // preselection is skipped in that case.
                        if (_intellisense != null)
                            _intellisense.SetSelection(_stIntellisenseToken, false);
                    }
                }
                else
                {
                    // pass key event to intellisense window
                    _stIntellisenseToken += keyChar.ToString();
                    // While a list is open, each accepted key just extends the token and moves the
                    // selection; no new list is built.
                    _intellisense.SetSelection(_stIntellisenseToken, false);
                }
            }
            // test for exit keys, line feed = accept & close, any other key = close
            else if (_intellisense != null)
            {
                if (keyChar == '\n')
                    _intellisense.Close(false);
                else
                    _intellisense.Close(true);
            }
        }


        /// <summary>
        /// Overriding this to return true requires GetDefaultIntelliSenseItem to return the item
        /// for the extra last slot.
        /// </summary>
        protected virtual bool AdditionalDefaultEntry()
        {
            return false;
        }

        protected virtual IntelliSenseItem GetDefaultIntelliSenseItem()
        {
            return null;
        }

        #region ImagePool.IImagePoolInputAssistantHelper

        /// <summary>
        /// Initializes the helper.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project, for which we want to use an imagepool.</param>
        /// <param name="objectGuid">The guid of the VisualizationManager. Local imagepools and sampleimages are taken from this object.</param>
        public void Initialize(int nProjectHandle, Guid objectGuid)
        {
            // Sets the same state as the two-argument constructor, for instances created with the
            // parameterless one.
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _ImagePoolIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ImagePoolSmall.ico");
        }

        /// <summary>
        /// Opens the input assistant dialog.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="control">the property view control containing the editor control.</param>
        /// <param name="stValue">The current value to be edited.</param>
        /// <returns>the result.</returns>
        public string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue)
        {
            // Runs the same dialog as the "..." button; a null stValue returns null without
            // showing it.
            return HandleInputAssistantDialog(owner, control ,stValue);
        }

        #endregion
    }
}
