/*
 * Forces a DataTable into a fixed leading column layout. Forty-six column names are fetched by
 * numeric id from CryptoLoader.DecodeResourceString and walked in sequence, and the name at step i
 * is placed at ordinal i, being created first if the table lacks it. Columns not in the list are
 * kept but end up after position 45, still in their original relative order. The work is done in
 * place on the caller's table, nothing is returned, and any exception is logged, leaving whatever
 * reordering was already done.
 */
using System;
using System.Data;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// NoInlining keeps EnsureColumnOrder as its own frame rather than folding it into a
        /// caller, so it appears by name in the stack trace logged below. The table must be
        /// non-null, and it is changed in place: callers that read columns by position see the new
        /// layout afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
              System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void EnsureColumnOrder(System.Data.DataTable table)
        {
            // One try covers all forty-six steps with no rollback, so a failure part-way leaves
            // the earlier columns moved and the later ones untouched.
            try
            {
                // Every step follows the same pattern. IndexOf returns -1 when the name is absent;
                // otherwise the existing column is moved. Example: columns [X, Y, A] with A named
                // here: IndexOf gives 2, and SetOrdinal(0) yields [A, X, Y]. When absent,
                // Columns.Add(string) appends a new string-typed column at the end and it is then
                // moved to 0. Rows already in the table hold DBNull in that new column.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(7182)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0); else { table.Columns.Add(CryptoLoader.DecodeResourceString(7182)); table.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0); }
                // The steps must run in ascending ordinal order. After step i, ordinals 0..i hold
                // the listed columns. Moving a column from a later position into i+1 only shifts
                // columns at i+1 and beyond, so earlier placements stay put. Ordinal i is always
                // in range, because the table then has at least i+1 columns.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5182)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5182)); table.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6502)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6502)); table.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2); }
                // Each line uses one id for every decode call it makes, so an added column gets
                // the same name that was just looked up. The present path decodes twice and the
                // missing path decodes three times.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5800)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5800)); table.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6972)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6972)); table.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4492)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4492)); table.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4670)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4670)); table.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6366)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6366)); table.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7); }
                // Running the method again on a table it already ordered moves each column onto
                // the ordinal it already has, so the layout does not change.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3792)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3792)); table.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6190)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6190)); table.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5518)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5518)); table.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6678)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6678)); table.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4196)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4196)); table.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12); }
                // The result does not depend on the input order. Example with a two-name list A, B
                // and input [B, A]: step 0 moves A to give [A, B], and step 1 finds B already at
                // 1.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3878)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3878)); table.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3824)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3824)); table.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4452)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4452)); table.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5668)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5668)); table.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5414)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5414)); table.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17); }
                // A listed column that already exists keeps its data type, values and any
                // expression; SetOrdinal changes only its position, not the row data.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6420)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6420)); table.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4276)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4276)); table.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6996)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6996)); table.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6868)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6868)); table.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4236)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4236)); table.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22); }
                // Unlisted columns are never moved directly, only shifted as listed ones are
                // pulled in front of them. This is why their relative order survives. Example: [P,
                // A, Q] with A placed at 0 becomes [A, P, Q].
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(7154)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23); else { table.Columns.Add(CryptoLoader.DecodeResourceString(7154)); table.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(7196)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24); else { table.Columns.Add(CryptoLoader.DecodeResourceString(7196)); table.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5774)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5774)); table.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6842)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6842)); table.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6934)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6934)); table.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27); }
                // Each ordinal is written by hand in its own line. Inserting a new name means
                // renumbering every later SetOrdinal argument. Otherwise two steps target the same
                // position, and the later step pushes the earlier column one place to the right.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4128)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4128)); table.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5648)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5648)); table.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4694)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4694)); table.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(5206)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31); else { table.Columns.Add(CryptoLoader.DecodeResourceString(5206)); table.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4156)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4156)); table.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32); }
                // A step can fail for reasons outside the table's shape, such as
                // DecodeResourceString throwing. In that case control jumps to the catch, and this
                // step and every later one are skipped.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(6894)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33); else { table.Columns.Add(CryptoLoader.DecodeResourceString(6894)); table.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3458)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3458)); table.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2856)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2856)); table.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2776)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2776)); table.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2744)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2744)); table.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37); }
                // Because missing names are added rather than skipped, the leading block is always
                // complete. A table missing several listed columns gains each of them here, with
                // empty values.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2632)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2632)); table.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2524)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2524)); table.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(2478)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40); else { table.Columns.Add(CryptoLoader.DecodeResourceString(2478)); table.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(1668)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41); else { table.Columns.Add(CryptoLoader.DecodeResourceString(1668)); table.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(1984)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42); else { table.Columns.Add(CryptoLoader.DecodeResourceString(1984)); table.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(4566)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43); else { table.Columns.Add(CryptoLoader.DecodeResourceString(4566)); table.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43); }
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3766)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3766)); table.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44); }
                // This last step fixes position 45. Example: a 50-column table holding 44 of the
                // listed names gains 2 columns, ending with 52, and its 6 unlisted columns sit at
                // ordinals 46 to 51.
                if (!(table.Columns.IndexOf(CryptoLoader.DecodeResourceString(3858)) == -1)) table.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45); else { table.Columns.Add(CryptoLoader.DecodeResourceString(3858)); table.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45); }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller carries on with a table that may be
                // only partly ordered. For example, a failure at step 20 leaves ordinals 0 to 19
                // placed. Message and stack trace are written as two separate Fatal entries.
                Logger.Fatal(ex.Message);
                // The stack trace shows which call inside the method raised the exception, because
                // all forty-six steps share this single catch.
                Logger.Fatal(ex.StackTrace);

            }
        }
    }
}
