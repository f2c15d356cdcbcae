/*
 * Creates single-line text editor controls with IntelliSense and can dock one into a panel. A
 * private Helper owns each control, gives it the input assistant categories and registers a
 * callback that supplies completion entries. When nothing has been typed, the entries are
 * top-level names from the categories. When an access path has been typed, they are its
 * sub-elements from the language model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;



namespace PELTELOR.ElreVia.VisualEditor {
    internal static class IntellisenseUtils {

        internal static ISingleLineIECTextEditor CreateIntellisenseControl(int projectHandle, Guid objectGuid,
                    IInputAssistantCategory[] categories) {
            // A new Helper per control carries the project, object and categories that its
            // callback needs.
            Helper helper = new Helper(projectHandle, objectGuid, categories);
            return helper.Control;
        }

        internal static ISingleLineIECTextEditor FillWithIntellisenseControl(Panel panel, int projectHandle, Guid objectGuid,
                    IInputAssistantCategory[] categories) {
            
            Debug.Assert(panel != null, "panel != null");

            ISingleLineIECTextEditor ret = CreateIntellisenseControl(projectHandle, objectGuid, categories);
            
            // The control is added to the panel before it is docked. The top padding leaves a
            // one-pixel gap above the editor, which fills the rest of the panel.
            panel.Controls.Add(ret.Control);
            panel.DockPadding.Top = 1;
            ret.Control.Dock = DockStyle.Fill;
            return ret;
        }


        class Helper {
            int _projectHandle;
            Guid _objectGuid;
            IInputAssistantCategory[] _categories;
            ISingleLineIECTextEditor _control;
            
            internal Helper(int projectHandle, Guid objectGuid, IInputAssistantCategory[] categories) {
                _projectHandle = projectHandle;
                _objectGuid = objectGuid;
                _categories = categories;

                _control = (ISingleLineIECTextEditor)ComponentManager.Singleton.CreateInstance(Guids.SingleLineIECTextEditor);
                _control.InputAssistantCategories = _categories;
                _control.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
            }

            internal ISingleLineIECTextEditor Control {
                get { return _control; }
            }


            /// <summary>
            /// bIncludeKeywordsIfAppropriate is false on every path. With an access path, all three
            /// arrays stay null when the lookup returns no identifiers.
            /// </summary>
            private void EditorIntelliSenseItemsCallback(string stAccessPath,
                        out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
                icons = null;
                texts = null;
                descriptions = null;
                bIncludeKeywordsIfAppropriate = false;

                // A null or whitespace-only path lists only the first segment of each selectable
                // item's qualified name.
                if (stAccessPath == null || stAccessPath.Trim().Length == 0) {

                    Dictionary<string, IInputAssistantItem> ht = new Dictionary<string, IInputAssistantItem>();

                    foreach (IInputAssistantCategory category in _categories) {
                        IInputAssistantItem[] items = category.GetItems(false, _projectHandle, _objectGuid);
                        if (items != null) {
                            foreach (IInputAssistantItem item in items) {
                                if (item.Selectable) {
                                    // Items named GVL.a and GVL.b collapse into one entry, GVL.
                                    // The dictionary keeps the item seen last, and that item's
                                    // icon is the one shown.
                                    int i = item.QualifiedName.IndexOf('.');
                                    string stItem = i >= 0 ? item.QualifiedName.Substring(0, i) : item.QualifiedName;                                    
                                    ht[stItem] = item;
                                }
                            }
                        }
                    }

                    int nCount = ht.Count;

                    int nIndex = 0;
                    // All three arrays get one slot per distinct name, filled in dictionary
                    // enumeration order, with empty descriptions.
                    icons = new Icon[nCount];
                    texts = new string[nCount];
                    descriptions = new string[nCount];

                    foreach (KeyValuePair<string, IInputAssistantItem> pair in ht) {
                        string stName = pair.Key;
                        IInputAssistantItem item = pair.Value;
                        icons[nIndex] = item.Icon;
                        texts[nIndex] = stName;
                        descriptions[nIndex] = String.Empty;
                        nIndex++;
                    }
                }
                else {
                    // With a path, sub-elements are looked up recursively in the precompile
                    // context of Guid.Empty, relative to the edited object. Only their names are
                    // returned, without icons or descriptions.
                    IPreCompileContext context = SystemInstances.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                    bool bCompleted;
                    IIdentifierInfo[] identifierInfos = context.FindSubelements(_objectGuid, stAccessPath,
                                FindSubelementsFlags.Recursive
                                    |FindSubelementsFlags.IncludeCanonicalNames
                                    |FindSubelementsFlags.JumpIntoOverridden,
                                out bCompleted);
                    if (identifierInfos != null) {
                        icons = new Icon[identifierInfos.Length];
                        texts = new string[identifierInfos.Length];
                        descriptions = new string[identifierInfos.Length];
                        for (int i = 0; i < identifierInfos.Length; i++) {
                            icons[i] = null;
                            texts[i] = identifierInfos[i].Name;
                            descriptions[i] = String.Empty;
                        }
                    }
                }
            }
        }
    }
}
