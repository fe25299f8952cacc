using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalneVan.Tools.SysGridView2;
using GalneVan.Tools.SysGridView2.Enumerators;
using GalneVan.Tools.SysGridView2.Model;
using Xunit;
using static MailExaminer.Tests.UI.UiHelper;

namespace MailExaminer.Tests.UI
{
    // The grid and view tests open modal dialogs: they run one at a time.
    [Collection("UI dialogs")]
    public class GridTests
    {
        private static SysDataGridView2 Grid(out Form p_Form)
        {
            DataTable l_Table = new DataTable();
            l_Table.Columns.Add("Name", typeof(string));
            l_Table.Columns.Add("Size", typeof(double));
            l_Table.Columns.Add("Date", typeof(DateTime));
            for (int i = 1; i <= 5; i++)
                l_Table.Rows.Add("item" + i, (double)i, new DateTime(2020, 1, i, 10, 0, 0));
            // The mode the views set: virtual rows from an in-memory table.
            SysDataGridView2 l_Grid = new SysDataGridView2 { GridMode = Mode.Normal };
            p_Form = Host(l_Grid);
            l_Grid.SetColumnsOfGridView(l_Table);
            l_Grid.SetVirtualDataSource(l_Table);
            return l_Grid;
        }

        private static string[] Shown(SysDataGridView2 p_Grid)
        {
            DataGridView l_View = View(p_Grid);
            return Enumerable.Range(0, l_View.RowCount).Select(r => Convert.ToString(l_View["Name", r].Value)).ToArray();
        }

        [Fact]
        public void ATableOfFiveRowsShowsThem()
        {
            SysDataGridView2 l_Grid = Grid(out Form l_Host);
            Assert.Equal(new[] { "item1", "item2", "item3", "item4", "item5" }, Shown(l_Grid));
            Assert.Equal("4", Convert.ToString(View(l_Grid)["Size", 3].Value));
            l_Host.Dispose();
        }

        [Fact]
        public void TheNumericFilterKeepsTheMatchingRows()
        {
            SysDataGridView2 l_Grid = Grid(out Form l_Host);
            Answer<NumericFilter>(f =>
            {
                Find<ComboBox>(f, "comboBox1_Operator").SelectedItem = ">=";
                Find<TextBox>(f, "textBox1_NumberValue").Text = "4";
                Find<Button>(f, "button_OK").PerformClick();
            });
            Click(l_Grid, "Size", -1, p_X: View(l_Grid).Columns["Size"].Width - 4);
            Assert.Equal(new[] { "item4", "item5" }, Shown(l_Grid));
            l_Host.Dispose();
        }

        [Fact]
        public void TheDateFilterKeepsTheRowsOfTheRange()
        {
            SysDataGridView2 l_Grid = Grid(out Form l_Host);
            Answer<FrmDateTimePicker>(f =>
            {
                Find<DateTimePicker>(f, "dateTimePicker_From").Value = new DateTime(2020, 1, 2);
                Find<DateTimePicker>(f, "dateTimePicker_To").Value = new DateTime(2020, 1, 3);
                Find<Button>(f, "button_OK").PerformClick();
            });
            Click(l_Grid, "Date", -1, p_X: View(l_Grid).Columns["Date"].Width - 4);
            Assert.Equal(new[] { "item2", "item3" }, Shown(l_Grid));
            l_Host.Dispose();
        }

        [Fact]
        public void TheDatabaseQueryListsTheValuesOfAnInFilter()
        {
            DataRetriever l_Retriever = (DataRetriever)Activator.CreateInstance(typeof(DataRetriever), true);
            List<Filter> l_Filters = new List<Filter> {
                new Filter { FieldName = "Name", Operator = Operator.LIKE, Value = "item" },
                new Filter { FieldName = "Folder", Operator = Operator.IN, ListValue = new List<string> { "Inbox", "Bob's" } } };
            Assert.Equal("Name  LIKE '%item%' AND Folder  IN  ('Inbox','Bob''s') AND ROWID > 0 AND ROWID <= 50",
                l_Retriever.prepareFilter(0, 50, l_Filters, null));
        }

        [Fact]
        public void TheColumnVisibilityDialogHidesAColumn()
        {
            string l_Xml = Path.Combine(Path.GetTempPath(), "ui-columns-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(l_Xml, "<columns><column Name=\"Name\" DisplayName=\"Name\" dispaly_column=\"true\" removeAllowed=\"true\" column_checked=\"true\"/>"
                + "<column Name=\"Date\" DisplayName=\"Date\" dispaly_column=\"true\" removeAllowed=\"true\" column_checked=\"true\"/></columns>");
            SysDataGridView2 l_Grid = Grid(out Form l_Host);
            l_Grid._bool_CUSTOMIZED_COLUMNS = true;
            l_Grid._string_CustomizedColumnxmlpath = l_Xml;
            Answer<ColumnList>(f =>
            {
                Find<DataGridView>(f, "DGV_COLUMN_LIST")[0, 1].Value = false;
                Find<Button>(f, "button_OK").PerformClick();
            });
            // The "Column Visibility" item of the header's context menu.
            typeof(SysDataGridView2).GetMethod("object_contextmenu_event_coulmnvisibility", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(l_Grid, new object[] { null, EventArgs.Empty });
            Assert.False(l_Grid.PrimaryGrid.Columns["Date"].Visible);
            Assert.True(l_Grid.PrimaryGrid.Columns["Name"].Visible);
            Assert.Contains("column_checked=\"false\"", File.ReadAllText(l_Xml));
            l_Host.Dispose();
            File.Delete(l_Xml);
        }
    }
}
