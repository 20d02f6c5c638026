namespace vSphereDataCollector
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpbxLogon = new System.Windows.Forms.GroupBox();
            this.btnLogout = new System.Windows.Forms.Button();
            this.btnLogon = new System.Windows.Forms.Button();
            this.txtHostName = new System.Windows.Forms.TextBox();
            this.lblHostName = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.btnGetRootFolderName = new System.Windows.Forms.Button();
            this.grpBoxTestFunctions = new System.Windows.Forms.GroupBox();
            this.lblGetProcessorUtilization_Alt = new System.Windows.Forms.Label();
            this.btnGetProcessorUtilization_Alt = new System.Windows.Forms.Button();
            this.lblGetProcessorUtilization = new System.Windows.Forms.Label();
            this.btnGetProcessorUtilization = new System.Windows.Forms.Button();
            this.lblGetDatacenterMors = new System.Windows.Forms.Label();
            this.btnGetDatacenterMors = new System.Windows.Forms.Button();
            this.lblGetHostFolderName = new System.Windows.Forms.Label();
            this.btnGetHostFolderName = new System.Windows.Forms.Button();
            this.btnGetDatacenterName = new System.Windows.Forms.Button();
            this.lblDatacenterName = new System.Windows.Forms.Label();
            this.lblGetRootFolderName = new System.Windows.Forms.Label();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.grpbxLogon.SuspendLayout();
            this.grpBoxTestFunctions.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpbxLogon
            // 
            this.grpbxLogon.Controls.Add(this.btnLogout);
            this.grpbxLogon.Controls.Add(this.btnLogon);
            this.grpbxLogon.Controls.Add(this.txtHostName);
            this.grpbxLogon.Controls.Add(this.lblHostName);
            this.grpbxLogon.Controls.Add(this.txtPassword);
            this.grpbxLogon.Controls.Add(this.lblPassword);
            this.grpbxLogon.Controls.Add(this.txtUserName);
            this.grpbxLogon.Controls.Add(this.lblUserName);
            this.grpbxLogon.Location = new System.Drawing.Point(28, 41);
            this.grpbxLogon.Name = "grpbxLogon";
            this.grpbxLogon.Size = new System.Drawing.Size(237, 191);
            this.grpbxLogon.TabIndex = 0;
            this.grpbxLogon.TabStop = false;
            this.grpbxLogon.Text = "Write here your security credentials:";
            // 
            // btnLogout
            // 
            this.btnLogout.Location = new System.Drawing.Point(142, 149);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new System.Drawing.Size(75, 23);
            this.btnLogout.TabIndex = 5;
            this.btnLogout.Text = "Logout";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            // 
            // btnLogon
            // 
            this.btnLogon.Location = new System.Drawing.Point(43, 149);
            this.btnLogon.Name = "btnLogon";
            this.btnLogon.Size = new System.Drawing.Size(75, 23);
            this.btnLogon.TabIndex = 4;
            this.btnLogon.Text = "Logon";
            this.btnLogon.UseVisualStyleBackColor = true;
            this.btnLogon.Click += new System.EventHandler(this.btnLogon_Click);
            // 
            // txtHostName
            // 
            this.txtHostName.Location = new System.Drawing.Point(117, 32);
            this.txtHostName.Name = "txtHostName";
            this.txtHostName.Size = new System.Drawing.Size(100, 20);
            this.txtHostName.TabIndex = 1;
            // 
            // lblHostName
            // 
            this.lblHostName.AutoSize = true;
            this.lblHostName.Location = new System.Drawing.Point(21, 32);
            this.lblHostName.Name = "lblHostName";
            this.lblHostName.Size = new System.Drawing.Size(61, 13);
            this.lblHostName.TabIndex = 4;
            this.lblHostName.Text = "Host name:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(117, 102);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(100, 20);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(21, 102);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(117, 65);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(100, 20);
            this.txtUserName.TabIndex = 2;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(21, 65);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(61, 13);
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "User name:";
            // 
            // btnGetRootFolderName
            // 
            this.btnGetRootFolderName.Location = new System.Drawing.Point(9, 65);
            this.btnGetRootFolderName.Name = "btnGetRootFolderName";
            this.btnGetRootFolderName.Size = new System.Drawing.Size(75, 23);
            this.btnGetRootFolderName.TabIndex = 5;
            this.btnGetRootFolderName.Text = "Get Root";
            this.btnGetRootFolderName.UseVisualStyleBackColor = true;
            this.btnGetRootFolderName.Click += new System.EventHandler(this.btnGetRootFolderName_Click);
            // 
            // grpBoxTestFunctions
            // 
            this.grpBoxTestFunctions.Controls.Add(this.lblGetProcessorUtilization_Alt);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetProcessorUtilization_Alt);
            this.grpBoxTestFunctions.Controls.Add(this.lblGetProcessorUtilization);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetProcessorUtilization);
            this.grpBoxTestFunctions.Controls.Add(this.lblGetDatacenterMors);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetDatacenterMors);
            this.grpBoxTestFunctions.Controls.Add(this.lblGetHostFolderName);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetHostFolderName);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetDatacenterName);
            this.grpBoxTestFunctions.Controls.Add(this.lblDatacenterName);
            this.grpBoxTestFunctions.Controls.Add(this.lblGetRootFolderName);
            this.grpBoxTestFunctions.Controls.Add(this.btnGetRootFolderName);
            this.grpBoxTestFunctions.Location = new System.Drawing.Point(306, 41);
            this.grpBoxTestFunctions.Name = "grpBoxTestFunctions";
            this.grpBoxTestFunctions.Size = new System.Drawing.Size(436, 191);
            this.grpBoxTestFunctions.TabIndex = 6;
            this.grpBoxTestFunctions.TabStop = false;
            this.grpBoxTestFunctions.Text = "Use these functions to test the data collection:";
            // 
            // lblGetProcessorUtilization_Alt
            // 
            this.lblGetProcessorUtilization_Alt.AutoSize = true;
            this.lblGetProcessorUtilization_Alt.Location = new System.Drawing.Point(307, 120);
            this.lblGetProcessorUtilization_Alt.Name = "lblGetProcessorUtilization_Alt";
            this.lblGetProcessorUtilization_Alt.Size = new System.Drawing.Size(115, 26);
            this.lblGetProcessorUtilization_Alt.TabIndex = 16;
            this.lblGetProcessorUtilization_Alt.Text = "Click this button to get \r\nprocessor utilization";
            // 
            // btnGetProcessorUtilization_Alt
            // 
            this.btnGetProcessorUtilization_Alt.Location = new System.Drawing.Point(310, 149);
            this.btnGetProcessorUtilization_Alt.Name = "btnGetProcessorUtilization_Alt";
            this.btnGetProcessorUtilization_Alt.Size = new System.Drawing.Size(75, 23);
            this.btnGetProcessorUtilization_Alt.TabIndex = 15;
            this.btnGetProcessorUtilization_Alt.Text = "Start Proc";
            this.btnGetProcessorUtilization_Alt.UseVisualStyleBackColor = true;
            this.btnGetProcessorUtilization_Alt.Click += new System.EventHandler(this.btnGetProcessorUtilization_Alt_Click);
            // 
            // lblGetProcessorUtilization
            // 
            this.lblGetProcessorUtilization.AutoSize = true;
            this.lblGetProcessorUtilization.Location = new System.Drawing.Point(307, 35);
            this.lblGetProcessorUtilization.Name = "lblGetProcessorUtilization";
            this.lblGetProcessorUtilization.Size = new System.Drawing.Size(115, 26);
            this.lblGetProcessorUtilization.TabIndex = 14;
            this.lblGetProcessorUtilization.Text = "Click this button to get \r\nprocessor utilization";
            // 
            // btnGetProcessorUtilization
            // 
            this.btnGetProcessorUtilization.Location = new System.Drawing.Point(310, 65);
            this.btnGetProcessorUtilization.Name = "btnGetProcessorUtilization";
            this.btnGetProcessorUtilization.Size = new System.Drawing.Size(75, 23);
            this.btnGetProcessorUtilization.TabIndex = 13;
            this.btnGetProcessorUtilization.Text = "Get Proc";
            this.btnGetProcessorUtilization.UseVisualStyleBackColor = true;
            this.btnGetProcessorUtilization.Click += new System.EventHandler(this.btnGetProcessorUtilization_Click);
            // 
            // lblGetDatacenterMors
            // 
            this.lblGetDatacenterMors.AutoSize = true;
            this.lblGetDatacenterMors.Location = new System.Drawing.Point(167, 119);
            this.lblGetDatacenterMors.Name = "lblGetDatacenterMors";
            this.lblGetDatacenterMors.Size = new System.Drawing.Size(130, 26);
            this.lblGetDatacenterMors.TabIndex = 12;
            this.lblGetDatacenterMors.Text = "Click this button to get the\r\nDatacenter MORs";
            // 
            // btnGetDatacenterMors
            // 
            this.btnGetDatacenterMors.Location = new System.Drawing.Point(170, 149);
            this.btnGetDatacenterMors.Name = "btnGetDatacenterMors";
            this.btnGetDatacenterMors.Size = new System.Drawing.Size(75, 23);
            this.btnGetDatacenterMors.TabIndex = 11;
            this.btnGetDatacenterMors.Text = "Get Datacenter ";
            this.btnGetDatacenterMors.UseVisualStyleBackColor = true;
            this.btnGetDatacenterMors.Click += new System.EventHandler(this.btnGetDatacenterMors_Click);
            // 
            // lblGetHostFolderName
            // 
            this.lblGetHostFolderName.AutoSize = true;
            this.lblGetHostFolderName.Location = new System.Drawing.Point(167, 35);
            this.lblGetHostFolderName.Name = "lblGetHostFolderName";
            this.lblGetHostFolderName.Size = new System.Drawing.Size(133, 26);
            this.lblGetHostFolderName.TabIndex = 10;
            this.lblGetHostFolderName.Text = "Click this button to get the \r\nHost Folder name";
            // 
            // btnGetHostFolderName
            // 
            this.btnGetHostFolderName.Location = new System.Drawing.Point(170, 65);
            this.btnGetHostFolderName.Name = "btnGetHostFolderName";
            this.btnGetHostFolderName.Size = new System.Drawing.Size(75, 23);
            this.btnGetHostFolderName.TabIndex = 9;
            this.btnGetHostFolderName.Text = "Get Host";
            this.btnGetHostFolderName.UseVisualStyleBackColor = true;
            this.btnGetHostFolderName.Click += new System.EventHandler(this.btnGetHostFolderName_Click);
            // 
            // btnGetDatacenterName
            // 
            this.btnGetDatacenterName.Location = new System.Drawing.Point(9, 149);
            this.btnGetDatacenterName.Name = "btnGetDatacenterName";
            this.btnGetDatacenterName.Size = new System.Drawing.Size(75, 23);
            this.btnGetDatacenterName.TabIndex = 8;
            this.btnGetDatacenterName.Text = "Get Datacenter";
            this.btnGetDatacenterName.UseVisualStyleBackColor = true;
            this.btnGetDatacenterName.Click += new System.EventHandler(this.btnGetDatacenterName_Click);
            // 
            // lblDatacenterName
            // 
            this.lblDatacenterName.AutoSize = true;
            this.lblDatacenterName.Location = new System.Drawing.Point(6, 114);
            this.lblDatacenterName.Name = "lblDatacenterName";
            this.lblDatacenterName.Size = new System.Drawing.Size(133, 26);
            this.lblDatacenterName.TabIndex = 7;
            this.lblDatacenterName.Text = "Click this button to get the \r\nDatacenter name";
            // 
            // lblGetRootFolderName
            // 
            this.lblGetRootFolderName.AutoSize = true;
            this.lblGetRootFolderName.Location = new System.Drawing.Point(6, 35);
            this.lblGetRootFolderName.Name = "lblGetRootFolderName";
            this.lblGetRootFolderName.Size = new System.Drawing.Size(133, 26);
            this.lblGetRootFolderName.TabIndex = 6;
            this.lblGetRootFolderName.Text = "Click this button to get the \r\nRoot Folder name";
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(758, 41);
            this.txtOutput.Multiline = true;
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(178, 191);
            this.txtOutput.TabIndex = 7;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(962, 266);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.grpBoxTestFunctions);
            this.Controls.Add(this.grpbxLogon);
            this.Name = "FormMain";
            this.Text = "vSphere Data Collector";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.grpbxLogon.ResumeLayout(false);
            this.grpbxLogon.PerformLayout();
            this.grpBoxTestFunctions.ResumeLayout(false);
            this.grpBoxTestFunctions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpbxLogon;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Button btnLogon;
        private System.Windows.Forms.TextBox txtHostName;
        private System.Windows.Forms.Label lblHostName;
        private System.Windows.Forms.Button btnLogout;
        private System.Windows.Forms.Button btnGetRootFolderName;
        private System.Windows.Forms.GroupBox grpBoxTestFunctions;
        private System.Windows.Forms.Label lblGetRootFolderName;        
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Button btnGetDatacenterName;
        private System.Windows.Forms.Label lblDatacenterName;
        private System.Windows.Forms.Label lblGetHostFolderName;
        private System.Windows.Forms.Button btnGetHostFolderName;
        private System.Windows.Forms.Label lblGetDatacenterMors;
        private System.Windows.Forms.Button btnGetDatacenterMors;
        private System.Windows.Forms.Label lblGetProcessorUtilization;
        private System.Windows.Forms.Button btnGetProcessorUtilization;
        private System.Windows.Forms.Label lblGetProcessorUtilization_Alt;
        private System.Windows.Forms.Button btnGetProcessorUtilization_Alt;
    }
}
