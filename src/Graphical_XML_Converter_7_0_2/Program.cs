/*
 * Starts the converter window on a single-threaded apartment thread, which Windows Forms dialogs
 * require.
 */
using System;
using System.Windows.Forms;

namespace WinCC_Exporter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Graphical_XML_Converter());
        }
    }
}
