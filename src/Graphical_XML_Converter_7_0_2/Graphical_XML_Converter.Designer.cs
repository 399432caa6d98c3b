namespace WinCC_Exporter
{
    partial class Graphical_XML_Converter
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnSelectPDL = new System.Windows.Forms.Button();
            this.btnOutputFolder = new System.Windows.Forms.Button();
            this.btnConvert = new System.Windows.Forms.Button();
            this.pgbCreatingXML = new System.Windows.Forms.ProgressBar();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnSelectPDL
            // 
            this.btnSelectPDL.Location = new System.Drawing.Point(12, 12);
            this.btnSelectPDL.Name = "btnSelectPDL";
            this.btnSelectPDL.Size = new System.Drawing.Size(150, 23);
            this.btnSelectPDL.TabIndex = 0;
            this.btnSelectPDL.Text = "Select PDL files...";
            this.btnSelectPDL.UseVisualStyleBackColor = true;
            this.btnSelectPDL.Click += new System.EventHandler(this.btnSelectPDL_Click);
            // 
            // btnOutputFolder
            // 
            this.btnOutputFolder.Location = new System.Drawing.Point(168, 12);
            this.btnOutputFolder.Name = "btnOutputFolder";
            this.btnOutputFolder.Size = new System.Drawing.Size(150, 23);
            this.btnOutputFolder.TabIndex = 1;
            this.btnOutputFolder.Text = "Output folder...";
            this.btnOutputFolder.UseVisualStyleBackColor = true;
            this.btnOutputFolder.Click += new System.EventHandler(this.btnOutputFolder_Click);
            // 
            // btnConvert
            // 
            this.btnConvert.Enabled = false;
            this.btnConvert.Location = new System.Drawing.Point(324, 12);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(150, 23);
            this.btnConvert.TabIndex = 2;
            this.btnConvert.Text = "Create XML";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // pgbCreatingXML
            // 
            this.pgbCreatingXML.Location = new System.Drawing.Point(12, 41);
            this.pgbCreatingXML.Name = "pgbCreatingXML";
            this.pgbCreatingXML.Size = new System.Drawing.Size(610, 23);
            this.pgbCreatingXML.TabIndex = 3;
            this.pgbCreatingXML.Visible = false;
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(12, 70);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(610, 360);
            this.txtLog.TabIndex = 4;
            // 
            // Graphical_XML_Converter
            // 
            this.ClientSize = new System.Drawing.Size(634, 442);
            this.Controls.Add(this.btnSelectPDL);
            this.Controls.Add(this.btnOutputFolder);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.pgbCreatingXML);
            this.Controls.Add(this.txtLog);
            this.Name = "Graphical_XML_Converter";
            this.Text = "Graphical XML Converter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnSelectPDL;
        private System.Windows.Forms.Button btnOutputFolder;
        private System.Windows.Forms.Button btnConvert;
        public System.Windows.Forms.ProgressBar pgbCreatingXML;
        internal System.Windows.Forms.TextBox txtLog;
    }
}
