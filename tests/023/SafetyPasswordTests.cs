/*
 * Drives the EL69xx project helper through two of its non-public handlers by reflection, with a
 * Windows Forms timer answering any modal dialog those handlers show. In the password test, the
 * user name and password index are seeded into fields and the login-finished handler is invoked.
 * That handler shows the password dialog; the timer fills the dialog in and clicks OK. The test
 * then reads the download record the handler queued. In the download test, StartLogin disables the
 * host control, and a diagnostic read response fed to the CoE handler must stop the download timer
 * and enable the control again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace Tests.P023
{
    /// <summary>The password change of a user of the safety terminal, and the end of a download to it.</summary>
    [Collection("Projects of the engine")]
    public class SafetyPasswordTests
    {
        [Fact]
        public void TheNewPasswordTypedTwiceIsWrittenAsTheUsersRecord()
        {
            SystemInstances.Engine.Initialize();
            var host = Tests.P089.Fake.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>("DeviceIdentification", new PELTELOR.ElreVia.DeviceObject.DeviceIdentificationData(4096, "Test", "1.0.0.0"));
            // The safety page's project helper, as its Reload creates it for an EL6900.
            var project = new EL69xxProject(new Control(), Guid.NewGuid(), host, EL69xx.EL6900);
            // The user name and the index of the password to change are set directly instead of by
            // a login; the dialog must show this user, and index 2 leads to the sub-index 3
            // asserted on the record.
            typeof(EL69xxProject).GetField("_stUser", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(project, "Operator");
            typeof(EL69xxProject).GetField("_byIndexPasswordToChange", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(project, (byte)2);
            // Starts as true, so the assertion below also fails if the tick never reached the
            // check.
            bool bOkWhileDiffering = true;
            // A Forms timer ticks on the UI thread, so it runs inside the modal loop of the dialog
            // the handler shows, polling every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                // Stopped before touching the dialog, so a later tick cannot fill it in again
                // while it closes.
                timer.Stop();
                Control[] boxes = new[] { "_user", "_password", "_confirm" }.Select(n => dialog.Controls.Find(n, true).Single()).ToArray();
                Assert.Equal("Operator", boxes[0].Text);
                boxes[1].Text = "Secret";
                // The confirmation differs by one letter, which must leave OK disabled.
                boxes[2].Text = "Secre";
                Button ok = (Button)dialog.Controls.Find("_ok", true).Single();
                bOkWhileDiffering = ok.Enabled;
                // Only once both boxes match does the click accept the dialog and let the invoked
                // handler return.
                boxes[2].Text = "Secret";
                ok.PerformClick();
            };
            timer.Start();
            // The call returns only after the tick has clicked OK. The handler also starts the
            // download timer, which is stopped right after so it cannot fire into later tests.
            typeof(EL69xxProject).GetMethod("ChangePasswordLoginFinished", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(project, new object[] { null });
            timer.Dispose();
            ((Timer)typeof(EL69xxProject).GetField("_DownloadTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(project)).Stop();

            Assert.False(bOkWhileDiffering);
            // Exactly one record must have been queued for download.
            var record = ((IEnumerable<object>)typeof(EL69xxProject).GetField("_liDownData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(project)).Cast<TwinCATSafetyData>().Single();
            Assert.Equal(3, record.bySubIndex);
            // Bytes 0 to 7 hold the user name; "Operator" fills all eight.
            Assert.Equal("Operator", Encoding.ASCII.GetString(record.byData, 0, 8));
            // Bytes 16 to 31 hold the MD5 hash of the password, taken from its bytes in the
            // system's default encoding.
            Assert.Equal(MD5.Create().ComputeHash(Encoding.Default.GetBytes("Secret")), record.byData.Skip(16).Take(16));
        }

        [Fact]
        public void ADiagnosticEntryReadDuringTheDownloadEndsItWithTheControlEnabledAgain()
        {
            SystemInstances.Engine.Initialize();
            var host = Tests.P089.Fake.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>("DeviceIdentification", new PELTELOR.ElreVia.DeviceObject.DeviceIdentificationData(4096, "Test", "1.0.0.0"));
            var control = new Control();
            var project = new EL69xxProject(control, Guid.NewGuid(), host, EL69xx.EL6910);
            // StartLogin disables the control for the time of the download.
            project.StartLogin();
            Assert.False(control.Enabled);
            // The device answers the read of its newest diagnostic entry, 0x10F3:06.
            var response = new ETCCoERequestResponse { bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE, uiIndex = 0x10F3, bySubIndex = 6, byData = new byte[16] };
            // The response is wrapped in an online service and a history handler, the form in
            // which the CoE handler receives finished services.
            var service = new ETCOnlineService(project.Services) { Service = response };
            typeof(EL69xxProject).GetMethod("CoEServiceFinished", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(project, new object[] { new HistoryAsyncHandler(service) });
            // The response must stop the download timer, not just end the read.
            Assert.False(((Timer)typeof(EL69xxProject).GetField("_DownloadTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(project)).Enabled);
            Assert.True(control.Enabled);
        }
    }
}
