using System;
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
            return (T)form.Controls.Find(name, true)[0];
        }

        internal static string Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
            return Find<TextBox>(form, "txtOutput").Text;
        }

        internal static EsxDataCollector Collector(FormMain form)
        {
            return (EsxDataCollector)typeof(FormMain)
                .GetField("esxSvcConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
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
        public void LogoutLogsOutTheSessionThatLogonOpened()
        {
            using (FormMain form = LogOn("localhost", "root", "s3cret"))
            {
                EsxDataCollector collector = Collector(form);
                VimService service = collector.Service;
                string caption = null;
                Timer closer = new Timer();
                closer.Interval = 100;
                closer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (open != form)
                        {
                            caption = open.Text;
                            open.Close();
                        }
                    }
                };
                closer.Start();
                Click(form, "btnLogout");
                closer.Stop();

                Assert.Equal("Successful disconnection", caption);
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
                Exception e = Assert.ThrowsAny<Exception>(() => Click(form, "btnGetDatacenterName"));
                Assert.Contains("has length 2 while the expected length is 1", e.Message);
            }
        }

        [Fact]
        public void HostFolderNamesAndDatacenterMorsListEveryDatacenter()
        {
            using (FormMain form = LogOn("lab", "admin", "lab-pass"))
            {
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
                Assert.Equal(new[] { 42.0, -1 }, vms.Select(vm => vm.CounterValue));
            }
        }
    }
}
