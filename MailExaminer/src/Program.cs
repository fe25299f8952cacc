using System;
using System.Windows.Forms;
using GalneVan.Widgets.BriroNex;

namespace MailExaminer
{
    /// <summary>
    /// The program's start: configures logging from App.config and runs the main window, which holds the shell.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Form l_objMainForm = new Form { Text = "MailExaminer", Width = 1200, Height = 800 };
            l_objMainForm.Controls.Add(new MainUserControl { Dock = DockStyle.Fill });
            Application.Run(l_objMainForm);
        }
    }
}
