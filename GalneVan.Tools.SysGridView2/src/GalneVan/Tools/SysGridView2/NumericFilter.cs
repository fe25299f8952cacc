/*
 * Dialog that collects a numeric filter: an operator from the combo box and either one value or,
 * for BETWEEN, two range values. A change of operator switches which text boxes are visible. The
 * OK handler checks the visible boxes, then copies them into the public m_FirstNumberValue,
 * m_SecondNumberValue and m_Operator fields and closes. Callers read Selected, Canceled and those
 * fields after the form closes. Checking the enable box turns the filter off and lets OK close
 * without values.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace GalneVan.Tools.SysGridView2
{
    public partial class NumericFilter : Form
    {
        internal const string CLASS_NAME = "NumericFilter";
        internal static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("NumericFilter");
        /// <summary>
        /// Set only by the OK paths that close the form; exposed as Selected.
        /// </summary>
        private bool m_bOkClicked = false;
        /// <summary>
        /// Set by the Cancel button; exposed as Canceled.
        /// </summary>
        internal bool m_bCanceled = false;

        public string m_FirstNumberValue = string.Empty;
        public string m_SecondNumberValue = string.Empty;
        public string m_Operator = string.Empty;
        /// <summary>
        /// Cleared when the check box is checked; while false, OK skips all validation.
        /// </summary>
        public bool m_FilterEnabled = true;

        public NumericFilter()
        {
            InitializeComponent();
            // Selecting index 0 raises SelectedValueChanged, so box visibility matches the first
            // operator before the form shows.
            comboBox1_Operator.SelectedIndex=0;
        }

        #region Properties
        public bool Canceled
        {
            get
            {
                return m_bCanceled;
            }
        }
        public bool Selected
        {
            get
            {
                return m_bOkClicked;
            }
        }
        #endregion
        /// <summary>
        /// Also runs on Escape, because the designer sets this button as the form's CancelButton.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            try
            {

                m_bCanceled = true;
                Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "button_Cancel_Click", ex);
            }
        }
        private void button_OK_Click(object sender, EventArgs e)
        {
            // Allows an optional minus sign, digits and an optional fraction with at least one
            // digit, so "-5", "3.25" and ".5" pass while "1." and "+2" fail. It also matches an
            // empty string, which is why each box is checked for "" first.
            Regex objNumericRegex = new Regex("^-?\\d*(\\.\\d+)?$");
            try
            {
                if (m_FilterEnabled)
                {
                    if (comboBox1_Operator.SelectedItem == null)
                    {
                        SysUtil.ShowAlert("Example Product", "Please input valid data");
                    }
                    else if (comboBox1_Operator.SelectedItem.ToString() == "BETWEEN")
                    {
                        if ((textBox_RangeFirstNumber.Text != "") && (textBox_RangeSecondNumber.Text != "")
                             && (objNumericRegex.IsMatch(textBox_RangeFirstNumber.Text))
                             && (objNumericRegex.IsMatch(textBox_RangeSecondNumber.Text)))
                        {
                            m_FirstNumberValue = textBox_RangeFirstNumber.Text;
                            m_SecondNumberValue = textBox_RangeSecondNumber.Text;
                            m_Operator = comboBox1_Operator.SelectedItem.ToString();
                            m_Operator = comboBox1_Operator.SelectedItem.ToString();

                            m_bOkClicked = true;
                            Close();
                        }
                        else
                        {
                            SysUtil.ShowAlert("Example Product", "Please input VALID data");

                        }
                    }
                    else
                    {
                        if ((textBox1_NumberValue.Text != "") && (objNumericRegex.IsMatch(textBox1_NumberValue.Text)))
                        {
                            m_FirstNumberValue = textBox1_NumberValue.Text;
                            m_Operator = comboBox1_Operator.SelectedItem.ToString();

                            m_bOkClicked = true;
                            Close();
                        }
                        else
                        {
                            SysUtil.ShowAlert("Example Product", "Please input valid data");
                        }
                    }

                }
                else
                {
                    // With the filter off, OK closes as selected without touching the stored
                    // values, so they keep whatever an earlier OK set.
                    m_bOkClicked = true;
                    Close();
                }
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "button_OK_Click", ex);
            }
        }


        private void checkBox_EnableFilter_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Checking the box turns the filter off: it clears all inputs and greys out the
                // group box. Unchecking turns the filter back on.
                if (checkBox_EnableFilter.Checked == false)
                {
                    m_FilterEnabled = true;
                    groupBox_NumericFilter.Enabled = true;

                }
                else
                {
                    textBox_RangeFirstNumber.Text = "";
                    textBox_RangeSecondNumber.Text = "";
                    textBox1_NumberValue.Text = "";
                    comboBox1_Operator.Text = "";
                    groupBox_NumericFilter.Enabled = false;
                    m_FilterEnabled = false;

                }
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "checkBox_EnableFilter_CheckedChanged", ex);
            }
        }

        private void comboBox1_Operator_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The item text is upper-cased before comparing, so any casing of BETWEEN shows
                // the two range boxes and hides the single-value box. A null SelectedItem throws
                // here and is logged.
                if (comboBox1_Operator.SelectedItem.ToString().ToUpper() == "BETWEEN")
                {
                    textBox_RangeFirstNumber.Visible = true;
                    textBox_RangeSecondNumber.Visible = true;
                    textBox1_NumberValue.Visible = false;
                }
                else
                {
                    textBox_RangeFirstNumber.Visible = false;
                    textBox_RangeSecondNumber.Visible = false;
                    textBox1_NumberValue.Visible = true;
                }
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "comboBox1_Operator_SelectedValueChanged", ex);
            }
        }
    }
}
