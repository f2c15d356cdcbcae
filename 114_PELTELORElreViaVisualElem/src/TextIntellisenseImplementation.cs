/*
 * Offers the default-language texts of a text list file as completion entries while a property
 * value is edited in a multiline text box. One shared helper loads the file into a static table of
 * distinct texts, reloads it when a file watcher reports a write, and turns that table into
 * parallel icon, text and description arrays on request. The editor hooks key presses in its text
 * box: a word character, or a space at line start, fetches those arrays, finds the token under the
 * caret and opens a completion list. Choosing an entry replaces that token with the entry, with
 * '$' escapes expanded. The factory hands out one editor instance for every request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem {
    /// <summary>
    /// Helper class that keeps the text intellisense data and reports it to callers.
    /// </summary>
    public class TextIntellisenseHelper {
        /// <summary>
        /// Throws once the shared instance exists, so only the first call, made by the Singleton
        /// getter, creates an instance. It also loads the icon shown next to every completion entry
        /// into a static field.
        /// </summary>
        public TextIntellisenseHelper() {
            if (s_singleton != null)
                throw new InvalidOperationException("This constructor is for internal use only. Please use the TextIntellisenseHelper.Singleton property instead.");
            s_TextListIcon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TextListSmall.ico");
        }

        /// <summary>
        /// Set while UpdateTextDatabase runs, so that change notifications raised during a load do
        /// not start a second load.
        /// </summary>
        private bool m_bInUpdate = false;
        /// <summary>
        /// Handler for the watcher's Changed event; it reloads the table without creating another
        /// watcher.
        /// </summary>
        public void _fsw_Changed(object sender, FileSystemEventArgs e) {
            if (!m_bInUpdate)
                UpdateTextDatabase(false);
        }
        /// <summary>
        /// Rebuilds s_ht from the file at s_stStandardTextFile. When bRegisterFileSystemWatcher is
        /// true it first starts a watcher on that file's last-write time. If the watcher cannot be
        /// created, that is ignored and the texts are still loaded.
        /// </summary>
        private void UpdateTextDatabase(bool bRegisterFileSystemWatcher) {
            m_bInUpdate = true;
            if (bRegisterFileSystemWatcher) {
                try {
                    s_fsw = new FileSystemWatcher(
                                    System.IO.Path.GetDirectoryName(s_stStandardTextFile), 
                                    System.IO.Path.GetFileName(s_stStandardTextFile));
                    s_fsw.NotifyFilter = System.IO.NotifyFilters.LastWrite;
                    s_fsw.Changed += new FileSystemEventHandler(_fsw_Changed);
                    s_fsw.EnableRaisingEvents = true;
                } catch (Exception) { }
            }
            // The old table is replaced before reading. If the file is missing, empty or
            // unreadable, the exception is swallowed and the list holds only the entries read up
            // to that point, possibly none.
            s_ht = new Hashtable();
            try {
                using (AuthFileStream fs = new AuthFileStream(s_stStandardTextFile, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    // Decodes with the system default code page unless the file starts with a byte
                    // order mark.
                    System.IO.StreamReader sr = new System.IO.StreamReader(fs, System.Text.Encoding.Default);
                    char[] delim = { '\t' };
                    // The first line is a header and is split on tabs first.
                    string stLine = sr.ReadLine();
                    string[] tokens = stLine.Split(delim);
                    // A header that does not split on tabs but starts with "TextList" takes the
                    // character directly after those eight letters as its separator. For example,
                    // "TextList;Id;Default" switches the separator to ';' and yields three
                    // columns.
                    if ((tokens.Length < 2) && stLine.StartsWith("TextList")) {
                        char cSeparatorChar = stLine[8];
                        delim[0] = cSeparatorChar;
                        tokens = stLine.Split(delim);
                    }
                    // The same fallback applies to a header starting with "Id" or "ID", using the
                    // character at index 2. Because it is checked after the TextList case, it only
                    // applies if that case still left fewer than two columns.
                    if ((tokens.Length < 2) && (stLine.StartsWith("Id") || stLine.StartsWith("ID"))) {
                        char cSeparatorChar = stLine[2];
                        delim[0] = cSeparatorChar;
                        tokens = stLine.Split(delim);
                    }
                    int nDefaultIndex = 2; // resource ID is 1, default is 2, language1 is 3, language2 is 4, etc.
                    // Locates the "Default" column by case-insensitive comparison. The first match
                    // wins, and without one, column 2 is used.
                    for (int i = 0; i < tokens.Length; ++i)
                        if (string.Compare(tokens[i], "Default", StringComparison.OrdinalIgnoreCase) == 0) {
                            nDefaultIndex = i;
                            break;
                        }
                    stLine = sr.ReadLine();
                    // Data lines are read until end of file or the first empty line, each split
                    // with the separator found for the header. A line with fewer than
                    // nDefaultIndex + 1 columns throws, which ends the load through the catch
                    // below.
                    while (!string.IsNullOrEmpty(stLine)) {
                        string[] tmpTokens = stLine.Split(delim);
                        string stText = tmpTokens[nDefaultIndex];
                        // The text is both key and value, so repeated texts collapse into one
                        // entry and the table holds each distinct default text once.
                        s_ht[stText] = stText;
                        stLine = sr.ReadLine();
                    }
                }
            } catch (Exception) { }
            m_bInUpdate = false;
        }

        #region Singleton
        private static TextIntellisenseHelper s_singleton;
        /// <summary>
        /// Gets our singleton.
        /// </summary>
        /// <value>The singleton.</value>
        public static TextIntellisenseHelper Singleton {
            // Creates the instance on first access and returns the same one afterwards.
            get {
                if (s_singleton != null)
                    return s_singleton;
                TextIntellisenseHelper tiHelper = new TextIntellisenseHelper();
                s_singleton = tiHelper;
                return s_singleton;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Static, so the path is shared by every caller of the singleton.
        /// </summary>
        private static string s_stStandardTextFile;
        /// <summary>
        /// Gets or sets the standard text file that this class is using.
        /// </summary>
        /// <value>The standard text file.</value>
        public string StandardTextFile {
            get { return s_stStandardTextFile; }
            set {
                // The reload is skipped only when a non-empty path is already set and equals the
                // new one by case-sensitive comparison. Setting a different path, or any value
                // while none is set, reloads and starts a further watcher.
                if (!string.IsNullOrEmpty(s_stStandardTextFile) && string.Compare(s_stStandardTextFile, value, false) == 0)
                    return;
                s_stStandardTextFile = value;
                UpdateTextDatabase(true);
            }
        }
        #endregion

        #region CallbackHelper
        /// <summary>
        /// Fills three parallel arrays with one entry per text in s_ht: the shared text-list icon,
        /// the text itself and an empty description. bIncludeKeywordsIfAppropriate is always false.
        /// Returns true only if at least one entry was copied, so an empty table gives empty arrays
        /// and false.
        /// </summary>
        public bool TextIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject) {
            bool bRes = false;
            bool bInclude = false;
            bIncludeKeywordsIfAppropriate = bInclude;
            icons = null;
            texts = null;
            descriptions = null;

            // Pulls the current path from the options on every call. Thanks to the setter's
            // equality check, the file is reloaded only after that option changes.
            StandardTextFile = OptionHelper.StandardTextFile;

            int stringCount = s_ht.Count;
            int iteratorIndex = 0;
            icons = new Icon[stringCount];
            texts = new string[stringCount];
            descriptions = new string[stringCount];
            string stKey = string.Empty;
            // Entries come out in hash table enumeration order, not in file order.
            foreach (DictionaryEntry de in s_ht) {
                bRes = true;
                stKey = (string)de.Key;
                icons[iteratorIndex] = s_TextListIcon;
                texts[iteratorIndex] = stKey;
                descriptions[iteratorIndex] = string.Empty;
                iteratorIndex++;
            }
            return bRes;
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Keys are the distinct default-language texts; the table is replaced as a whole on each
        /// load.
        /// </summary>
        private static Hashtable s_ht = new Hashtable();
        private static FileSystemWatcher s_fsw = null;
        private static Icon s_TextListIcon = null;
        #endregion
    }

    /// <summary>
    /// Editor to edit Text List Ids.
    /// </summary>
    public class TextIntellisenseTreeTableViewEditor : IPropertyViewEditor2 {
        public TextIntellisenseTreeTableViewEditor(int nProjectHandle, Guid owningObjectGuid, string stStandardTextFile) {
            _nProjectHandle = nProjectHandle;
            _gdObject = owningObjectGuid;
            _stStandardTextFile = stStandardTextFile;
        }

        #region Implementation of IPropertyViewEditor
        /// <summary>
        /// Creates a multiline, scrollable text box four times the node's height over the cell. If
        /// editing began with a typed character, that character alone becomes the text and the
        /// caret goes after it; otherwise the current value's text is shown fully selected. The
        /// box's Tag keeps the original value's type, and its KeyPress handler drives the
        /// completion list.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");
            object value = nodeDescription.Value;
            Rectangle rect = nodeDescription.Bounds;
            rect.Height *= 4;
            TextBox box = new TextBox();
            box.BackColor = nodeDescription.BackColor;
            box.BorderStyle = BorderStyle.FixedSingle;
            box.Bounds = rect;
            box.Font = nodeDescription.Font;
            box.ForeColor = nodeDescription.ForeColor;
            box.Multiline = true;
            box.ScrollBars = ScrollBars.Both;
            box.Text = (cImmediate == '\0') ? (value != null ? value.ToString() : string.Empty) : cImmediate.ToString();
            box.TextAlign = nodeDescription.Alignment;
            box.Tag = (value != null ? value.GetType() : null);
            if (cImmediate == '\0')
                box.SelectAll();
            else
                box.Select(1, 0);
            _textBox = box;
            _textBox.KeyPress += new KeyPressEventHandler(_textBox_KeyPress);
            return box;
        }

        /// <summary>
        /// Expands '$' escapes: $$ becomes '$', $L and $N become '\n', $R '\r', $P '\f', $T '\t',
        /// $' and $" the quote itself, and any other $x becomes x; letters match in either case.
        /// For example, "a$Nb$$" becomes "a", newline, "b$". A '$' as the last character does not
        /// advance i, so the switch sees that same '$' and emits one '$'.
        /// </summary>
        public static string UnmaskIECString(string stSource) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int i = 0;
            while (i < stSource.Length) {
                if (stSource[i] == '$') {
                    if (i + 1 < stSource.Length)
                        i++;
                    switch (stSource[i]) {
                        case '$':
                            i++;
                            sb.Append('$');
                            break;
                        case 'L':
                        case 'l':
                            i++;
                            sb.Append('\n');
                            break;
                        case 'N':
                        case 'n':
                            i++;
                            sb.Append('\n');
                            break;
                        case 'R':
                        case 'r':
                            i++;
                            sb.Append('\r');
                            break;
                        case 'P':
                        case 'p':
                            i++;
                            sb.Append('\f');
                            break;
                        case 'T':
                        case 't':
                            i++;
                            sb.Append('\t');
                            break;
                        case '\'':
                            i++;
                            sb.Append('\'');
                            break;
                        case '"':
                            i++;
                            sb.Append('"');
                            break;
                        default:
                            sb.Append(stSource[i]);
                            i++;
                            break;
                    }
                } else {
                    sb.Append(stSource[i]);
                    i++;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits stLine on single spaces and returns the token whose span, from its start to one
        /// past its last character, contains nIndex, so a caret directly behind a word still finds
        /// it. nStartIndex receives that token's start within the line. For "ab cd", index 2 gives
        /// "ab" with start 0 and index 4 gives "cd" with start 3. Consecutive spaces produce empty
        /// tokens, and an index beyond the last token returns an empty string.
        /// </summary>
        private string FindToken(string stLine, int nIndex, out int nStartIndex) {
            int nTokenLength = 0;
            int nTokenStart = 0;
            for (int i = 0; i < stLine.Length; ++i) {
                if (stLine[i] == ' ') {
                    nStartIndex = nTokenStart;
                    if (nIndex >= nTokenStart && nIndex <= nTokenLength + nTokenStart)
                        return stLine.Substring(nTokenStart, nTokenLength);
                    else {
                        nTokenStart = i + 1;
                        nTokenLength = 0;
                    }
                } else {
                    nTokenLength++;
                }
            }
            nStartIndex = nTokenStart;
            if (nIndex >= nTokenStart && nIndex <= nTokenLength + nTokenStart)
                return stLine.Substring(nTokenStart, nTokenLength);
            else 
                return string.Empty;
        }

        /// <summary>
        /// Replaces any open completion list with a new one attached to the text box and placed
        /// below the character at nPosition. If anything throws, the list reference and position
        /// are reset, so the next key press starts over. The method returns false on each path.
        /// </summary>
        private bool OpenIntelliSense(int nPosition, IntelliSenseItem[] isits, int nMaxWidth) {
            try {
                if (_intellisense != null)
                    _intellisense.Close(true);
                _intellisense = new IntelliSenseView();
                _intellisensePosition = nPosition;
                _intellisense.Initialize(_textBox, isits);
                Point pt = _textBox.GetPositionFromCharIndex(nPosition);
                pt.Y += 15; // this seems to be the height of the selected item, so move the list bellow the selected item

                // make sure our intellisense window doesn't become too wide
                 Control control = ((IEngine)APEnvironment.Engine).Frame.ActiveView.Control;
                // The list width is capped by the width of the active view and by
                // nMaxWidth, e.g. a view 600 wide with max 800 gives 600.
                int nWidth = Math.Min(control.Width, nMaxWidth);
            
                _intellisense.Show(pt, nWidth);
                // Done is subscribed after the list is shown; OnIntelliSenseDone unsubscribes it
                // again.
                _intellisense.Done += new IntelliSenseEventHandler(OnIntelliSenseDone);
            } catch {
                _intellisense = null;
                _intellisensePosition = -1;
            }
            return false;
        }

        /// <summary>
        /// Runs when the list closes. If an entry was chosen, the token recorded at key-press time
        /// is cut out at _nStartIndex, and the entry text, with '$' escapes expanded, is inserted
        /// there with the caret behind it. For example, token "te" at index 4 and entry "Temp"
        /// remove two characters from index 4, insert four and leave the caret at 8. Both the
        /// normal path and the exception path clear the list state.
        /// </summary>
        void OnIntelliSenseDone(object sender, IntelliSenseEventArgs e) {
            try {
                Debug.Assert(_intellisense != null);

                if (_intellisense == null)
                    return;
                _intellisense.Done -= OnIntelliSenseDone;

                if (e.SelectedItem != null && !string.IsNullOrEmpty(e.SelectedItem.MainText)) {
                    string stText = e.SelectedItem.MainText;
                    if (!string.IsNullOrEmpty(stText) && stText.IndexOf('$') >= 0)
                        stText = UnmaskIECString(stText);

                    string stOriginalText = _textBox.Text;
                    string stNewText = string.Empty;
                    if (!string.IsNullOrEmpty(stText)) {
                        if (!string.IsNullOrEmpty(stOriginalText))
                            stNewText = stOriginalText.Remove(_nStartIndex, _stIntellisenseToken.Length);
                        stNewText = stNewText.Insert(_nStartIndex, stText);
                        _textBox.Text = stNewText;
                        _textBox.SelectionStart = _nStartIndex + stText.Length;
                        _textBox.SelectionLength = 0;
                    }
                }
                _intellisense = null;
                _intellisensePosition = -1;
                _nStartIndex = -1;
            } catch (Exception) {
                _intellisense = null;
                _intellisensePosition = -1;
                _nStartIndex = -1;
            }
        }
        /// <summary>
        /// Word characters (letters, digits, '_') and a space open the list when none is showing,
        /// or extend the typed token while it is open. Any other key closes an open list, '\n' with
        /// Close(false) and everything else with Close(true).
        /// </summary>
        void _textBox_KeyPress(object sender, KeyPressEventArgs e) {
            char cKey = e.KeyChar;
            if (char.IsLetterOrDigit(cKey) || cKey == '_' || cKey == ' ') {
                if (_intellisense == null) {
                    int nCaretPos = _textBox.SelectionStart;
                    int nFirstCharOfLine = _textBox.GetFirstCharIndexOfCurrentLine();
                    int nCurrentLine = _textBox.GetLineFromCharIndex(nCaretPos);
                    // A space opens the list only when the caret is at the start of its line;
                    // elsewhere it is simply typed.
                    if (cKey == ' ' && (nFirstCharOfLine - nCaretPos != 0))
                        return;
                    Icon[] icons;
                    string[] texts, descriptions;
                    bool bInclude;
                    // The list contents do not depend on the token, so the arrays are fetched
                    // before the token under the caret is worked out.
                    if (TextIntellisenseHelper.Singleton.TextIntellisenseCallbackHelper(_stIntellisenseToken, out icons, out texts, out descriptions, out bInclude, _nProjectHandle, _gdObject)) {
                        IntelliSenseItem[] items = new IntelliSenseItem[icons.Length];
                        string[] stLines = _textBox.Lines;
                        _stIntellisenseToken = string.Empty;
                        // FindToken returns a start within the line; adding the line's first
                        // character index turns _nStartIndex into an index into the whole text.
                        if (stLines.Length > nCurrentLine)
                            _stIntellisenseToken = FindToken(stLines[nCurrentLine], nCaretPos - nFirstCharOfLine, out _nStartIndex);
                        else
                            _nStartIndex = 0;
                        _nStartIndex += nFirstCharOfLine;
                        // KeyPress runs before the character is inserted, so the typed key is
                        // added to the token by hand: in front when the caret sits at the token's
                        // start, otherwise at its end.
                        if (nCaretPos == _nStartIndex && _stIntellisenseToken.Length > 0)
                            _stIntellisenseToken = cKey.ToString() + _stIntellisenseToken;
                        else
                            _stIntellisenseToken += cKey.ToString();
                        for (int i = 0; i < icons.Length; ++i)
                            items[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);
                        // Opens at the caret with a width limit of 800, then preselects the entry
                        // matching the token.
                        OpenIntelliSense(nCaretPos, items, 800);
                        if (_intellisense != null)
                            _intellisense.SetSelection(_stIntellisenseToken, false);
                    }
                } else {
                    // While the list is open, each further word character is appended and the
                    // selection moves to match.
                    _stIntellisenseToken += cKey.ToString();
                    _intellisense.SetSelection(_stIntellisenseToken, false);
                }
            } else if (_intellisense != null) {
                if (cKey == '\n')
                    _intellisense.Close(false);
                else
                    _intellisense.Close(true);
            }
        }

        /// <summary>
        /// Returns the edited text as a string, whatever type the original value had.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control) {
            TextBox box = control as TextBox;
            if (box != null)
                return box.Text;
            return null;
        }
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex) {
            return false;
        }
        /// <summary>
        /// The long packs a selection start and length through ControlPositionHelper. When the
        /// control is not the text box itself, its Tag is tried.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control) {
            TextBox box = control as TextBox;
            if (box == null)
                box = control.Tag as TextBox;
            int nStart, nLength;
            ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);
            if (box != null)
                box.Select(nStart, nLength);
        }
        /// <summary>
        /// Returns start 0 and length 0 for controls that are not a TextBox.
        /// </summary>
        public long GetPositionOffset(Control control) {
            TextBox box = control as TextBox;
            int nStart = 0, nLength = 0;
            if (box != null) {
                nStart = box.SelectionStart;
                nLength = box.SelectionLength;
            }
            return ControlPositionHelper.CombinePosition(nStart, nLength);
        }
        #endregion

        #region Implementation
        private Guid _gdObject = Guid.Empty;
        private int _nProjectHandle = 0;
        private string _stStandardTextFile = string.Empty;
        private TextBox _textBox = null;
        /// <summary>
        /// The open completion list, or null when none is showing; this decides whether a key press
        /// opens a list or extends the token.
        /// </summary>
        private IntelliSenseView _intellisense = null;
        /// <summary>
        /// Character index at which the open list was placed; -1 when none is open.
        /// </summary>
        private int _intellisensePosition = -1;
        /// <summary>
        /// Index in the whole text where the token being completed starts; -1 after the list
        /// closes.
        /// </summary>
        private int _nStartIndex = -1;
        /// <summary>
        /// The word being completed, including keys typed while the list is open. Its length
        /// decides how many characters OnIntelliSenseDone removes.
        /// </summary>
        private string _stIntellisenseToken = string.Empty;
        
        void OnPanelGotFocus(object sender, EventArgs e) {
            TextBox box = sender as TextBox;
            if (box != null)
                box.Focus();
        }

        /// <summary>
        /// Wrapper with the completion-callback signature that calls the helper with this editor's
        /// project handle and object guid.
        /// </summary>
        void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
            TextIntellisenseHelper.Singleton.TextIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject);
        }
        #endregion
    }

    /// <summary>
    /// Creates its editor once. Every CreatePropertyViewEditor call returns that same instance
    /// whatever the guid, so all edits from one factory share the editor's text box and completion
    /// state.
    /// </summary>
    public class TextIntellisenseEditorFactory : IPropertyViewEditorFactory {
        public TextIntellisenseEditorFactory(int nProjectHandle, Guid owningObjectGuid, string stStandardTextFile) {
            _editor = new TextIntellisenseTreeTableViewEditor(nProjectHandle, owningObjectGuid, stStandardTextFile);
        }
        #region Implementation of IPropertyViewEditorFactory
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid) {
            return _editor;
        }
        #endregion
        private TextIntellisenseTreeTableViewEditor _editor = null;
    }
}
