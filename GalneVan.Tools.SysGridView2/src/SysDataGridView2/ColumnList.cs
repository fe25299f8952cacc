/*
 * Shows a dialog where the user ticks which grid columns stay visible; each row holds a checkbox
 * in cell 0, the display name in cell 1 and a columndetails in its Tag. The dictionary constructor
 * fills rows at once, while the path constructor only stores the path, so the caller may subscribe
 * event_getdisplayname and then calls the public method_initColumnList to load rows from the XML
 * file. OK writes the ticks back into that file and closes, Cancel sets _bool_cancel and closes,
 * and the caller then reads method_getselectedList or method_getunselectedList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using GalneVan.Tools.SysGridView2;
using System.Xml.Linq;
using System.IO;
using System.Data;

namespace GalneVan.Tools.SysGridView2
{
    public partial class ColumnList : Form
    {
        private const string CLASS_NAME = " -- ColumnList";
        /// <summary>
        /// Set true only by the Cancel button; closing through OK leaves it false.
        /// </summary>
        public Boolean _bool_cancel = false;
        public delegate string delegate_getDisplayname(string pString_columnname);
        /// <summary>
        /// Lets the owner map an internal column name to the grid's current header text; a null or
        /// empty answer falls back to the XML attributes.
        /// </summary>
        public event delegate_getDisplayname event_getdisplayname;
        /// <summary>
        /// Stays null after the dictionary constructor; File.Exists(null) returns false, so loading
        /// from XML and saving then return at once.
        /// </summary>
        string _string_xmlfile_coulmnList = null;

        public ColumnList(Dictionary<string, columndetails> pDictionary_columndetails)
        {
            InitializeComponent();
            method_initColumnList(pDictionary_columndetails);
        }

        public ColumnList(string pString_xmlpath)
        {
            InitializeComponent();
            _string_xmlfile_coulmnList = pString_xmlpath;
        }

        private void method_initColumnList(Dictionary<string, columndetails> pDictionary_columndetails)
        {
            try
            {
                if (pDictionary_columndetails == null)
                    return;

                for (int int_index = 0; int_index < pDictionary_columndetails.Count; int_index++)
                {
                    string str_Key = null;
                    try
                    {
                        str_Key = pDictionary_columndetails.Keys.ElementAt<string>(int_index);
                        DGV_COLUMN_LIST.Rows.Add(new object[] { pDictionary_columndetails[str_Key]._bool_visible, pDictionary_columndetails[str_Key]._string_coulmnDisplayName });
                        // Rows.Count - 1 is the row just added because AllowUserToAddRows is
                        // false, so there is no trailing new row.
                        DGV_COLUMN_LIST.Rows[DGV_COLUMN_LIST.Rows.Count - 1].Tag = pDictionary_columndetails[str_Key];
                    }
                    catch (Exception ex)
                    {
                        MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", ex);
            }
        }
        public void method_initColumnList()
        {
            XDocument doc_column_config = null;
            IEnumerable<XElement> eles = null;
            try
            {
                if (!File.Exists(_string_xmlfile_coulmnList))
                    return;

                doc_column_config = XDocument.Parse(File.ReadAllText(_string_xmlfile_coulmnList));
                // The query is deferred: a column element missing either attribute throws inside
                // the foreach enumeration, outside the per-row try, so the outer catch ends the
                // load with only the rows added so far. Matching is case-sensitive, so "True" is
                // excluded.
                eles = from el in doc_column_config.Descendants("columns").Descendants("column")
                       where
                       el.Attribute("dispaly_column").Value.Equals("true") &&
                       el.Attribute("removeAllowed").Value.Equals("true")
                       select el;

                foreach (XElement ele in eles)
                {
                    string str_display_name = null;
                    try
                    {
                        // Name precedence is the grid header from the event, then DisplayName,
                        // then Name; for example, a null from the event and an empty DisplayName
                        // end at Name.
                        str_display_name = method_GetDisplayNameFromGrid(ele.Attribute("Name").Value);
                        if (String.IsNullOrEmpty(str_display_name))
                            str_display_name = ele.Attribute("DisplayName").Value;
                        if (String.IsNullOrEmpty(str_display_name))
                            str_display_name = ele.Attribute("Name").Value;

                        // Convert.ToBoolean accepts true or false in any case; other text throws,
                        // and the row is logged and skipped.
                        DGV_COLUMN_LIST.Rows.Add(new object[] { Convert.ToBoolean(ele.Attribute("column_checked").Value), 
                                                str_display_name
                                              });

                        // The Tag keeps the internal Name, which method_saveColumnSelection
                        // matches against the XML.
                        DGV_COLUMN_LIST.Rows[DGV_COLUMN_LIST.Rows.Count - 1].Tag = new columndetails(ele.Attribute("Name").Value, str_display_name, Convert.ToBoolean(ele.Attribute("column_checked").Value));
                    }
                    catch (Exception axe)
                    {
                        MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", axe);
                    }
                }
            }
            catch (Exception axe)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", axe);
            }
        }
        private string method_GetDisplayNameFromGrid(string pString_columnName)
        {
            string str_display = null;
            try
            {
                // An exception from a subscriber is logged and treated like no answer.
                if (event_getdisplayname != null)
                    str_display = event_getdisplayname.Invoke(pString_columnName);
            }
            catch (Exception ex)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " method_GetDisplayNameFromGrid ", ex);
            }
            return str_display;
        }
        private void button_OK_Click(object sender, EventArgs e)
        {
            try
            {
                // Save errors are logged inside method_saveColumnSelection, so the dialog still
                // closes.
                method_saveColumnSelection();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void method_saveColumnSelection()
        {
            XDocument doc_column_config = null;
            IEnumerable<XElement> eles = null;
            try
            {
                if (!File.Exists(_string_xmlfile_coulmnList))
                    return;

                doc_column_config = XDocument.Parse(File.ReadAllText(_string_xmlfile_coulmnList));

                for (int int_index = 0; int_index < DGV_COLUMN_LIST.Rows.Count; int_index++)
                {
                    eles = null;
                    try
                    {
                        // Only the first column element whose Name equals the row's Tag name is
                        // updated; a row with no match leaves the file unchanged, and a Tag that
                        // is not a columndetails throws here and is logged for that row only.
                        eles = from el in doc_column_config.Descendants("columns").Descendants("column")
                               where
                               (string)el.Attribute("Name") == (((columndetails)DGV_COLUMN_LIST.Rows[int_index].Tag)._string_columnName)
                               select el;

                        foreach (XElement ele in eles)
                        {
                            // The checkbox value is written as XML text that the load step's
                            // Convert.ToBoolean reads back.
                            ele.Attribute("column_checked").SetValue(DGV_COLUMN_LIST[0, int_index].Value);
                            break;
                        }
                    }
                    catch (Exception axe)
                    {
                        MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", axe);
                    }
                }
                // The whole document is written back even if some rows failed; column elements not
                // shown in the grid keep their values.
                doc_column_config.Save(_string_xmlfile_coulmnList);
            }
            catch (Exception axe)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " method_initColumnList ", axe);
            }
        }
        /// <summary>
        /// Returns display names from cell 1, not internal names, or null if the query throws.
        /// </summary>
        public List<string> method_getselectedList()
        {
            List<string> list_columnselected = null;
            try
            {
                // Reads the grid rows themselves; the constructors fill rows directly, with no
                // bound view.
                list_columnselected = (from DataGridViewRow d in DGV_COLUMN_LIST.Rows where !d.IsNewRow && Convert.ToBoolean(d.Cells[0].Value) select Convert.ToString(d.Cells[1].Value)).ToList<string>();
            }
            catch (Exception ex)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " === method_getselectedList ", ex);
            }
            return list_columnselected;
        }
        public List<string> method_getunselectedList()
        {
            List<string> list_columnselected = null; ;
            try
            {
                // A row whose checkbox cell is null counts as unselected, since
                // Convert.ToBoolean(null) is false.
                list_columnselected = (from DataGridViewRow d in DGV_COLUMN_LIST.Rows where !d.IsNewRow && !Convert.ToBoolean(d.Cells[0].Value) select Convert.ToString(d.Cells[1].Value)).ToList<string>();
                
            }
            catch (Exception ex)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " === method_getselectedList ", ex);
            }

            return list_columnselected;
        }
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                _bool_cancel = true;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void checkBox_ColumnHeader_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                for (int int_index = 0; int_index < DGV_COLUMN_LIST.Rows.Count; int_index++)
                {
                    // Every row, including rows the user never touched, takes the header box's
                    // state.
                    DGV_COLUMN_LIST.Rows[int_index].Cells[0].Value = checkBox_ColumnHeader.Checked;
                }
                // Pushes the new value into a checkbox cell that is currently being edited, so it
                // doesn't show a stale tick.
                DGV_COLUMN_LIST.RefreshEdit();
            }
            catch (Exception ex)
            {
                MessageClass._object_LogFile.LogError(CLASS_NAME, " === checkBox_ColumnHeader_CheckedChanged ", ex);
            }
        }
    }
}
