/*
 * Supplies pages of table rows to the grid and builds SQLite SELECT text for them. Rows, columns
 * and the row count come from event handlers the owner attaches. Columns and the column-name list
 * are cached after their first non-null result, and RowCount asks its handler while the cached
 * count is -1. Query text is built in layers: CreateSqlQuery asks prepareFilter for a WHERE body,
 * prepareFilter runs each caller filter and then two ROWID bounds through addFilterToQuery, and
 * prepareReadQuery wraps the result in SELECT ... FROM [TABLE]. The constructors that take a
 * connection string open a connection and keep only a command created from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data.SqlClient;
using Finisar.SQLite;
using GalneVan.Tools.SysGridView2.Enumerators;

namespace GalneVan.Tools.SysGridView2.Model
{
    public class DataRetriever : IDataPageRetriever
    {
        private const string CLASS_NAME = "DataRetriever";

        internal string tableName;
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("DataRetriever");

        public delegate DataTable GetRecordsDelegate(int lowerPageBoundary, int rowsPerPage, SuperGridBindingParams p_bindingParams);
        /// <summary>
        /// Invoked by the SuperGridBindingParams overload of SupplyPageOfData; with no handler
        /// attached, that overload returns null.
        /// </summary>
        public event GetRecordsDelegate event_GetRecordsOfTable;

        public delegate DataColumnCollection GetColumnsOfTableDelegate();
        /// <summary>
        /// Called on each read of Columns until it returns a non-null collection, which Columns
        /// then keeps.
        /// </summary>
        public event GetColumnsOfTableDelegate event_GetColumnsOfTable;

        public delegate int GetRowsCountOfTableDelegate();
        /// <summary>
        /// Read by RowCount on every access while rowCountValue is -1.
        /// </summary>
        public event GetRowsCountOfTableDelegate event_GetRowsCountOfTable;

        /// <summary>
        /// Created by the constructors from the connection they open; stays null after the
        /// parameterless constructor or when opening fails.
        /// </summary>
        private SQLiteCommand command;
        internal string DBPath = string.Empty;
        /// <summary>
        /// Set by the constructors and overwritten by every CreateSqlQuery call with the latest
        /// WHERE body.
        /// </summary>
        private string filter;
        private SortColumns sort_column;
        internal Filter[] m_FilterList = null;

        internal int RowCount
        {
            get
            {
                string strRowCount = string.Empty;

                try
                {
                    // -1 means no count is cached, so each read goes to the handler. With no
                    // handler the call throws, the catch logs it and -1 is returned.
                    if (rowCountValue == -1)
                    {
                        return event_GetRowsCountOfTable();
                    }

                    return rowCountValue;
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "RowCount property get", ex);
                }
                return rowCountValue;
            }
        }

        private int rowCountValue = -1;

        internal DataColumnCollection Columns
        {
            get
            {
                try
                {
                    // A null result from the handler is not kept, so the next read asks again.
                    // With no handler the NullReferenceException is logged and null is returned.
                    if (columnsValue != null)
                    {
                        return columnsValue;
                    }
                    columnsValue = this.event_GetColumnsOfTable();

                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "Columns property get", ex);
                }
                return columnsValue;
            }
        }

        private DataColumnCollection columnsValue;
        private string columnToSortBy;
        private string CommaSeparatedListOfColumnNames
        {
            get
            {
                try
                {
                    if (commaSeparatedListOfColumnNamesValue != null)
                    {
                        return commaSeparatedListOfColumnNamesValue;
                    }

                    StringBuilder strCommaSeaperatedList = new StringBuilder();
                    bool first = true;
                    // Joins names with a comma and a space, so columns Id and Name give "Id,
                    // Name". If Columns is null the loop throws, the error is logged and null
                    // comes back uncached.
                    foreach (DataColumn column in Columns)
                    {
                        if (first == false)
                        {
                            strCommaSeaperatedList.Append(", ");
                        }
                        strCommaSeaperatedList.Append(column.ColumnName);
                        first = false;
                    }
                    commaSeparatedListOfColumnNamesValue = strCommaSeaperatedList.ToString();

                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "Columns property get", ex);
                }
                return commaSeparatedListOfColumnNamesValue;
            }
        }

        private string commaSeparatedListOfColumnNamesValue = null;
        /// <summary>
        /// Passed to prepareReadQuery as the field list; null or an empty array selects *.
        /// </summary>
        internal string[] ColumnsToRead = null;

        SQLiteDataAdapter adapter = new SQLiteDataAdapter();
        internal DataRetriever(string connectionString, string tableName)
        {
            string strMethodName = "DataRetriever CTOR ";
            try
            {
                // Construct database command
                SQLiteConnection myConnection = new SQLiteConnection(connectionString);
                // Open throws on a bad connection string or file. The catch logs it, and command
                // stays null and tableName unset because both are assigned after Open.
                myConnection.Open();
                command = myConnection.CreateCommand();

                this.tableName = tableName;
            }
            catch (Exception exctc)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, exctc);

            }
        }

        internal DataRetriever()
        {
            string strMethodName = "DataRetriever CTOR ";
            try
            {

            }
            catch (Exception exctc)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, exctc);

            }
        }

        internal DataRetriever(string connectionString, string tableName, string filter)
        {
            string strMethodName = "DataRetriever CTOR ";
            try
            {
                // Construct database command
                SQLiteConnection myConnection = new SQLiteConnection(connectionString);
                myConnection.Open();
                command = myConnection.CreateCommand();

                this.tableName = tableName;
                this.filter = filter;
            }
            catch (Exception exctc)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, exctc);

            }
        }

        /// <summary>
        /// Table name, filter and sort column are all taken from the params object.
        /// </summary>
        internal DataRetriever(string connectionString, FilterParams p_objParams)
        {
            string strMethodName = "DataRetriever CTOR ";
            try
            {
                // Construct database command
                SQLiteConnection myConnection = new SQLiteConnection(connectionString);
                myConnection.Open();
                command = myConnection.CreateCommand();
                
                this.tableName = p_objParams.TableName;
                this.filter = p_objParams.Filter;
                this.sort_column = p_objParams.Sort_Column;
            }
            catch (Exception exctc)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, exctc);
            }
        }

        public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage, FilterParams p_Filterparams)
        {
            string strQuery = string.Empty;

            DataTable dt = null;
            DataSet dataSet = null;
            try
            {

                strQuery = CreateSqlQuery(lowerPageBoundary, rowsPerPage, p_Filterparams);

                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    dt = dataSet.Tables[0];
                }

            }
            catch (Exception)
            {
                throw;
            }
            return dt;
        }

        /// <summary>
        /// Forwards the request unchanged to the attached handler and rethrows whatever it throws.
        /// </summary>
        public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage, SuperGridBindingParams p_bindingParams)
        {
            DataTable dt = null;
            try
            {
                if (this.event_GetRecordsOfTable != null)
                    dt = this.event_GetRecordsOfTable(lowerPageBoundary,rowsPerPage, p_bindingParams);
            }
            catch (Exception )
            {
                throw;
            }

            return dt;
        }

        /// <summary>
        /// Returns an empty string for null params. A null FilterList is replaced with an empty
        /// list on the caller's own object, so the caller sees that change. The WHERE body built
        /// here also replaces the filter field, and no ORDER BY is added because null is passed as
        /// the order.
        /// </summary>
        private string CreateSqlQuery(int lowerPageBoundary, int rowsPerPage, FilterParams p_Filterparams)
        {
            StringBuilder query = new StringBuilder();
            try
            {
                if (p_Filterparams != null)
                {
                    if (p_Filterparams.FilterList == null)
                    {
                        p_Filterparams.FilterList = new List<Filter>();
                    }

                    filter = this.prepareFilter(lowerPageBoundary, rowsPerPage, p_Filterparams.FilterList, null);

                    query = prepareReadQuery(p_Filterparams.TableName, ColumnsToRead, filter);
                }
                else
                    return string.Empty;
            }
            catch (Exception)
            {
                throw;
            }


            return query.ToString();
        }

        private StringBuilder prepareReadQuery(string tableName, string[] fields, string filter)
        {
            // A null or empty table name throws before any text is built.
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }
            try
            {
                StringBuilder sb = new StringBuilder(100);
                sb.Append("SELECT ");

                // A non-empty field list is joined with commas, so {"Id","Name"} gives "SELECT
                // Id,Name".
                if (fields != null)
                {
                    if (fields.Length > 0)
                    {
                        sb.Append(string.Join(",", fields));
                    }
                    else
                    {
                        sb.Append("*");
                    }
                }
                else
                {
                    sb.Append("*");
                }

                if(tableName!=null)
                    sb.Append(" FROM [" + tableName.ToUpper() + "]");

                if (filter != null && filter !="")
                {
                    filter = filter.Trim();

                    if (filter != "")
                    {
                        // The check is case-sensitive, so only a filter already starting with
                        // upper-case WHERE is appended as it stands. Otherwise WHERE is added, so
                        // "ROWID > 0" gives "SELECT * FROM [T] WHERE ROWID > 0".
                        if (!filter.StartsWith("WHERE"))
                            sb.Append(" WHERE " + filter);
                        else
                            sb.Append(" " + filter);
                    }
                }
                return sb;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Two AND-joined bounds select ROWIDs in the range (lower, lower + rows]. For example,
        /// lowerPageBoundary 100 and rowsPerPage 50 give ROWID &gt; 100 AND ROWID &lt;= 150. The
        /// page is taken by ROWID value, not by row position.
        /// </summary>
        private List<Filter> GetCacheFilters(int lowerPageBoundary, int rowsPerPage)
        {
            List<Filter> filter = new List<Filter>();
            try
            {
                Filter filterParams;

                filterParams = new Filter();
                filterParams.FieldName = RowNumber;
                filterParams.Operator = Operator.GREATERTHAN;
                filterParams.Value = lowerPageBoundary;
                filterParams.Conjunction = Conjunction.AND;

                filter.Add(filterParams);

                filterParams = new Filter();
                filterParams.Conjunction = Conjunction.AND;
                filterParams.FieldName = RowNumber;
                filterParams.Operator = Operator.LESSTHANEQUALTO;
                filterParams.Value = lowerPageBoundary + rowsPerPage;

                filter.Add(filterParams);
            }
            catch (Exception ex)
            {
                  throw ex;
            }
            return filter;
        }

        #region Private methods

        /// <summary>
        /// SQLite's built-in row key, used as the paging column.
        /// </summary>
        private const string RowNumber = "ROWID";


        /// <summary>
        /// Returns a WHERE body without the WHERE keyword: caller filters in list order, then the
        /// two ROWID bounds, then an optional ORDER BY. A null list returns an empty string with no
        /// paging bounds. Any exception is swallowed and the text built so far is returned.
        /// </summary>
        public string prepareFilter(int lowerpageBoundry, int rowsperpage, List<Filter> filters, SortColumns p_Order)
        {
            string query = string.Empty;
            try
            {
                if (filters == null)
                    return string.Empty;

                foreach (Filter objFilter in filters)
                {
                    addFilterToQuery(objFilter, ref query);
                }
                // With an empty caller list the first ROWID bound starts the text, so it gets no
                // conjunction.
                foreach (Filter objFilter in GetCacheFilters(lowerpageBoundry, rowsperpage))
                {
                    addFilterToQuery(objFilter, ref query);
                }
                if (p_Order != null)
                {
                    // Appends " Order by " followed by the column name, a space and sortorder.
                    query = query + " Order by " + p_Order.ColumnName + " " + p_Order.sortorder;
                }

            }
            catch (Exception)
            {
            }

            return query;
        }


        /// <summary>
        /// Appends one "field operator value" term to query. An error while building the term is
        /// caught by the inner catch, so that filter is dropped and query keeps its earlier text.
        /// </summary>
        private void addFilterToQuery(Filter filter, ref string query)
        {
            List<string> m_IN_strings = filter.ListValue;
            string conjunction = string.Empty;
            try
            {
                // A conjunction goes before every term except the first. It is added with the
                // term, so a term that fails to build leaves no conjunction behind.
                if (!string.IsNullOrEmpty(query))
                {
                    conjunction = " " + filter.Conjunction.ToString() + " ";
                }
                try
                {
                    string fieldName = null;
                    if (!filter.FieldName.Contains("strftime"))
                    {
                        fieldName = fieldName + filter.FieldName + " ";
                    }
                    else
                    {
                        fieldName = fieldName + filter.FieldName + " ";
                    }


                    string value1 = null;
                    // IN renders every ListValue entry quoted, with single quotes doubled, so
                    // ["a", "O'Neil"] gives " ('a','O''Neil')". A null ListValue throws inside the
                    // inner try, so the term is dropped.
                    if (filter.Operator == Operator.IN)
                    {
                        bool first = true;
                        value1 = " (";
                        foreach (string i in m_IN_strings)
                        {

                            if (first != true) value1 += ",";
                            value1 = value1 + "'" + i.Replace("'", "''") + "'";
                            first = false;
                        }
                        value1 += ")";
                    }
                    else
                    {
                        if (filter.Operator == Operator.LIKE)
                        {
                            // LIKE always matches a substring, so the value abc becomes '%abc%'.
                            value1 = "'%" + filter.Value.ToString().Replace("'", "''") + "%'";
                        }
                        else
                            if (filter.FieldName.Contains("strftime"))
                            {
                                // A value compared with a strftime expression is always quoted as
                                // text, even when it is numeric.
                                value1 = "'" + filter.Value.ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                if (filter.Value == null)
                                {
                                    value1 = "'" + value1 + "'";
                                }
                                else
                                {
                                    string strValue = filter.Value.ToString();
                                    // The text null and numeric literals such as 42 or -1.5e3 go
                                    // in unquoted. Anything else is quoted, so 12abc becomes
                                    // '12abc'.
                                    if (strValue == "null" || IsNumericLiteral(strValue))
                                    {
                                        value1 = strValue;
                                    }
                                    else
                                    {
                                        value1 = "'" + strValue.Replace("'", "''") + "'";
                                    }
                                }
                            }
                    }

                    // Each operator adds its SQL symbol after the field name, and an unknown
                    // operator falls back to =. IN and LIKE add spaces on both sides, so a term
                    // reads "name  IN  (...)".
                    switch (filter.Operator)
                    {
                        case Operator.EQUALTO:
                            fieldName += "= ";
                            break;
                        case Operator.GREATERTHAN:
                            fieldName += "> ";
                            break;
                        case Operator.GREATERTHANEQUALTO:
                            fieldName += ">= ";
                            break;
                        case Operator.LESSTHAN:
                            fieldName += "< ";
                            break;
                        case Operator.LESSTHANEQUALTO:
                            fieldName += "<= ";
                            break;
                        case Operator.NOTEQUALTO:
                            fieldName += "<>";
                            break;
                        case Operator.LIKE:
                            fieldName += " LIKE ";
                            break;
                        case Operator.IN:
                            fieldName += " IN ";
                            break;
                        default:
                            fieldName += "= ";
                            break;
                    }
                    // Only EQUALTO and the default leave fieldName ending in " = ". Paired with an
                    // unquoted null they become "field Is null", since = null matches no row in
                    // SQL.
                    if (fieldName.EndsWith(" = ") && value1 == "null")
                    {
                        query = query + conjunction + fieldName.Replace(" = ", " Is ") + value1;
                    }
                    else
                    {
                        query = query + conjunction + fieldName + value1;
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static bool IsNumericLiteral(string value)
        {
            // Accepts an optional sign, digits with an optional fraction or a leading-dot
            // fraction, and an optional exponent. "5", "-1.5", ".5", "3." and "2e-4" match; "1,5",
            // "" and "0x1F" do not.
            return Regex.IsMatch(value, "^[-+]?(\\d+(\\.\\d*)?|\\.\\d+)([eE][-+]?\\d+)?$");
        }

        #endregion
    }
}
