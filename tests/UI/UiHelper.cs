using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;

namespace MailExaminer.Tests.UI
{
    /// <summary>Drives the grid through its own DataGridView as a user would, and answers the dialogs it opens.</summary>
    internal static class UiHelper
    {
        internal static Form Host(Control p_Control)
        {
            Form l_Form = new Form { Width = 800, Height = 400 };
            p_Control.Dock = DockStyle.Fill;
            l_Form.Controls.Add(p_Control);
            l_Form.Show();
            Application.DoEvents();
            return l_Form;
        }

        internal static DataGridView View(SuperGridControl p_Grid)
        {
            return p_Grid.Controls.OfType<DataGridView>().Single();
        }

        internal static SuperGridControl GridOf(Control p_View)
        {
            return Descendants(p_View).OfType<SuperGridControl>().Single();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control p_Control)
        {
            foreach (Control l_Child in p_Control.Controls)
            {
                yield return l_Child;
                foreach (Control l_Grand in Descendants(l_Child))
                    yield return l_Grand;
            }
        }

        /// <summary>A mouse click on a cell; p_Row -1 is the column header, p_X the point in the cell.</summary>
        internal static void Click(SuperGridControl p_Grid, string p_Column, int p_Row, MouseButtons p_Button = MouseButtons.Left, int p_X = 2)
        {
            DataGridView l_View = View(p_Grid);
            int l_Col = l_View.Columns[p_Column].Index;
            var l_Args = new DataGridViewCellMouseEventArgs(l_Col, p_Row, p_X, 2, new MouseEventArgs(p_Button, 1, 0, 0, 0));
            string l_Method = p_Row < 0 ? "OnColumnHeaderMouseClick" : "OnCellMouseClick";
            typeof(DataGridView).GetMethod(l_Method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(l_View, new object[] { l_Args });
        }

        /// <summary>Runs p_Answer on the dialog of type T as soon as it shows (within 10 s); a dialog the answer leaves open is closed.</summary>
        internal static void Answer<T>(Action<T> p_Answer) where T : Form
        {
            Timer l_Timer = new Timer { Interval = 50 };
            DateTime l_Deadline = DateTime.Now.AddSeconds(10);
            l_Timer.Tick += (s, e) =>
            {
                T l_Form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !f.InvokeRequired);
                if (l_Form == null && DateTime.Now < l_Deadline) return;
                l_Timer.Stop();
                l_Timer.Dispose();
                if (l_Form == null) return;
                try
                {
                    p_Answer(l_Form);
                }
                finally
                {
                    if (l_Form.Visible) l_Form.Close();
                }
            };
            l_Timer.Start();
        }

        internal static T Find<T>(Control p_Parent, string p_Name) where T : Control
        {
            return (T)p_Parent.Controls.Find(p_Name, true).Single();
        }
    }
}
