using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Vim25Api;
using vSphereDataCollector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace vSphereDataCollector.Tests
{
    /// <summary>
    /// Drives FormMain as a user does: type into the logon fields, click a button, read txtOutput.
    /// The hosts are the stand-in's files hosts/localhost.txt and hosts/lab.txt.
    /// </summary>
    public class FormMainTests
    {
        internal static FormMain Open()
        {
            FormMain form = new FormMain();
            // Show raises Load before the form first appears, so whatever FormMain does on load
            // has run before a test reads its fields.
            form.Show();
            return form;
        }

        internal static FormMain LogOn(string host, string user, string password)
        {
            FormMain form = Open();
            Find<TextBox>(form, "txtHostName").Text = host;
            Find<TextBox>(form, "txtUserName").Text = user;
            Find<TextBox>(form, "txtPassword").Text = password;
            Click(form, "btnLogon");
            return form;
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            // Controls.Find with true also searches nested containers; if no control has the name,
            // [0] throws IndexOutOfRangeException, and a control of another type fails the cast.
            return (T)form.Controls.Find(name, true)[0];
        }

        internal static string Click(Form form, string button)
        {
            // PerformClick runs the Click handler on this thread, so txtOutput is read only after
            // the handler has finished.
            Find<Button>(form, button).PerformClick();
            return Find<TextBox>(form, "txtOutput").Text;
        }

        internal static EsxDataCollector Collector(FormMain form)
        {
            // GetField looks the field up by its name, so renaming esxSvcConnection makes GetField
            // return null and this line throw NullReferenceException.
            return (EsxDataCollector)typeof(FormMain)
                .GetField("esxSvcConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Clicks the button while a timer closes each dialog that it opens, and returns their
        /// captions. From the third dialog on the form's collector is dropped, so that a loop of
        /// dialogs ends in an exception instead of running on.
        /// </summary>
        internal static List<string> ClickThroughDialogs(FormMain form, string button)
        {
            List<string> captions = new List<string>();
            // This is the Windows Forms timer, whose ticks run on this thread through the message
            // loop; a modal dialog runs that loop, which lets a tick close the dialog while Click
            // is still inside the handler.
            Timer closer = new Timer();
            closer.Interval = 100;
            closer.Tick += delegate
            {
                // The forms are copied to a list first, because closing one removes it from
                // OpenForms while the loop is still running over them.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open != form)
                    {
                        captions.Add(open.Text);
                        // With three captions recorded (Count 3 > 2), the collector field is set
                        // to null, so the handler's next use of it throws instead of opening
                        // another dialog.
                        if (captions.Count > 2)
                        {
                            typeof(FormMain).GetField("esxSvcConnection", BindingFlags.NonPublic | BindingFlags.Instance)
                                .SetValue(form, null);
                        }
                        open.Close();
                    }
                }
            };
            closer.Start();
            try
            {
                Click(form, button);
            }
            finally
            {
                // The timer is stopped even when the click throws, so that it does not go on
                // closing forms in later tests.
                closer.Stop();
            }
            return captions;
        }

        [Fact]
        public void StartOpensTheWindowWithTheLogonFieldsFilled()
        {
            using (FormMain form = Open())
            {
                Assert.Equal("vSphere Data Collector", form.Text);
                Assert.Equal("203.0.113.10", Find<TextBox>(form, "txtHostName").Text);
                Assert.Equal("root", Find<TextBox>(form, "txtUserName").Text);
                Assert.Equal("YOUR_PASSWORD", Find<TextBox>(form, "txtPassword").Text);
            }
        }

        [Fact]
        public void LogonSaysConnectedAndRootFolderNameFollows()
        {
            using (FormMain form = LogOn("localhost", "root", "s3cret"))
            {
                Assert.Equal("You are now connected to host localhost", Find<TextBox>(form, "txtOutput").Text);
                Assert.Equal("Datacenters", Click(form, "btnGetRootFolderName"));
            }
        }

        [Fact]
        public void FailedLogonIsNotReportedAsConnectedAndQueriesWaitForLogon()
        {
            using (FormMain form = Open())
            {
                // Before any logon, a query leaves txtOutput empty rather than throwing.
                Assert.Equal("", Click(form, "btnGetRootFolderName"));
                Find<TextBox>(form, "txtHostName").Text = "localhost";
                Find<TextBox>(form, "txtPassword").Text = "wrong";
                Assert.Equal(new[] { "Error", "Error" }, ClickThroughDialogs(form, "btnLogon"));
                Assert.Equal("", Find<TextBox>(form, "txtOutput").Text);
                Assert.Equal(EsxDataCollector.ConnectionState.Disconnected, Collector(form).State);
                Assert.Equal("", Click(form, "btnGetRootFolderName"));
            }
        }

        [Fact]
        public void LogoutLogsOutTheSessionThatLogonOpened()
        {
            using (FormMain form = LogOn("localhost", "root", "s3cret"))
            {
                EsxDataCollector collector = Collector(form);
                VimService service = collector.Service;

                Assert.Equal(new[] { "Successful disconnection" }, ClickThroughDialogs(form, "btnLogout"));
                Assert.Equal(EsxDataCollector.ConnectionState.Disconnected, collector.State);
                Assert.Throws<System.Web.Services.Protocols.SoapException>(
                    () => service.CurrentTime(collector.ServiceRef));
            }
        }

        [Fact]
        public void DatacenterNameNeedsExactlyOneDatacenter()
        {
            using (FormMain form = LogOn("localhost", "root", "s3cret"))
            {
                Assert.Equal("ha-datacenter", Click(form, "btnGetDatacenterName"));
            }
            using (FormMain form = LogOn("lab", "admin", "lab-pass"))
            {
                // The lab host has two datacenters, so the call fails with the length-check
                // message instead of returning a name.
                Exception e = Assert.ThrowsAny<Exception>(() => Click(form, "btnGetDatacenterName"));
                Assert.Contains("has length 2 while the expected length is 1", e.Message);
            }
        }

        [Fact]
        public void HostFolderNamesAndDatacenterMorsListEveryDatacenter()
        {
            using (FormMain form = LogOn("lab", "admin", "lab-pass"))
            {
                // Every name is followed by "; ", including the last.
                Assert.Equal("eastHosts; westHosts; ", Click(form, "btnGetHostFolderName"));
                Assert.Equal("dc-1; dc-2; ", Click(form, "btnGetDatacenterMors"));
            }
        }

        [Fact]
        public void HostFolderNameOfOneDatacenter()
        {
            using (FormMain form = LogOn("lab", "admin", "lab-pass"))
            {
                ManagedObjectReference west = new ManagedObjectReference();
                west.type = "Datacenter";
                west.Value = "dc-2";
                Assert.Equal("westHosts", Collector(form).getHostFolderName(west));
            }
        }
        [Fact]
        public void GetProcShowsEachMachinesCpuUsage()
        {
            using (FormMain form = LogOn("localhost", "root", "s3cret"))
            {
                // Each double is turned into text with the current culture's format, so the
                // expected text uses the same decimal separator as the running machine.
                Assert.Equal("\nName of VM: web01; Collected value: " + 25.34 + "\n" +
                             "\nName of VM: db01; Collected value: " + 7.8 + "\n" +
                             "\nName of VM: build01; Collected value: " + 0.15 + "\n",
                             Click(form, "btnGetProcessorUtilization"));
            }
        }

        [Fact]
        public void WorkloadDataGivesEachMachinesCpuUsageAndMinusOneWithoutReading()
        {
            using (FormMain form = LogOn("lab", "admin", "lab-pass"))
            {
                EsxDataCollector collector = Collector(form);
                collector.startWorkloadDataCollection("cpu", "usage");
                collector.getWorkloadData("cpu", "usage");
                VirtualMachine[] vms = collector.CurrentVirtualMachines;
                Assert.Equal(new[] { "app1", "idle1" }, vms.Select(vm => vm.Name));
                // idle1 has no cpu usage reading, so its CounterValue is -1, while app1 gets its
                // reading of 42.
                Assert.Equal(new[] { 42.0, -1 }, vms.Select(vm => vm.CounterValue));

                // Start Proc shows one dialog a pass; cancelling the first ends the passes.
                Assert.Equal(new[] { "" }, ClickThroughDialogs(form, "btnGetProcessorUtilization_Alt"));
                // After the one cancelled pass, the output holds both machines in the same format,
                // with -1 printed for idle1.
                Assert.Equal("\nName of VM: app1; Collected value: 42\n\nName of VM: idle1; Collected value: -1\n",
                             Find<TextBox>(form, "txtOutput").Text);
            }
        }
    }
}
