/*
 * Implements column-level edit actions for a table visual element. Read actions walk a column's
 * type-node subtree, or its template subelement, into a ColumnConfiguration that maps relative
 * paths to values. Write actions replay such a map under another column's root path. Because the
 * paths are relative, one map can move between column indices. Copy actions chain a read action
 * into a write action, and write actions clear the target's old members before writing.
 * AbstractTableEditHandler is a separate base for mouse and keyboard handlers; it shares owner
 * lookups, one dotted pen and a row-header width calculation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Table;
using PELTELOR.ElreVia.VisualElem.VisualEditActions;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    /// <summary>
    /// Common base for column actions. The third argument of Execute collects template subelements
    /// created during the call. Read actions return a fresh configuration, copy and template-write
    /// actions hand a configuration back, and the other actions return null.
    /// </summary>
    internal abstract class AbstractColumnAction : IColumnAction
    {
        public abstract ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements);

        /// <summary>
        /// Resolves the type node of one column. It takes the first top-level node that carries the
        /// "TableColumns" attribute and looks below it for "Columns.Column.[i]", so index 3 gives
        /// "Columns.Column.[3]". It returns null if no node has that attribute or the index has no
        /// node.
        /// </summary>
        protected ITypeNode GetColumnRootNode(GenericVisualElem owner, int iColIndex)
        {
            ITypeNode typeNodeRoot = null;

           StringBuilder sbPath = new StringBuilder();
            sbPath.Append("Columns.Column.[")
                  .Append(iColIndex)
                  .Append("]");

            bool bFound = false;
            ITypeNode[] typeNodes = owner.DescriptionTree.TypeNodes;
            int index = 0;
            // Linear search that stops at the first match, so index is left pointing at the node
            // that carries the attribute.
            while (!bFound && index < typeNodes.Length)
            {
                if (typeNodes[index].Attributes.HasAttribute("TableColumns"))
                {
                    bFound = true;
                }
                else
                {
                    ++index;
                }
            }

            if (bFound)
            {
                // If the path matches several nodes, only the first one is used.
                ITypeNode[] typeNodesColumn = Utilities.FindTypeNodesByPath(typeNodes[index],
                    sbPath.ToString());
                if (typeNodesColumn != null && typeNodesColumn.Length > 0)
                {
                    typeNodeRoot = typeNodesColumn[0];
                }
            }

            return typeNodeRoot;
        }

        /// <summary>
        /// Befüllt die übergebene Spaltenkonfiguration mit den Daten aus den Knoten unterhalb
        /// des Knotens typeNode.
        /// </summary>
        /// <param name="typeNode">Knoten, unter dem gelesen wird.</param>
        /// <param name="owner">UV-Element, dessen (HL-)Datenstruktur abgefragt wird.</param>
        /// <param name="columnConfiguration">Spaltenkonfiguration.</param>
        /// <param name="iPrefixCutLength">Prefixlänge, die abgetrennt werden soll.</param>
        protected void ReadConfiguration(ITypeNode typeNode, GenericVisualElem owner,
             ColumnConfiguration columnConfiguration, int iPrefixCutLength)
        {
            // A null prefix makes the lookup use each node's CompletePath unchanged.
            ReadConfiguration(typeNode, owner, columnConfiguration, null, iPrefixCutLength);
        }

        /// <summary>
        /// Befüllt die übergebene Spaltenkonfiguration mit den Daten aus den Knoten unterhalb
        /// des Knotens typeNode.
        /// </summary>
        /// <param name="typeNode">Knoten, unter dem gelesen wird.</param>
        /// <param name="owner">UV-Element, dessen (HL-)Datenstruktur abgefragt wird.</param>
        /// <param name="columnConfiguration">Spaltenkonfiguration.</param>
        /// <param name="stPrefix">Prefix, der jedem Pfad angehängt werden soll (kann null sein).</param>
        /// <param name="iPrefixCutLength">Prefixlänge, die abgetrennt werden soll.</param>
        protected void ReadConfiguration(ITypeNode typeNode, GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, string stPrefix, int iPrefixCutLength)
        {
            // Recursive depth-first walk. Each node that has a member adds one item whose key is
            // the path minus its first iPrefixCutLength characters. The cut length must not exceed
            // any visited path's length, or Substring throws.
            string stPath = typeNode.CompletePath;
            if (stPrefix != null)
            {
                stPath = stPrefix + stPath;
            }
            IVisualElemMember member = owner.GetVisualElemMember(stPath);

            // Fallback when the prefixed path finds nothing: look up the bare node path instead.
            // On a hit, build a new member whose Id is the CRC32 of the prefixed path, and keep
            // the prefixed path as the key. The item is then stored as if it had been found under
            // the prefix.
            if (member == null)
            {
                // 706346 ermögliche Member mit einem anderen Wert von HasCrc zu finden
                // mit dem Pfadstring des Typenknotens.
                string stCalculatedPath = stPath;
                stPath = typeNode.CompletePath;
                member = owner.GetVisualElemMember(stPath);
                if (member != null)
                {
                    member = new VisualElemMember(Utilities.CalculateCrc32(stCalculatedPath),
                        stPath, member.Value);
                    stPath = stCalculatedPath;
                }
            }

            if (member != null)
            {
                // Example with column root "Columns.Column.[2]" (length 18): the node
                // "Columns.Column.[2].Width" is stored as ".Width". AddConfigurationItem keeps the
                // first value when a key repeats.
                columnConfiguration.AddConfigurationItem(stPath.Substring(iPrefixCutLength),
                    member.Value);
            }

            // Kinder bearbeiten
            int iChildCount = typeNode.ChildCount;
            // Children are visited after their parent with the same prefix and cut length, so the
            // whole subtree is flattened into one map.
            for (int i = 0; i < iChildCount; ++i)
            {
                ReadConfiguration(typeNode.GetChild(i), owner, columnConfiguration, stPrefix, iPrefixCutLength);
            }
        }

        /// <summary>
        /// Löscht die Konfiguration einer Spalte.
        /// </summary>
        /// <param name="owner">UV-Element, dessen (HL-)Datenstruktur abgefragt wird.</param>
        /// <param name="iColumnIndex">Index der Spalte, deren Konfiguration gelöscht werden soll.</param>
        protected void DeleteExistingConfiguration(GenericVisualElem owner, int iColumnIndex)
        {
            // Reads the column with a cut length of 0, so the keys are full paths that can be
            // passed straight back to GetVisualElemMember. Every member found is then removed.
            // Nothing happens if the column's type node cannot be resolved.
            ColumnConfiguration columnConfiguration = new ColumnConfiguration(iColumnIndex);
            ITypeNode typeNodeRoot = GetColumnRootNode(owner, iColumnIndex);
            if (typeNodeRoot != null)
            {
                ReadConfiguration(typeNodeRoot, owner, columnConfiguration, 0);

                // Members are removed from the owner, not from the configuration, so enumerating
                // its key collection stays valid.
                ICollection paths = columnConfiguration.GetPaths();
                IVisualElemMember member = null;
                foreach (Object obj in paths)
                {
                    if (obj is string)
                    {
                        member = owner.GetVisualElemMember((string)obj);
                        if (member != null)
                        {
                            owner.Remove(member);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Schreibt für die Spalte die übergebene Konfiguration ab dem durch stColumnPath gegebenen
        /// Startknoten in die HL-Datenstruktur des Owners.
        /// </summary>
        /// <param name="stColumnRootPath">Pfad des Startknotens.</param>
        /// <param name="owner">UV-Element, dessen (HL-)Datenstruktur abgefragt wird.</param>
        /// <param name="columnConfiguration"> Spaltenkonfiguration.</param>
        protected void WriteColumnConfiguration(string stColumnRootPath, GenericVisualElem owner,
            ColumnConfiguration columnConfiguration)
        {
            // Each stored relative path is joined to the root path, for example
            // "Columns.Column.[5]" + ".Width" gives "Columns.Column.[5].Width". The member is
            // fetched, or created, and assigned the stored value, null included. Paths are visited
            // in Hashtable key order, which is not defined.
            ICollection configuredPaths = columnConfiguration.GetPaths();
            Object value = null;

            string stPath = null;
            StringBuilder sbPath = null;

            IVisualElemMember member = null;
            foreach (Object obj in configuredPaths)
            {
                if (obj is string)
                {
                    stPath = (string)obj;
                    value = columnConfiguration.GetValue(stPath);

                    sbPath = new StringBuilder();
                    sbPath.Append(stColumnRootPath).Append(stPath);

                    // The create flag makes missing members appear with the value as their initial
                    // value. The assignment below also overwrites members that already existed.
                    member = owner.GetVisualElemMember(sbPath.ToString(), true, value);
                    if (member != null)
                    {
                        member.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Liefert den String zum Zugriff auf einen Template-Subelement-Key zu einer durch iColumnIndex gegebenen
        /// Spalte.
        /// </summary>
        /// <param name="iColumnIndex">Index der Spalte.</param>
        /// <returns>Template-Subelement-Key zum Zugriff auf UI-Template.</returns>
        internal static string GetTemplateKey(int iColumnIndex)
        {
            // Example: column 4 gives "Columns.Column.[4].Template", the key under which the
            // column's template subelement is stored.
            StringBuilder sbPrefix = new StringBuilder();
            sbPrefix.Append("Columns.Column.[")
                    .Append(iColumnIndex)
                    .Append("].Template");
            return sbPrefix.ToString();
        }

        /// <summary>
        /// Liefert den Dynamischen Array-Knoten, der die Spalten beinhaltet.
        /// </summary>
        /// <param name="owner">UV-Element, dessen (HL-)Datenstruktur abgefragt wird.</param>
        /// <returns>Dynamischen Array-Knoten für die Spalten oder null, falls dieser nicht
        /// existiert.</returns>
        protected IDynamicArrayNode GetColumnsNode(GenericVisualElem owner)
        {
            // Expects the "Columns" member to hold a type node with exactly two children, the
            // first of which is the dynamic array. Any other shape returns null.
            IDynamicArrayNode dynamicArrayNode = null;

            IVisualElemMember columnsRootMember = owner.GetVisualElemMember("Columns");
            if (columnsRootMember != null && columnsRootMember.Value is ITypeNode)
            {
                ITypeNode columnsRootType = (ITypeNode)columnsRootMember.Value;
                if (2 == columnsRootType.ChildCount)
                {
                    ITypeNode columnConfigurationType = columnsRootType.GetChild(0);
                    if (columnConfigurationType is IDynamicArrayNode)
                    {
                        dynamicArrayNode = (IDynamicArrayNode)columnConfigurationType;
                    }
                }
            }

            return dynamicArrayNode;
        }
     }

    /// <summary>
    /// Base for table edit handlers. It holds the owning element and the table element, and leaves
    /// hit testing, cursor choice, mouse and key handling and extra painting to subclasses.
    /// </summary>
    internal abstract class AbstractTableEditHandler : IVisualElemEditHandler
    {
        private GenericVisualElem _owner;
        protected GenericVisualElem.VisualTableElem _visualTableElem;
        /// <summary>
        /// One black dotted pen created in the static constructor and shared by every handler
        /// instance. GetDottedLinePen returns this same object, so disposing or changing it would
        /// affect all handlers.
        /// </summary>
        private static readonly Pen LINE_PEN;

        static AbstractTableEditHandler()
        {
            LINE_PEN = new Pen(Color.Black);
            LINE_PEN.DashStyle = DashStyle.Dot;
        }

        internal AbstractTableEditHandler(GenericVisualElem owner,
            GenericVisualElem.VisualTableElem visualTableElem)
        {
            _owner = owner;
            _visualTableElem = visualTableElem;
        }

        protected Rectangle GetRect()
        {
            return _visualTableElem.GetRect();
        }

        protected GenericVisualElem GetOwner()
        {
            return _owner;
        }

        /// <summary>
        /// 736721: Box/TableModul: Tabellenbreite stimmt nicht, wenn bestimmte Delegates
        /// verwendet werden.
        /// 753812: AttibuteIterator greift wohl auf Tabellendaten zu
        /// </summary>
        /// <param name="vem">VisualElemMember</param>
        /// <param name="iDefaultValue">DefaultValue</param>
        /// <returns>int-Wert</returns>
        protected int GetIntValue(IVisualElemMember vem, int iDefaultValue)
        {
            // Accepts only a boxed int or short; a boxed short 25 yields 25. A null member, a null
            // value or any other type, such as a long or a string, yields iDefaultValue.
            int iWidth = iDefaultValue;
            if (vem != null && vem.Value != null)
            {
                if (vem.Value is int)
                {
                    iWidth = (int)vem.Value;
                }
                else if (vem.Value is short)
                {
                    iWidth = (short)vem.Value;
                }
            }

            return iWidth;
        }

        /// <summary>
        /// Liefert den Pfad zur Breite einer Spalte.
        /// </summary>
        /// <param name="iColIndex">Index der betreffenden Spalte.</param>
        /// <returns>
        /// Pfad zur Breite der betreffenden Spalte.
        /// </returns>
        protected string GetColumnWidthPath(int iColIndex)
        {
            // Example: column 1 gives "Columns.Column.[1].Width", using the same index format as
            // the column root paths.
            System.Text.StringBuilder sbPath = new System.Text.StringBuilder();
            sbPath.Append("Columns.Column.[")
                .Append(iColIndex)
                .Append("].Width");
            return sbPath.ToString();
        }

        protected Pen GetDottedLinePen()
        {
            return LINE_PEN;
        }

        protected void ShowWaitCursor(bool bShow)
        {
            // Acts on the currently active form only; with no active form the call does nothing.
            if (Form.ActiveForm != null)
            {
                if (bShow)
                {
                    Form.ActiveForm.Cursor = Cursors.WaitCursor;
                }
                else
                {
                    Form.ActiveForm.Cursor = Cursors.Default;
                }
            }
        }

        protected int RowHeaderWidth
        {
            get
            {
                // Returns a non-zero width only if the show-row-header path is set, its member
                // holds boolean true and the width path is also set. The width is read with
                // GetIntValue, defaulting to 0.
                int iRowHeaderWidth = 0;
                string stShowRowHeaderPath = _visualTableElem.PathShowRowHeader;
                if (!string.IsNullOrEmpty(stShowRowHeaderPath))
                {
                    IVisualElemMember showRowHeaderMember = _owner.GetVisualElemMember(stShowRowHeaderPath);
                    if (showRowHeaderMember != null &&
                        showRowHeaderMember.Value != null &&
                        showRowHeaderMember.Value is bool &&
                        ((bool)showRowHeaderMember.Value) == true)
                    {
                        string stRowHeaderWidthPath = _visualTableElem.PathRowHeaderWidth;
                        if (!string.IsNullOrEmpty(stRowHeaderWidthPath))
                        {
                            // The variable is reused here to hold the width member, not the show
                            // flag.
                            showRowHeaderMember = _owner.GetVisualElemMember(stRowHeaderWidthPath);

                            iRowHeaderWidth = GetIntValue(showRowHeaderMember, 0);
                        }
                    }
                }

                return iRowHeaderWidth;
            }
        }

        #region IVisualElemEditHandler Members
        public abstract bool IsClickedToModify(int x, int y);
  
        public abstract Cursor GetCursor(int x, int y, ref CursorState csState);

        public abstract IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed);

        public abstract IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed);

        public abstract IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed);

        public abstract bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        public abstract bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        #endregion
        #region IVisualElemPaintHandler Members

        public abstract void DoAdditionalPainting(Graphics graphics);

        #endregion
    }

    /// <summary>
    /// Spaltenkonfiguration, die aus Konfigurationspfaden und Werten besteht.
    /// Zusätzlich können Inputs enthalten sein, um auch die Templates umkopieren zu können.
    /// </summary>
    internal sealed class ColumnConfiguration
    {
        /// <summary>
        /// _inputs and _complexInputs are filled only when a template is read. _configuration maps
        /// relative paths to member values.
        /// </summary>
        private Hashtable _inputs;
        private Hashtable _complexInputs;
        private Hashtable _configuration = new Hashtable();

        /// <summary>
        /// Spaltenindex der ursprünglichen Spalte, aus der die Konfiguration gelesen wurde.
        /// </summary>
        private int _iSourceColumnIndex = 0;

        internal ColumnConfiguration(int iSourceColumnIndex)
        {
            _iSourceColumnIndex = iSourceColumnIndex;
        }

        /// <summary>
        /// Fügt der Spaltenkonfiguration einen Konfigurationseintrag hinzu.
        /// </summary>
        /// <param name="stPath">Konfigurationspfad.</param>
        /// <param name="value">Wert.</param>
        internal void AddConfigurationItem(string stPath, object value)
        {
            // The first value stored for a path wins; later adds for the same path are ignored.
            if (!_configuration.ContainsKey(stPath))
            {
                _configuration.Add(stPath, value);
            }
        }

        internal void SetConfigurationItem(string stPath, object value)
        {
            // Unlike AddConfigurationItem, this replaces an existing value by removing the key
            // first.
            if (_configuration.ContainsKey(stPath))
            {
                _configuration.Remove(stPath);
            }
            AddConfigurationItem(stPath, value);
        }

        /// <summary>
        /// Liefert alle Konfigurationspfade als ICollection von Strings.
        /// </summary>
        /// <returns>Alle Pfade zu den Memberwerten als ICollection von Strings.</returns>
        internal ICollection GetPaths()
        {
            // Returns the live key collection. Changing the configuration while enumerating it
            // makes the enumerator throw.
            return _configuration.Keys;
        }

        /// <summary>
        /// Liefert den Wert zu einem Konfigurationspfad.
        /// </summary>
        /// <param name="stPath">Konfigurationspfad.</param>
        /// <returns>Koniguirationswert <code>null</code> kann bedeuten, dass der Eintrag noch
        /// nicht exisitert.</returns>
        internal object GetValue(string stPath)
        {
            // The Hashtable indexer returns null for a missing key, so a missing path and a stored
            // null look the same.
            return _configuration[stPath];
        }

        internal bool IsTemplateSelected()
        {
            bool bIsSelected = false;
            // The key is column-relative, as ColumnReadAction stores it after cutting the root
            // path. The method is true only when the stored value is boxed bool true.
            string stPath = ".UseTemplate";
            if (_configuration.ContainsKey(stPath))
            {
                object val = _configuration[stPath];
                bIsSelected = (val != null && val is bool
                    && (bool)val == true);
            }
            return bIsSelected;
        }

        /// <summary>
        /// Passed by reference from the source template container to the target container during a
        /// template copy; it is not copied.
        /// </summary>
        internal Hashtable Inputs
        {
            get
            {
                return _inputs;
            }

            set
            {
                _inputs = value;
            }
        }

        internal Hashtable ComplexInputs
        {
            get
            {
                return _complexInputs;
            }

            set
            {
                _complexInputs = value;
            }
        }
        
        public override string ToString()
        {
            return String.Format("ColumnConfiguration of column {0} ",
                _iSourceColumnIndex);
        }
     }

    /// <summary>
    /// Aktion, um eine Spalte zu kopieren.
    /// </summary>
    internal sealed class ColumnCopyAction : AbstractColumnAction
    {
        private int _iSourceIndex = 0;
        private int _iTargetIndex = 0;

        internal ColumnCopyAction(int iSourceIndex, int iTargetIndex)
        {
            _iSourceIndex = iSourceIndex;
            _iTargetIndex = iTargetIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // Read from the source column, then write to the target column, which first clears the
            // target's members. If the source column does not resolve, the read yields an empty
            // configuration, so the target is only cleared. The incoming configuration is returned
            // untouched.
            ColumnReadAction columnReadAction = new ColumnReadAction(_iSourceIndex);
            ColumnWriteAction columnWriteAction = new ColumnWriteAction(_iTargetIndex);

            ColumnConfiguration columnConfigurationSource = columnReadAction.Execute(owner, null, newSubelements);
            columnWriteAction.Execute(owner, columnConfigurationSource, newSubelements);
            
            return columnConfiguration;
        }

        public override string ToString()
        {
            return String.Format("ColumnCopyAction: Copy column {0} to column {1}",
                _iSourceIndex, _iTargetIndex);
        }
    }

    /// <summary>
    /// Liest die Konfiguration zu Spalte mit SpaltenIndex in die HL-Datenstruktur des
    /// UV-Elements. Wird zum Kopieren von Spalten in neue Indizes benutzt.
    /// </summary>
    internal sealed class ColumnReadAction : AbstractColumnAction
    {
        private int _iSourceIndex = 0;

        internal ColumnReadAction(int iSourceIndex)
        {
            _iSourceIndex = iSourceIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // The cut length is the column root's path length, so keys start with "." (for example
            // ".Width") and can be appended to any other column root. A missing column yields an
            // empty configuration, not null.
            ColumnConfiguration columnConfigurationSource =
                new ColumnConfiguration(_iSourceIndex);

            ITypeNode typeNodeColumn = GetColumnRootNode(owner, _iSourceIndex);
            if (typeNodeColumn != null)
            {
                string stColumnPath = typeNodeColumn.CompletePath;
                int iColumnPathLength = stColumnPath.Length;

                ReadConfiguration(typeNodeColumn, owner, columnConfigurationSource, iColumnPathLength);
            }

            return columnConfigurationSource;
        }

        public override string ToString()
        {
            return String.Format("ColumnReadAction: Read column {0}",
                _iSourceIndex);
        }
    }

    /// <summary>
    /// Aktion, um ein ColumnTemplate zu kopieren.
    /// </summary>
    internal sealed class ColumnTemplateCopyAction : AbstractColumnAction
    {
        private int _iSourceIndex = 0;
        private int _iTargetIndex = 0;

        internal ColumnTemplateCopyAction(int iSourceIndex, int iTargetIndex)
        {
            _iSourceIndex = iSourceIndex;
            _iTargetIndex = iTargetIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // Same read-then-write chain as ColumnCopyAction, applied to template subelements. The
            // write step registers the target template in newSubelements.
            ColumnTemplateReadAction columnTemplateReadAction = new ColumnTemplateReadAction(_iSourceIndex);
            ColumnTemplateWriteAction columnTemplateWriteAction = new ColumnTemplateWriteAction(_iTargetIndex);

            ColumnConfiguration columnConfigurationSource = columnTemplateReadAction.Execute(owner, null, newSubelements);
            columnTemplateWriteAction.Execute(owner, columnConfigurationSource, newSubelements);

            return columnConfiguration;
        }

        public override string ToString()
        {
            return String.Format("ColumnTemplateCopyAction: Copy column {0} to column {1}",
                _iSourceIndex, _iTargetIndex);
        }
    }

    /// <summary>
    /// Liest die Konfiguration eines Templates zu Spalte mit SpaltenIndex in die HL-Datenstruktur des
    /// UV-Elements. Wird zum Kopieren von Spalten in neue Indizes benutzt.
    /// </summary>
    internal sealed class ColumnTemplateReadAction : AbstractColumnAction
    {
        private int _iSourceIndex = 0;

        internal ColumnTemplateReadAction(int iSourceIndex)
        {
            _iSourceIndex = iSourceIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            ColumnConfiguration columnConfigurationSource =
                new ColumnConfiguration(_iSourceIndex);

            // A column without a template subelement yields an empty configuration whose Inputs
            // and ComplexInputs are null.
            string stTemplateKey = GetTemplateKey(_iSourceIndex);
            GenericVisualElem templateContainer = owner.GetSubelement(stTemplateKey);
            if (templateContainer != null)
            {
                string stTemplateContainerKey = stTemplateKey + ".";
                // Example for column 0: the prefix "Columns.Column.[0].Template." has length 28. A
                // node "m_StaticTexts.pstText" is looked up under the full prefixed path but
                // stored as "m_StaticTexts.pstText". The prefix therefore only affects the lookup
                // and the fallback Id, not the key.
                int iTemplateContainerPathLength = stTemplateContainerKey.Length;

                ITypeNode[] typeNodeContainer = templateContainer.DescriptionTree.TypeNodes;
                if (typeNodeContainer != null && typeNodeContainer.Length > 0)
                {
                    // Every root node of the container's tree is read, each adding its whole
                    // subtree into the same configuration.
                    for (int iRootNode = 0; iRootNode < typeNodeContainer.Length; ++iRootNode)
                    {
                        ReadConfiguration(typeNodeContainer[iRootNode], templateContainer, columnConfigurationSource,
                            stTemplateContainerKey, iTemplateContainerPathLength);
                    }
                }

                // The inputs are carried along so the write step can give them to the new
                // container.
                columnConfigurationSource.Inputs = templateContainer.ConfiguredInputs;
                columnConfigurationSource.ComplexInputs = templateContainer.AllComplexInputs;
            }

            return columnConfigurationSource;
        }

        public override string ToString()
        {
            return String.Format("ColumnTemplateReadAction: Read column {0}",
                _iSourceIndex);
        }
    }

    /// <summary>
    /// Schreibt die Konfiguration in die HL-Datenstruktur des Owners.
    /// Wird zum Kopieren von Spalten in andere Spalten mit bestehender Konfiguration benutzt.
    /// </summary>
    internal sealed class ColumnWriteAction : AbstractColumnAction
    {
        private int _iTargetIndex = 0;
        /// <summary>
        /// Optional configuration fixed at construction; when set, it replaces the configuration
        /// passed to Execute.
        /// </summary>
        private ColumnConfiguration _columnConfiguration = null;

        internal ColumnWriteAction(int iTargetIndex)
        {
            _iTargetIndex = iTargetIndex;
        }

        internal ColumnWriteAction(int iTargetIndex, ColumnConfiguration columnConfiguration)
        {
            _iTargetIndex = iTargetIndex;
            _columnConfiguration = columnConfiguration;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            if (_columnConfiguration != null)
            {
                columnConfiguration = _columnConfiguration;
            }

            // The target's existing members are removed before writing, so entries absent from the
            // new configuration do not survive from the old column.
            DeleteExistingConfiguration(owner, _iTargetIndex);

            ITypeNode typeNodeRoot = GetColumnRootNode(owner, _iTargetIndex);
            
            if (typeNodeRoot != null)
            {
                string stColumnPath = typeNodeRoot.CompletePath;
                WriteColumnConfiguration(stColumnPath, owner, columnConfiguration);
            }

            return null;
        }

        public override string ToString()
        {
            return String.Format("ColumnWriteAction: Write column {0}",
                _iTargetIndex);
        }
    }

    /// <summary>
    /// Schreibt die Konfiguration für Spalten mit selektiertem ColumnTemplate
    /// in die HL-Datenstruktur des Owners. Erzeugt neue Subelemente für die Templates.
    /// </summary>
    internal sealed class ColumnTemplateWriteAction : AbstractColumnAction
    {
        private int _iTargetIndex = 0;
        private ColumnConfiguration _columnConfiguration = null;

        internal ColumnTemplateWriteAction(int iTargetIndex)
        {
            _iTargetIndex = iTargetIndex;
        }

        internal ColumnTemplateWriteAction(int iTargetIndex, ColumnConfiguration columnConfiguration)
        {
            _iTargetIndex = iTargetIndex;
            _columnConfiguration = columnConfiguration;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            if (_columnConfiguration != null)
            {
                columnConfiguration = _columnConfiguration;
            }

            // An existing template subelement is reused after all its members are deleted;
            // otherwise a new one is created with an empty GUID. Either way the result holds only
            // the written configuration.
            string stTemplateKey = GetTemplateKey(_iTargetIndex);
            string stTemplateContainerKey = stTemplateKey + ".";

            GenericVisualElem templateContainer = owner.GetSubelement(stTemplateKey);
            if (templateContainer == null)
            {
                templateContainer = TreeBuilder.Instance.CreateTemplateSubelement(Guid.Empty, stTemplateKey);
            }
            else
            {
                templateContainer.DeleteVisualElemMembers();
            }
            
            // Writes into the template container, not the owner, using the "<template key>."
            // prefix to rebuild full paths from container-relative keys.
            WriteColumnConfiguration(stTemplateContainerKey, templateContainer, columnConfiguration);

            templateContainer.ConfiguredInputs = columnConfiguration.Inputs;
            templateContainer.AllComplexInputs = columnConfiguration.ComplexInputs;

            // The property tree is built only after the members and inputs are set, so it reflects
            // the written state.
            templateContainer.CreatePropertyTree();
            // Hashtable.Add throws if newSubelements already holds this key, so each target index
            // can be written once per table.
            newSubelements.Add(stTemplateKey, templateContainer);

            return columnConfiguration;
        }

        public override string ToString()
        {
            return String.Format("ColumnTemplateWriteAction: Write column {0}",
                _iTargetIndex);
        }
    }

    /// <summary>
    /// Aktion, um eine neue Spalte ohne Input-Konfiguration an den Spaltenarray anzuhängen.
    /// </summary>
    internal sealed class ColumnAppendAction : AbstractColumnAction
    {
        private int _iTargetIndex = 0;

        internal ColumnAppendAction(int iTargetIndex)
        {
            _iTargetIndex = iTargetIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // Without a "Columns" dynamic array of the expected shape, nothing happens.
            IDynamicArrayNode dynamicColumnRootNode = GetColumnsNode(owner);
            if (dynamicColumnRootNode != null)
            {
                // Dynamische Knoten hinzufügen
                dynamicColumnRootNode.AddChild();

                // The configuration goes to the column at _iTargetIndex. The delegate is told
                // about the array's last child, the one just added. The two are the same column
                // when the target index equals the column count before the append (for example 3
                // columns, target 3). If the target root is not found, the child stays added but
                // the delegate is not notified and nothing is written.
                ITypeNode typeNodeRoot = GetColumnRootNode(owner, _iTargetIndex);
                if (typeNodeRoot != null)
                {
                    string stColumnPath = typeNodeRoot.CompletePath;

                    IVisualElemDelegate2 visualElemDelegate2 = owner.ElemDelegate as IVisualElemDelegate2;
                    if (visualElemDelegate2 != null)
                    {
                        int iCount = dynamicColumnRootNode.ChildCount;
                        ITypeNode newChild = dynamicColumnRootNode.GetChild(iCount - 1);

                        visualElemDelegate2.DynamicArrayChildInserted(owner, dynamicColumnRootNode, newChild);
                    }

                    WriteColumnConfiguration(stColumnPath, owner, columnConfiguration);
                }
            }
            
            return null;
        }

        public override string ToString()
        {
            return String.Format("ColumnAppendAction: Append column {0}",
                _iTargetIndex);
        }
    }

    /// <summary>
    /// Aktion, um ein Spalten-Template für eine Spalte zu setzen.
    /// </summary>
    internal sealed class ColumnTemplateCreateAction : AbstractColumnAction
    {
        private int _iTargetIndex = 0;

        internal ColumnTemplateCreateAction(int iTargetIndex)
        {
            _iTargetIndex = iTargetIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            string stTemplateKey = GetTemplateKey(_iTargetIndex);

            // Always creates a fresh subelement, even if one already exists. Registering it throws
            // if newSubelements already contains the key.
            GenericVisualElem templateContainer = TreeBuilder.Instance.CreateTemplateSubelement(Guid.Empty, stTemplateKey);
            newSubelements.Add(stTemplateKey, templateContainer);

            string stTemplateContainerKey = GetTemplateKey(_iTargetIndex) + ".";

            WriteColumnConfiguration(stTemplateContainerKey, templateContainer, columnConfiguration);
            return null;
        }

        public override string ToString()
        {
            return String.Format("ColumnTemplateCreateAction: Create column {0}",
                _iTargetIndex);
        }
    }

    /// <summary>
    /// Aktion, um eine Spalte aus dem Spaltenarray zu löschen.
    /// </summary>
    internal sealed class ColumnDeleteAction : AbstractColumnAction
    {
        private int _iDeleteIndex = 0;

        internal ColumnDeleteAction(int iDeleteIndex)
        {
            _iDeleteIndex = iDeleteIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // Members are deleted while the column node still exists, because
            // DeleteExistingConfiguration finds them through that node. Only then is the array
            // child removed and the delegate told the removed index.
            IDynamicArrayNode dynamicColumnRootNode = GetColumnsNode(owner);
            if (dynamicColumnRootNode != null)
            {
                DeleteExistingConfiguration(owner, _iDeleteIndex);

                dynamicColumnRootNode = GetColumnsNode(owner);
                dynamicColumnRootNode.RemoveChild(_iDeleteIndex);

                IVisualElemDelegate2 visualElemDelegate2 = owner.ElemDelegate as IVisualElemDelegate2;
                if (visualElemDelegate2 != null)
                {
                    visualElemDelegate2.DynamicArrayChildDeleted(owner, dynamicColumnRootNode, _iDeleteIndex);
                }
            }
            return null;
        }

        public override string ToString()
        {
            return String.Format("ColumnDeleteAction: Delete column {0}",
                _iDeleteIndex);
        }
    }

    /// <summary>
    /// Aktion, um ein Spalten-Template einer Spalte zu löschen.
    /// </summary>
    internal sealed class ColumnTemplateDeleteAction : AbstractColumnAction
    {
        private int _iDeleteIndex = 0;

        internal ColumnTemplateDeleteAction(int iDeleteIndex)
        {
            _iDeleteIndex = iDeleteIndex;
        }

        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            string stTemplateKey = GetTemplateKey(_iDeleteIndex);

            // Only the subelement entry is removed; Hashtable.Remove ignores a missing key. The
            // column's own members in the owner are left as they are.
            Hashtable htOwnerSubelements = owner.GetSubElementsHashtable();
            htOwnerSubelements.Remove(stTemplateKey);

            return null;
        }

        public override string ToString()
        {
            return String.Format("ColumnTemplateDeleteAction: Delete column {0}",
                _iDeleteIndex);
        }
    }
}
