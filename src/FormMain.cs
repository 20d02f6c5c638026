/*
 * Provides a Windows Forms window that logs on to a host and runs test queries, writing each
 * result into the output text box. The logon handler creates an EsxDataCollector and stores it in
 * a single field that every other handler shares. Query handlers return early until that collector
 * and its Service exist. Each query either joins a string array into one line or formats one line
 * per virtual machine from performance data. The alternate processor handler starts a workload
 * collection once and then re-reads the data each time the user presses OK.
 */
using System;
using System.Windows.Forms;
using vSphereDataCollector.Properties;

namespace vSphereDataCollector
{    
    public partial class FormMain : Form
    {
        /// <summary>
        /// Set only by Logon. The query handlers below do nothing until it is connected.
        /// </summary>
        private EsxDataCollector esxSvcConnection;

        /// <summary>
        /// InitializeComponent creates the controls and attaches the Load and Click handlers, so it
        /// must run before any handler touches txtOutput or the logon boxes.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pre-filling the three logon boxes lets Logon be clicked straight away.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            //Initialize variables
            txtHostName.Text = "203.0.113.10";
            txtUserName.Text = "root";
            txtPassword.Text = "YOUR_PASSWORD";                        
        }        

        private void btnLogon_Click(object sender, EventArgs e)
        {
            // The texts are read at click time and passed on unchanged; empty boxes are not
            // checked here.
            string hostName = this.txtHostName.Text;
            string userName = this.txtUserName.Text;
            string password = this.txtPassword.Text;

            this.txtOutput.Clear();

            try
            {
                // The field is replaced before openConnection runs, so it holds the new instance
                // even when the connection attempt throws. The one it replaces is logged out first.
                if (esxSvcConnection != null) esxSvcConnection.disconnect();
                esxSvcConnection = new EsxDataCollector();
                esxSvcConnection.openConnection(hostName, userName, password);
                // This line is reached only when openConnection returns without throwing. On
                // failure the output box stays empty from the Clear above.
                txtOutput.Text = "You are now connected to host " + hostName;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during the execution of the logon command. \n" + "Error message is "
                    + ex.Message + "\n" + "To debug the error use the following stack trace "
                    + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            try
            {
                esxSvcConnection.disconnect();
                MessageBox.Show("You are now disconnected from the host.", "Successful disconnection",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during the execution of the logout command. \n" + "Error message is "
                    + ex.Message + "\n" + "To debug the error use the following stack trace "
                    + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnGetRootFolderName_Click(object sender, EventArgs e)
        {
            // Service is checked as well as the field, because a failed logon still leaves a new
            // collector in the field.
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            this.txtOutput.Text = this.esxSvcConnection.getRootFolderName();
        }        

        private void btnGetDatacenterName_Click(object sender, EventArgs e)
        {
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            this.txtOutput.Text = this.esxSvcConnection.getDatacenterName();
        }

        private void btnGetHostFolderName_Click(object sender, EventArgs e)
        {
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            // Each name is followed by "; ", so {"a", "b"} gives "a; b; " and an empty array
            // leaves the output box empty.
            string[] hosts = this.esxSvcConnection.getHostFolderNames();
            string hostString = "";

            foreach (String host in hosts)
            {
                hostString = hostString + host + "; "; 
            }
            this.txtOutput.Text = hostString;
        }

        private void btnGetDatacenterMors_Click(object sender, EventArgs e)
        {
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            string[] datacenters = this.esxSvcConnection.getDatacenterMorStrings();
            string datacenterString = "";

            foreach (String datacenter in datacenters)
            {
                datacenterString = datacenterString + datacenter + "; ";
            }
            this.txtOutput.Text = datacenterString;            
        }

        private void btnGetProcessorUtilization_Click(object sender, EventArgs e)
        {            
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            string groupName = "cpu";
            string counterName = "usage";
            // Each row of the returned table is one virtual machine, with column 0 as its name and
            // column 1 as the collected value. GetLength(0) is the row count, and each row adds a
            // newline, the name, "; ", the value and another newline.
            string[,] results = esxSvcConnection.getPerformanceData(groupName, counterName);

            String result = "";

            for (int i = 0; i < results.GetLength(0); i++)
            {
                result = result + "\n" + "Name of VM: " + results[i,0] + "; " +
                    "Collected value: " + results[i,1] + "\n";                        
            }

            this.txtOutput.Text = result;

        }

        private void btnGetProcessorUtilization_Alt_Click(object sender, EventArgs e)
        {            
            if (esxSvcConnection == null || esxSvcConnection.Service == null) return;
            String groupName = "cpu";
            String counterName = "usage";
            // The collection is started once before the loop. Each pass then calls getWorkloadData
            // and reads CurrentVirtualMachines for the name and CounterValue of every VM.
            esxSvcConnection.startWorkloadDataCollection(groupName, counterName);
            // Each pass waits on the modal MessageBox: OK runs the next collection, and Cancel
            // or closing the dialog ends the loop.
            while (true)
            {
                esxSvcConnection.getWorkloadData(groupName, counterName);
                VirtualMachine[] VMs = esxSvcConnection.CurrentVirtualMachines;

                String result = "";

                for (int i = 0; i < VMs.Length; i++)
                {
                    result = result + "\n" + "Name of VM: " + VMs[i].Name + "; " +
                        "Collected value: " + VMs[i].CounterValue + "\n";
                }

                this.txtOutput.Text = result;

                if (MessageBox.Show(txtOutput.Text, "", MessageBoxButtons.OKCancel) != DialogResult.OK) break;
            }
        }


    }
}
