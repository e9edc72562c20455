namespace VaultProcessor
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabEntities = new System.Windows.Forms.TabControl();
            this.tabWebService = new System.Windows.Forms.TabPage();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabAmazonGetOrders = new System.Windows.Forms.TabPage();
            this.txtAmazonGetOrders = new System.Windows.Forms.TextBox();
            this.tabNewEggGetOrders = new System.Windows.Forms.TabPage();
            this.txtNewEggGetOrders = new System.Windows.Forms.TextBox();
            this.tabRakuten = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabRakutenGetOrders = new System.Windows.Forms.TabPage();
            this.txtRakutenGetOrders = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabNeweggTracking = new System.Windows.Forms.TabPage();
            this.txtNeweggTracking = new System.Windows.Forms.TextBox();
            this.tabAmazonGetProductBindings = new System.Windows.Forms.TabPage();
            this.txtAmazonGetProductBindings = new System.Windows.Forms.TextBox();
            this.tabAmazonGetProductCategories = new System.Windows.Forms.TabPage();
            this.txtAmazonGetProductCategories = new System.Windows.Forms.TextBox();
            this.tabExports = new System.Windows.Forms.TabPage();
            this.tabIndividualExports = new System.Windows.Forms.TabControl();
            this.tabAmazonInventory = new System.Windows.Forms.TabPage();
            this.txtAmazonInventory = new System.Windows.Forms.TextBox();
            this.tabAmazonCmax = new System.Windows.Forms.TabPage();
            this.txtAmazonCmax = new System.Windows.Forms.TextBox();
            this.tabAmazonTracking = new System.Windows.Forms.TabPage();
            this.txtAmazonTracking = new System.Windows.Forms.TextBox();
            this.tabNewegg = new System.Windows.Forms.TabPage();
            this.txtNewegg = new System.Windows.Forms.TextBox();
            this.tabScheduledExports = new System.Windows.Forms.TabPage();
            this.txtScheduledExports = new System.Windows.Forms.TextBox();
            this.tabProcessOrders = new System.Windows.Forms.TabPage();
            this.tabControl3 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtProcessOrders = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkUseLocalFiles = new System.Windows.Forms.CheckBox();
            this.txtMsgLog = new System.Windows.Forms.TextBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbForceTask = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblSetToProcess = new System.Windows.Forms.Label();
            this.tabTest = new System.Windows.Forms.TabPage();
            this.txtEmailServer = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblResponse = new System.Windows.Forms.Label();
            this.txtTestEmailCredUserPassword = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtTestEmailCredUserName = new System.Windows.Forms.TextBox();
            this.txtTestEmailTo = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSendEmail = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTestEmailFrom = new System.Windows.Forms.TextBox();
            this.tabEntities.SuspendLayout();
            this.tabWebService.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabAmazonGetOrders.SuspendLayout();
            this.tabNewEggGetOrders.SuspendLayout();
            this.tabRakuten.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabRakutenGetOrders.SuspendLayout();
            this.tabNeweggTracking.SuspendLayout();
            this.tabAmazonGetProductBindings.SuspendLayout();
            this.tabAmazonGetProductCategories.SuspendLayout();
            this.tabExports.SuspendLayout();
            this.tabIndividualExports.SuspendLayout();
            this.tabAmazonInventory.SuspendLayout();
            this.tabAmazonCmax.SuspendLayout();
            this.tabAmazonTracking.SuspendLayout();
            this.tabNewegg.SuspendLayout();
            this.tabScheduledExports.SuspendLayout();
            this.tabProcessOrders.SuspendLayout();
            this.tabControl3.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabEntities
            // 
            this.tabEntities.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.tabEntities.Controls.Add(this.tabWebService);
            this.tabEntities.Controls.Add(this.tabExports);
            this.tabEntities.Controls.Add(this.tabProcessOrders);
            this.tabEntities.Controls.Add(this.tabTest);
            this.tabEntities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabEntities.Location = new System.Drawing.Point(12, 118);
            this.tabEntities.Name = "tabEntities";
            this.tabEntities.SelectedIndex = 0;
            this.tabEntities.Size = new System.Drawing.Size(638, 282);
            this.tabEntities.TabIndex = 17;
            // 
            // tabWebService
            // 
            this.tabWebService.Controls.Add(this.tabControl2);
            this.tabWebService.Location = new System.Drawing.Point(4, 22);
            this.tabWebService.Name = "tabWebService";
            this.tabWebService.Padding = new System.Windows.Forms.Padding(3);
            this.tabWebService.Size = new System.Drawing.Size(630, 256);
            this.tabWebService.TabIndex = 6;
            this.tabWebService.Text = "Web Services";
            this.tabWebService.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabAmazonGetOrders);
            this.tabControl2.Controls.Add(this.tabNewEggGetOrders);
            this.tabControl2.Controls.Add(this.tabRakuten);
            this.tabControl2.Controls.Add(this.tabNeweggTracking);
            this.tabControl2.Controls.Add(this.tabAmazonGetProductBindings);
            this.tabControl2.Controls.Add(this.tabAmazonGetProductCategories);
            this.tabControl2.Location = new System.Drawing.Point(3, 6);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(624, 244);
            this.tabControl2.TabIndex = 3;
            // 
            // tabAmazonGetOrders
            // 
            this.tabAmazonGetOrders.Controls.Add(this.txtAmazonGetOrders);
            this.tabAmazonGetOrders.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonGetOrders.Name = "tabAmazonGetOrders";
            this.tabAmazonGetOrders.Padding = new System.Windows.Forms.Padding(3);
            this.tabAmazonGetOrders.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonGetOrders.TabIndex = 0;
            this.tabAmazonGetOrders.Text = "Amazon Get Orders";
            this.tabAmazonGetOrders.UseVisualStyleBackColor = true;
            // 
            // txtAmazonGetOrders
            // 
            this.txtAmazonGetOrders.Location = new System.Drawing.Point(6, 6);
            this.txtAmazonGetOrders.Multiline = true;
            this.txtAmazonGetOrders.Name = "txtAmazonGetOrders";
            this.txtAmazonGetOrders.ReadOnly = true;
            this.txtAmazonGetOrders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonGetOrders.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonGetOrders.TabIndex = 10;
            // 
            // tabNewEggGetOrders
            // 
            this.tabNewEggGetOrders.Controls.Add(this.txtNewEggGetOrders);
            this.tabNewEggGetOrders.Location = new System.Drawing.Point(4, 22);
            this.tabNewEggGetOrders.Name = "tabNewEggGetOrders";
            this.tabNewEggGetOrders.Size = new System.Drawing.Size(616, 218);
            this.tabNewEggGetOrders.TabIndex = 3;
            this.tabNewEggGetOrders.Text = "NewEgg Get Orders";
            this.tabNewEggGetOrders.UseVisualStyleBackColor = true;
            // 
            // txtNewEggGetOrders
            // 
            this.txtNewEggGetOrders.Location = new System.Drawing.Point(6, 5);
            this.txtNewEggGetOrders.Multiline = true;
            this.txtNewEggGetOrders.Name = "txtNewEggGetOrders";
            this.txtNewEggGetOrders.ReadOnly = true;
            this.txtNewEggGetOrders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNewEggGetOrders.Size = new System.Drawing.Size(604, 209);
            this.txtNewEggGetOrders.TabIndex = 11;
            // 
            // tabRakuten
            // 
            this.tabRakuten.Controls.Add(this.tabControl1);
            this.tabRakuten.Location = new System.Drawing.Point(4, 22);
            this.tabRakuten.Name = "tabRakuten";
            this.tabRakuten.Size = new System.Drawing.Size(616, 218);
            this.tabRakuten.TabIndex = 5;
            this.tabRakuten.Text = "Rakuten";
            this.tabRakuten.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabRakutenGetOrders);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(4, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(609, 211);
            this.tabControl1.TabIndex = 0;
            // 
            // tabRakutenGetOrders
            // 
            this.tabRakutenGetOrders.Controls.Add(this.txtRakutenGetOrders);
            this.tabRakutenGetOrders.Location = new System.Drawing.Point(4, 22);
            this.tabRakutenGetOrders.Name = "tabRakutenGetOrders";
            this.tabRakutenGetOrders.Padding = new System.Windows.Forms.Padding(3);
            this.tabRakutenGetOrders.Size = new System.Drawing.Size(601, 185);
            this.tabRakutenGetOrders.TabIndex = 0;
            this.tabRakutenGetOrders.Text = "Get Orders";
            this.tabRakutenGetOrders.UseVisualStyleBackColor = true;
            // 
            // txtRakutenGetOrders
            // 
            this.txtRakutenGetOrders.Location = new System.Drawing.Point(0, 3);
            this.txtRakutenGetOrders.Multiline = true;
            this.txtRakutenGetOrders.Name = "txtRakutenGetOrders";
            this.txtRakutenGetOrders.ReadOnly = true;
            this.txtRakutenGetOrders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtRakutenGetOrders.Size = new System.Drawing.Size(596, 178);
            this.txtRakutenGetOrders.TabIndex = 11;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(601, 185);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabNeweggTracking
            // 
            this.tabNeweggTracking.Controls.Add(this.txtNeweggTracking);
            this.tabNeweggTracking.Location = new System.Drawing.Point(4, 22);
            this.tabNeweggTracking.Name = "tabNeweggTracking";
            this.tabNeweggTracking.Size = new System.Drawing.Size(616, 218);
            this.tabNeweggTracking.TabIndex = 4;
            this.tabNeweggTracking.Text = "Newegg Tracking";
            this.tabNeweggTracking.UseVisualStyleBackColor = true;
            // 
            // txtNeweggTracking
            // 
            this.txtNeweggTracking.Location = new System.Drawing.Point(6, 5);
            this.txtNeweggTracking.Multiline = true;
            this.txtNeweggTracking.Name = "txtNeweggTracking";
            this.txtNeweggTracking.ReadOnly = true;
            this.txtNeweggTracking.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNeweggTracking.Size = new System.Drawing.Size(604, 209);
            this.txtNeweggTracking.TabIndex = 12;
            // 
            // tabAmazonGetProductBindings
            // 
            this.tabAmazonGetProductBindings.Controls.Add(this.txtAmazonGetProductBindings);
            this.tabAmazonGetProductBindings.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonGetProductBindings.Name = "tabAmazonGetProductBindings";
            this.tabAmazonGetProductBindings.Padding = new System.Windows.Forms.Padding(3);
            this.tabAmazonGetProductBindings.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonGetProductBindings.TabIndex = 2;
            this.tabAmazonGetProductBindings.Text = "Amazon Get Product Bindings";
            this.tabAmazonGetProductBindings.UseVisualStyleBackColor = true;
            // 
            // txtAmazonGetProductBindings
            // 
            this.txtAmazonGetProductBindings.Location = new System.Drawing.Point(6, 5);
            this.txtAmazonGetProductBindings.Multiline = true;
            this.txtAmazonGetProductBindings.Name = "txtAmazonGetProductBindings";
            this.txtAmazonGetProductBindings.ReadOnly = true;
            this.txtAmazonGetProductBindings.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonGetProductBindings.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonGetProductBindings.TabIndex = 12;
            // 
            // tabAmazonGetProductCategories
            // 
            this.tabAmazonGetProductCategories.Controls.Add(this.txtAmazonGetProductCategories);
            this.tabAmazonGetProductCategories.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonGetProductCategories.Name = "tabAmazonGetProductCategories";
            this.tabAmazonGetProductCategories.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonGetProductCategories.TabIndex = 1;
            this.tabAmazonGetProductCategories.Text = "Amazon Get Product Categories";
            this.tabAmazonGetProductCategories.UseVisualStyleBackColor = true;
            // 
            // txtAmazonGetProductCategories
            // 
            this.txtAmazonGetProductCategories.Location = new System.Drawing.Point(6, 5);
            this.txtAmazonGetProductCategories.Multiline = true;
            this.txtAmazonGetProductCategories.Name = "txtAmazonGetProductCategories";
            this.txtAmazonGetProductCategories.ReadOnly = true;
            this.txtAmazonGetProductCategories.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonGetProductCategories.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonGetProductCategories.TabIndex = 11;
            // 
            // tabExports
            // 
            this.tabExports.Controls.Add(this.tabIndividualExports);
            this.tabExports.Location = new System.Drawing.Point(4, 22);
            this.tabExports.Name = "tabExports";
            this.tabExports.Size = new System.Drawing.Size(630, 256);
            this.tabExports.TabIndex = 5;
            this.tabExports.Text = "Exports";
            this.tabExports.UseVisualStyleBackColor = true;
            // 
            // tabIndividualExports
            // 
            this.tabIndividualExports.Controls.Add(this.tabAmazonInventory);
            this.tabIndividualExports.Controls.Add(this.tabAmazonCmax);
            this.tabIndividualExports.Controls.Add(this.tabAmazonTracking);
            this.tabIndividualExports.Controls.Add(this.tabNewegg);
            this.tabIndividualExports.Controls.Add(this.tabScheduledExports);
            this.tabIndividualExports.Location = new System.Drawing.Point(3, 9);
            this.tabIndividualExports.Name = "tabIndividualExports";
            this.tabIndividualExports.SelectedIndex = 0;
            this.tabIndividualExports.Size = new System.Drawing.Size(624, 244);
            this.tabIndividualExports.TabIndex = 1;
            // 
            // tabAmazonInventory
            // 
            this.tabAmazonInventory.Controls.Add(this.txtAmazonInventory);
            this.tabAmazonInventory.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonInventory.Name = "tabAmazonInventory";
            this.tabAmazonInventory.Padding = new System.Windows.Forms.Padding(3);
            this.tabAmazonInventory.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonInventory.TabIndex = 0;
            this.tabAmazonInventory.Text = "Amazon Inventory";
            this.tabAmazonInventory.UseVisualStyleBackColor = true;
            // 
            // txtAmazonInventory
            // 
            this.txtAmazonInventory.Location = new System.Drawing.Point(6, 6);
            this.txtAmazonInventory.Multiline = true;
            this.txtAmazonInventory.Name = "txtAmazonInventory";
            this.txtAmazonInventory.ReadOnly = true;
            this.txtAmazonInventory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonInventory.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonInventory.TabIndex = 10;
            // 
            // tabAmazonCmax
            // 
            this.tabAmazonCmax.Controls.Add(this.txtAmazonCmax);
            this.tabAmazonCmax.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonCmax.Name = "tabAmazonCmax";
            this.tabAmazonCmax.Padding = new System.Windows.Forms.Padding(3);
            this.tabAmazonCmax.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonCmax.TabIndex = 1;
            this.tabAmazonCmax.Text = "Amazon Cmax";
            this.tabAmazonCmax.UseVisualStyleBackColor = true;
            // 
            // txtAmazonCmax
            // 
            this.txtAmazonCmax.Location = new System.Drawing.Point(6, 6);
            this.txtAmazonCmax.Multiline = true;
            this.txtAmazonCmax.Name = "txtAmazonCmax";
            this.txtAmazonCmax.ReadOnly = true;
            this.txtAmazonCmax.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonCmax.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonCmax.TabIndex = 11;
            // 
            // tabAmazonTracking
            // 
            this.tabAmazonTracking.Controls.Add(this.txtAmazonTracking);
            this.tabAmazonTracking.Location = new System.Drawing.Point(4, 22);
            this.tabAmazonTracking.Name = "tabAmazonTracking";
            this.tabAmazonTracking.Size = new System.Drawing.Size(616, 218);
            this.tabAmazonTracking.TabIndex = 4;
            this.tabAmazonTracking.Text = "Amazon Tracking";
            this.tabAmazonTracking.UseVisualStyleBackColor = true;
            // 
            // txtAmazonTracking
            // 
            this.txtAmazonTracking.Location = new System.Drawing.Point(6, 5);
            this.txtAmazonTracking.Multiline = true;
            this.txtAmazonTracking.Name = "txtAmazonTracking";
            this.txtAmazonTracking.ReadOnly = true;
            this.txtAmazonTracking.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAmazonTracking.Size = new System.Drawing.Size(604, 209);
            this.txtAmazonTracking.TabIndex = 11;
            // 
            // tabNewegg
            // 
            this.tabNewegg.Controls.Add(this.txtNewegg);
            this.tabNewegg.Location = new System.Drawing.Point(4, 22);
            this.tabNewegg.Name = "tabNewegg";
            this.tabNewegg.Size = new System.Drawing.Size(616, 218);
            this.tabNewegg.TabIndex = 2;
            this.tabNewegg.Text = "Newegg Inventory";
            this.tabNewegg.UseVisualStyleBackColor = true;
            // 
            // txtNewegg
            // 
            this.txtNewegg.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.txtNewegg.Location = new System.Drawing.Point(6, 5);
            this.txtNewegg.Multiline = true;
            this.txtNewegg.Name = "txtNewegg";
            this.txtNewegg.ReadOnly = true;
            this.txtNewegg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNewegg.Size = new System.Drawing.Size(604, 209);
            this.txtNewegg.TabIndex = 12;
            // 
            // tabScheduledExports
            // 
            this.tabScheduledExports.Controls.Add(this.txtScheduledExports);
            this.tabScheduledExports.Location = new System.Drawing.Point(4, 22);
            this.tabScheduledExports.Name = "tabScheduledExports";
            this.tabScheduledExports.Size = new System.Drawing.Size(616, 218);
            this.tabScheduledExports.TabIndex = 3;
            this.tabScheduledExports.Text = "ScheduledExports";
            this.tabScheduledExports.UseVisualStyleBackColor = true;
            // 
            // txtScheduledExports
            // 
            this.txtScheduledExports.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.txtScheduledExports.Location = new System.Drawing.Point(6, 5);
            this.txtScheduledExports.Multiline = true;
            this.txtScheduledExports.Name = "txtScheduledExports";
            this.txtScheduledExports.ReadOnly = true;
            this.txtScheduledExports.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtScheduledExports.Size = new System.Drawing.Size(604, 209);
            this.txtScheduledExports.TabIndex = 13;
            // 
            // tabProcessOrders
            // 
            this.tabProcessOrders.Controls.Add(this.tabControl3);
            this.tabProcessOrders.Location = new System.Drawing.Point(4, 22);
            this.tabProcessOrders.Name = "tabProcessOrders";
            this.tabProcessOrders.Size = new System.Drawing.Size(630, 256);
            this.tabProcessOrders.TabIndex = 7;
            this.tabProcessOrders.Text = "Process Orders";
            this.tabProcessOrders.UseVisualStyleBackColor = true;
            // 
            // tabControl3
            // 
            this.tabControl3.Controls.Add(this.tabPage1);
            this.tabControl3.Location = new System.Drawing.Point(3, 6);
            this.tabControl3.Name = "tabControl3";
            this.tabControl3.SelectedIndex = 0;
            this.tabControl3.Size = new System.Drawing.Size(624, 244);
            this.tabControl3.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtProcessOrders);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(616, 218);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Create Internal Orders from Marketplaces";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtProcessOrders
            // 
            this.txtProcessOrders.Location = new System.Drawing.Point(6, 6);
            this.txtProcessOrders.Multiline = true;
            this.txtProcessOrders.Name = "txtProcessOrders";
            this.txtProcessOrders.ReadOnly = true;
            this.txtProcessOrders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtProcessOrders.Size = new System.Drawing.Size(604, 209);
            this.txtProcessOrders.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Thread(s) set to process:";
            // 
            // chkUseLocalFiles
            // 
            this.chkUseLocalFiles.AutoSize = true;
            this.chkUseLocalFiles.Location = new System.Drawing.Point(100, 456);
            this.chkUseLocalFiles.Name = "chkUseLocalFiles";
            this.chkUseLocalFiles.Size = new System.Drawing.Size(98, 17);
            this.chkUseLocalFiles.TabIndex = 15;
            this.chkUseLocalFiles.Text = "Use Local Files";
            this.chkUseLocalFiles.UseVisualStyleBackColor = true;
            // 
            // txtMsgLog
            // 
            this.txtMsgLog.Location = new System.Drawing.Point(11, 29);
            this.txtMsgLog.Multiline = true;
            this.txtMsgLog.Name = "txtMsgLog";
            this.txtMsgLog.ReadOnly = true;
            this.txtMsgLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMsgLog.Size = new System.Drawing.Size(636, 74);
            this.txtMsgLog.TabIndex = 14;
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(551, 423);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(99, 23);
            this.btnStop.TabIndex = 13;
            this.btnStop.Text = "Stop Threads";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(213, 452);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(75, 23);
            this.btnRun.TabIndex = 12;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 403);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(322, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Select task below and click \"run\" to force an individual task to run.";
            // 
            // cmbForceTask
            // 
            this.cmbForceTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbForceTask.FormattingEnabled = true;
            this.cmbForceTask.Location = new System.Drawing.Point(21, 425);
            this.cmbForceTask.Name = "cmbForceTask";
            this.cmbForceTask.Size = new System.Drawing.Size(267, 21);
            this.cmbForceTask.TabIndex = 10;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblSetToProcess
            // 
            this.lblSetToProcess.AutoSize = true;
            this.lblSetToProcess.Location = new System.Drawing.Point(167, 13);
            this.lblSetToProcess.Name = "lblSetToProcess";
            this.lblSetToProcess.Size = new System.Drawing.Size(0, 13);
            this.lblSetToProcess.TabIndex = 18;
            // 
            // tabTest
            // 
            this.tabTest.Controls.Add(this.txtEmailServer);
            this.tabTest.Controls.Add(this.label7);
            this.tabTest.Controls.Add(this.lblResponse);
            this.tabTest.Controls.Add(this.txtTestEmailCredUserPassword);
            this.tabTest.Controls.Add(this.label5);
            this.tabTest.Controls.Add(this.label6);
            this.tabTest.Controls.Add(this.txtTestEmailCredUserName);
            this.tabTest.Controls.Add(this.txtTestEmailTo);
            this.tabTest.Controls.Add(this.label4);
            this.tabTest.Controls.Add(this.btnSendEmail);
            this.tabTest.Controls.Add(this.label3);
            this.tabTest.Controls.Add(this.txtTestEmailFrom);
            this.tabTest.Location = new System.Drawing.Point(4, 22);
            this.tabTest.Name = "tabTest";
            this.tabTest.Size = new System.Drawing.Size(630, 256);
            this.tabTest.TabIndex = 8;
            this.tabTest.Text = "TEST";
            this.tabTest.UseVisualStyleBackColor = true;
            // 
            // txtEmailServer
            // 
            this.txtEmailServer.Location = new System.Drawing.Point(132, 64);
            this.txtEmailServer.Name = "txtEmailServer";
            this.txtEmailServer.Size = new System.Drawing.Size(243, 20);
            this.txtEmailServer.TabIndex = 33;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(22, 67);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 13);
            this.label7.TabIndex = 32;
            this.label7.Text = "Email Server:";
            // 
            // lblResponse
            // 
            this.lblResponse.AutoSize = true;
            this.lblResponse.Location = new System.Drawing.Point(104, 152);
            this.lblResponse.Name = "lblResponse";
            this.lblResponse.Size = new System.Drawing.Size(0, 13);
            this.lblResponse.TabIndex = 31;
            // 
            // txtTestEmailCredUserPassword
            // 
            this.txtTestEmailCredUserPassword.Location = new System.Drawing.Point(132, 115);
            this.txtTestEmailCredUserPassword.Name = "txtTestEmailCredUserPassword";
            this.txtTestEmailCredUserPassword.Size = new System.Drawing.Size(243, 20);
            this.txtTestEmailCredUserPassword.TabIndex = 30;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 118);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(106, 13);
            this.label5.TabIndex = 29;
            this.label5.Text = "Credential Password:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 95);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(110, 13);
            this.label6.TabIndex = 28;
            this.label6.Text = "Credential UserName:";
            // 
            // txtTestEmailCredUserName
            // 
            this.txtTestEmailCredUserName.Location = new System.Drawing.Point(132, 89);
            this.txtTestEmailCredUserName.Name = "txtTestEmailCredUserName";
            this.txtTestEmailCredUserName.Size = new System.Drawing.Size(243, 20);
            this.txtTestEmailCredUserName.TabIndex = 27;
            // 
            // txtTestEmailTo
            // 
            this.txtTestEmailTo.Location = new System.Drawing.Point(107, 38);
            this.txtTestEmailTo.Name = "txtTestEmailTo";
            this.txtTestEmailTo.Size = new System.Drawing.Size(243, 20);
            this.txtTestEmailTo.TabIndex = 26;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Test Email To:";
            // 
            // btnSendEmail
            // 
            this.btnSendEmail.Location = new System.Drawing.Point(19, 147);
            this.btnSendEmail.Name = "btnSendEmail";
            this.btnSendEmail.Size = new System.Drawing.Size(75, 23);
            this.btnSendEmail.TabIndex = 24;
            this.btnSendEmail.Text = "Send Email";
            this.btnSendEmail.UseVisualStyleBackColor = true;
            this.btnSendEmail.Click += new System.EventHandler(this.btnSendEmail_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 23;
            this.label3.Text = "Test Email From:";
            // 
            // txtTestEmailFrom
            // 
            this.txtTestEmailFrom.Location = new System.Drawing.Point(107, 15);
            this.txtTestEmailFrom.Name = "txtTestEmailFrom";
            this.txtTestEmailFrom.Size = new System.Drawing.Size(243, 20);
            this.txtTestEmailFrom.TabIndex = 22;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 488);
            this.Controls.Add(this.lblSetToProcess);
            this.Controls.Add(this.tabEntities);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkUseLocalFiles);
            this.Controls.Add(this.txtMsgLog);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbForceTask);
            this.Name = "frmMain";
            this.Text = "Vault Processor";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.tabEntities.ResumeLayout(false);
            this.tabWebService.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabAmazonGetOrders.ResumeLayout(false);
            this.tabAmazonGetOrders.PerformLayout();
            this.tabNewEggGetOrders.ResumeLayout(false);
            this.tabNewEggGetOrders.PerformLayout();
            this.tabRakuten.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabRakutenGetOrders.ResumeLayout(false);
            this.tabRakutenGetOrders.PerformLayout();
            this.tabNeweggTracking.ResumeLayout(false);
            this.tabNeweggTracking.PerformLayout();
            this.tabAmazonGetProductBindings.ResumeLayout(false);
            this.tabAmazonGetProductBindings.PerformLayout();
            this.tabAmazonGetProductCategories.ResumeLayout(false);
            this.tabAmazonGetProductCategories.PerformLayout();
            this.tabExports.ResumeLayout(false);
            this.tabIndividualExports.ResumeLayout(false);
            this.tabAmazonInventory.ResumeLayout(false);
            this.tabAmazonInventory.PerformLayout();
            this.tabAmazonCmax.ResumeLayout(false);
            this.tabAmazonCmax.PerformLayout();
            this.tabAmazonTracking.ResumeLayout(false);
            this.tabAmazonTracking.PerformLayout();
            this.tabNewegg.ResumeLayout(false);
            this.tabNewegg.PerformLayout();
            this.tabScheduledExports.ResumeLayout(false);
            this.tabScheduledExports.PerformLayout();
            this.tabProcessOrders.ResumeLayout(false);
            this.tabControl3.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabTest.ResumeLayout(false);
            this.tabTest.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TabControl tabEntities;
        private System.Windows.Forms.TabPage tabExports;
        private System.Windows.Forms.TabControl tabIndividualExports;
        private System.Windows.Forms.TabPage tabAmazonInventory;
        private System.Windows.Forms.TextBox txtAmazonInventory;
        private System.Windows.Forms.TabPage tabAmazonCmax;
        private System.Windows.Forms.TextBox txtAmazonCmax;
        private System.Windows.Forms.TabPage tabAmazonTracking;
        private System.Windows.Forms.TextBox txtAmazonTracking;
        private System.Windows.Forms.TabPage tabNewegg;
        private System.Windows.Forms.TextBox txtNewegg;
        private System.Windows.Forms.TabPage tabScheduledExports;
        private System.Windows.Forms.TextBox txtScheduledExports;
        private System.Windows.Forms.TabPage tabWebService;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabAmazonGetOrders;
        private System.Windows.Forms.TextBox txtAmazonGetOrders;
        private System.Windows.Forms.TabPage tabAmazonGetProductCategories;
        private System.Windows.Forms.TextBox txtAmazonGetProductCategories;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkUseLocalFiles;
        private System.Windows.Forms.TextBox txtMsgLog;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbForceTask;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblSetToProcess;
        private System.Windows.Forms.TabPage tabAmazonGetProductBindings;
        private System.Windows.Forms.TextBox txtAmazonGetProductBindings;
        private System.Windows.Forms.TabPage tabNewEggGetOrders;
        private System.Windows.Forms.TextBox txtNewEggGetOrders;
        private System.Windows.Forms.TabPage tabNeweggTracking;
        private System.Windows.Forms.TextBox txtNeweggTracking;
        private System.Windows.Forms.TabPage tabRakuten;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabRakutenGetOrders;
        private System.Windows.Forms.TextBox txtRakutenGetOrders;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabProcessOrders;
        private System.Windows.Forms.TabControl tabControl3;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox txtProcessOrders;
        private System.Windows.Forms.TabPage tabTest;
        private System.Windows.Forms.TextBox txtEmailServer;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblResponse;
        private System.Windows.Forms.TextBox txtTestEmailCredUserPassword;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtTestEmailCredUserName;
        private System.Windows.Forms.TextBox txtTestEmailTo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSendEmail;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtTestEmailFrom;
    }
}
