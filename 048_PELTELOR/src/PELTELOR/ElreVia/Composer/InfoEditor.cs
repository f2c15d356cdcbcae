/*
 * Shows a module instance's metadata in a single ModuleInfoCtrl, paired with a factory that
 * creates this editor and offers it only for instances whose MetaData is not null. Reload asks the
 * getter delegate for the instance object and either fills or clears the control; no reference to
 * the instance is kept between calls. No standard commands are supported, and there is no real
 * selection: Select ignores its input and GetSelection always reports position 0 with length 0.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
     [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_information.htm")]
     public partial class InfoEditor : UserControl, IModuleInstanceSubeditor
     {
          public InfoEditor()
          {
               InitializeComponent();
          }

          #region Edit


          public void Reload(
               GetModuleInstanceObj getObj,
               GetToplevelInstances getToplevel)
          {
               // Called with false, as the other read paths in these editors do; only
               // RefNode.WriteValue passes true.
               IModuleInstanceObject mio = getObj(false);

               // The factory's IsVisible already hides this editor when MetaData is null, but
               // Reload still handles that case by clearing the control so data from an earlier
               // instance does not stay on screen.
               if (mio.MetaData != null)
                    m_mic.FillInfo(mio.MetaData);
               else
                    m_mic.ClearInfo();
          }

          #endregion

          #region IModuleInstanceSubeditor

          public Control Control
          {
               get { return this; }
          }

          public bool CanExecuteStandardCommand(Guid commandGuid)
          {
               return false;
          }

          public void ExecuteStandardCommand(Guid commandGuid)
          {
               // CanExecuteStandardCommand returns false for every command, so a caller reaching
               // this point has skipped that check.
               throw new InvalidOperationException("Not supported.");
          }

          public void Select(uint uiPosition, int nLength)
          {
          }

          public void GetSelection(
               out uint uiPosition,
               out int nLength)
          {
               uiPosition = 0;
               nLength = 0;
          }

          #endregion

          protected override void Dispose(bool disposing)
          {
               if (disposing && (components != null))
               {
                    components.Dispose();
               }
               base.Dispose(disposing);
          }
     }

     internal class InfoEditorFactory : IModuleInstanceSubeditorFactory
     {
          #region IModuleInstanceSubeditorFactory Members

          public Guid SubeditorGuid
          {
               // A new Guid is built on each read, but from the same constant text, so comparisons
               // by value always match.
               get { return new Guid("{90009602-CAF6-4090-97E8-301253F03B8F}"); }
          }

          public string GetDisplayName(IModuleInstanceObject mio)
          {
               return Strings.SubEd_Inf_DisplayName;
          }

          public bool IsVisible(IModuleInstanceObject mio)
          {
               return mio.MetaData != null;
          }

          public IModuleInstanceSubeditor Create()
          {
               return new InfoEditor();
          }

          public string GetPositionText(
               IModuleInstanceObject mio,
               UInt32 uiPosition)
          {
               // Every position yields the same text, since this editor has no addressable items.
               return GetDisplayName(mio);
          }

          public int ComparePositions(
               UInt32 uiPosition1,
               UInt32 uiPosition2)
          {
               return uiPosition1.CompareTo(uiPosition2);
          }

          #endregion
     }
}
