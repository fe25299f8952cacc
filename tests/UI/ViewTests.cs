using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalneVan.Widgets.BriroNex;
using GalneVan.Widgets.BriroNex.ViewUserControls;
using TORTEZA.SysMessagingItems;
using Xunit;
using static MailExaminer.Tests.UI.UiHelper;

namespace MailExaminer.Tests.UI
{
    /// <summary>Each view as the host runs it: built from the schema (Calendars names its id column "Calender Id"), given three rows, then clicked.</summary>
    // The grid and view tests open modal dialogs: they run one at a time.
    [Collection("UI dialogs")]
    public class ViewTests
    {
        /// <summary>
        /// Keeps the argument of the last event raised. It is bound to each view's own delegate
        /// type through On.
        /// </summary>
        private class Recorder
        {
            public object Tag;
            public void On(object p_Tag) { Tag = p_Tag; }
        }

        /// <summary>
        /// The columns every view expects; the id and Tag columns are marked hidden.
        /// </summary>
        private static DataTable Schema(string p_IdColumn)
        {
            DataTable l_Table = new DataTable();
            l_Table.Columns.Add("Select All", typeof(bool));
            l_Table.Columns.Add("Icon", typeof(byte[]));
            l_Table.Columns.Add("Image", typeof(byte[]));
            l_Table.Columns.Add("Subject", typeof(string));
            l_Table.Columns.Add("Date", typeof(DateTime));
            l_Table.Columns.Add(p_IdColumn, typeof(string)).ExtendedProperties["Hidden"] = true;
            l_Table.Columns.Add("Tag", typeof(object)).ExtendedProperties["Hidden"] = true;
            return l_Table;
        }

        /// <summary>Builds the view, assigns three rows, clicks the second and returns the view and its rows.</summary>
        private static Control Run(Func<DataTable, Control> p_Make, string p_Event, Func<string, GenericItemID> p_Id, out DataTable p_Rows, out Recorder p_Raised, string p_IdColumn = "Mail Id")
        {
            DataTable l_Schema = Schema(p_IdColumn);
            Control l_View = p_Make(l_Schema);
            Host(l_View);
            // Clone copies the columns but not the rows, so the rows go into a fresh table handed
            // to the view.
            p_Rows = l_Schema.Clone();
            for (int i = 0; i < 3; i++)
                p_Rows.Rows.Add(i == 2, null, null, "subject " + i, new DateTime(2020, 1, i + 1), "id" + i, p_Id("id" + i));
            Type l_Type = l_View.GetType();
            // Called by reflection because the views share these members by name only, not through
            // a common type.
            l_Type.GetMethod("AssignDataTable").Invoke(l_View, new object[] { p_Rows });
            var l_Field = l_Type.GetField("HeaderCheckDisable");
            // Some views expose this as a field, others as a property. It must be false for the
            // header check box to work.
            if (l_Field != null) l_Field.SetValue(l_View, false); else l_Type.GetProperty("HeaderCheckDisable").SetValue(l_View, false);
            p_Raised = new Recorder();
            var l_Event = l_Type.GetEvent(p_Event);
            // Subscribed before the click, so the first click's tag is recorded.
            l_Event.AddEventHandler(l_View, Delegate.CreateDelegate(l_Event.EventHandlerType, p_Raised, nameof(Recorder.On)));
            Click(GridOf(l_View), "Subject", 1);
            return l_View;
        }

        private static void ClickRaisesTheRowsTag(Func<DataTable, Control> p_Make, string p_Event, Func<string, GenericItemID> p_Id, string p_IdColumn = "Mail Id")
        {
            Control l_View = Run(p_Make, p_Event, p_Id, out DataTable l_Rows, out Recorder l_Raised, p_IdColumn);
            // Same instance, not merely equal: the view must raise the row's own Tag.
            Assert.Same(l_Rows.Rows[1]["Tag"], l_Raised.Tag);
            // An arrow key shows the next row; a click on the first row then shows it again.
            DataGridView l_Grid = View(GridOf(l_View));
            l_Grid.CurrentCell = l_Grid["Subject", 2];
            // OnKeyUp is invoked directly with the current cell on row 2; the view acts on key up.
            typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(l_Grid, new object[] { new KeyEventArgs(Keys.Down) });
            Assert.Same(l_Rows.Rows[2]["Tag"], l_Raised.Tag);
            Click(GridOf(l_View), "Subject", 1);
            Assert.Same(l_Rows.Rows[1]["Tag"], l_Raised.Tag);
            // The view fills each row as the grid loads it: "Select All" becomes the row's check box.
            Assert.Equal("subject 2", Convert.ToString(View(GridOf(l_View))["Subject", 2].Value));
            // Row 2 was added with "Select All" true and row 0 with false.
            Assert.True(GridOf(l_View).PrimaryGrid.GetRowFromIndex(2).Checked);
            Assert.False(GridOf(l_View).PrimaryGrid.GetRowFromIndex(0).Checked);
            l_View.FindForm().Dispose();
        }

        [Fact]
        public void Mails() { ClickRaisesTheRowsTag(t => new MailsViewUserControl(t), "eGetMailObject", id => new GenericItemID("r", "m", "f", id)); }

        [Fact]
        public void Contacts() { ClickRaisesTheRowsTag(t => new ContactsViewUserControl(t), "eGetContactObject", id => new GenericItemID("r", "m", "f", id)); }

        /// <summary>
        /// Calendars name their id column "Calender Id", as the schema is built for that view.
        /// </summary>
        [Fact]
        public void Calendars() { ClickRaisesTheRowsTag(t => new CalendarsViewUserControl(t), "eGetCalendarObject", id => new GenericItemID("r", "m", "f", id), "Calender Id"); }

        [Fact]
        public void Tasks() { ClickRaisesTheRowsTag(t => new TasksViewUserControl(t), "eGetTaskObject", id => new TaskID("r", "m", "f", id)); }

        [Fact]
        public void Notes() { ClickRaisesTheRowsTag(t => new NotesViewUserControl(t), "eGetNoteObject", id => new NoteID("r", "m", "f", id)); }

        [Fact]
        public void Journals() { ClickRaisesTheRowsTag(t => new JournalsViewUserControl(t), "eGetJournalObject", id => new JournalID("r", "m", "f", id)); }

        [Fact]
        public void TheHeaderBoxChecksEveryRow()
        {
            Control l_View = Run(t => new MailsViewUserControl(t), "eGetMailObject", id => new GenericItemID("r", "m", "f", id), out DataTable l_Rows, out Recorder l_Raised);
            DevComponents.DotNetBar.SuperGrid.SuperGridControl l_Grid = GridOf(l_View);
            Click(l_Grid, "Select All", -1);
            // The header click must write true into every source row and check every grid row.
            Assert.All(l_Rows.Rows.Cast<DataRow>(), r => Assert.True((bool)r["Select All"]));
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(l_Grid.PrimaryGrid.GetRowFromIndex(i).Checked));
            l_View.FindForm().Dispose();
        }
    }
}
