/*
 * Collects PDL file paths and an output folder from two dialogs, passes them to
 * WinCCExportManagement, and on "Create XML" has it write the XML and then logs its error count.
 * The manager is built with this form, which offers AddValueToProgressBar and AddLogInfoText for
 * reporting. Both selection handlers recompute whether the convert button is enabled, even after a
 * cancelled dialog.
 */
using System;
using System.Windows.Forms;

namespace WinCC_Exporter
{
    public partial class Graphical_XML_Converter : Form
    {
        /// <summary>
        /// Internal, so the tests set the files and output folder directly and skip the dialogs.
        /// </summary>
        internal WinCCExportManagement exportManagement;
        /// <summary>
        /// Once a selection is confirmed this stays true; a later cancelled dialog does not reset
        /// it.
        /// </summary>
        private bool pdlFilesSelected = false;

        public Graphical_XML_Converter()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the controls already exist when the manager is
            // handed this form.
            exportManagement = new WinCCExportManagement(this);
        }

        public void AddValueToProgressBar(int value)
        {
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, which
            // is 0..100 here because the designer leaves the defaults.
            pgbCreatingXML.Value = value;
        }

        public void AddLogInfoText(string text)
        {
            txtLog.AppendText(text + Environment.NewLine);
            // Repaints the box at once, so lines show while a long conversion still blocks the UI
            // thread.
            txtLog.Update();
        }

        private void btnSelectPDL_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = "WinCC pictures (*.pdl)|*.pdl";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    exportManagement.SetPDLFilesnames(dialog.FileNames);
                    pdlFilesSelected = true;
                    AddLogInfoText(" " + dialog.FileNames.Length + " PDL files selected");
                }
            }
            // Enabled only when files were picked and the output folder is not empty.
            btnConvert.Enabled = pdlFilesSelected && exportManagement.OutputFolder.Length > 0;
        }

        private void btnOutputFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    exportManagement.OutputFolder = dialog.SelectedPath;
                    AddLogInfoText("Output folder: " + dialog.SelectedPath);
                }
            }
            btnConvert.Enabled = pdlFilesSelected && exportManagement.OutputFolder.Length > 0;
        }

        internal void btnConvert_Click(object sender, EventArgs e)
        {
            // Runs synchronously on the UI thread; the error count is read only after it returns.
            exportManagement.WriteXMLFile();
            AddLogInfoText("Errors: " + exportManagement.countErrors);
        }
    }
}
