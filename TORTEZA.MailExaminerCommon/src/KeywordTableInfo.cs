/*
 * Returns an empty DataTable for keyword entries, with an id, the keyword text, a serialize path
 * and a hit count.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class KeywordTableInfo
    {
        public static DataTable getTableWithKeywordCols()
        {
            DataTable KeywordTable = new DataTable();
            try
            {
                // Every column is string-typed, so HitCount holds its number as text and must be
                // parsed before any arithmetic.
                KeywordTable.Columns.Add("KeywordId");
                KeywordTable.Columns.Add("Keyword");
                KeywordTable.Columns.Add("SerializePath");
                KeywordTable.Columns.Add("HitCount");
            }
            catch (Exception e)
            { }      
            return KeywordTable;
        }
    }
}
