/*
 * Puts a DataTable's columns into one fixed order and adds any that are missing, changing the
 * table in place. OrderColumns goes through 46 column names, each taken from
 * CryptoLoader.DecodeResourceString by a numeric key. For each name it either moves the existing
 * column to the next ordinal, counting from 0 up to 45, or appends a new column first and then
 * moves it. If the 46 names are distinct, a full run leaves them at positions 0 to 45, and every
 * other column the table held sits after them in its earlier relative order. Any exception ends
 * the pass and is logged through Logger, so the table may come back only partly ordered.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using log4net;
using Cryptography.Loader;
using PrinoVex.Recovery;


namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// With inlining turned off, OrderColumns keeps its own stack frame. The stack trace logged
        /// in the catch block therefore names this method rather than being folded into whichever
        /// caller invoked it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        private void OrderColumns(DataTable o)
        {
            // One try block covers all 46 steps. If step k throws, columns 0 to k-1 are already in
            // place and stay there, and steps k to 45 are never run. Nothing is rolled back, so
            // the table is left half ordered rather than restored.
            try
            {
                // DataColumnCollection.IndexOf returns -1 when no column has this name, and that
                // choice decides between moving and adding. SetOrdinal(0) pulls the column to the
                // front and shifts everything before it one place right. For example, columns [A,
                // B, X], where X matches this name, become [X, A, B].
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7182)) != -1) o.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0);
                else
                {
                    // Columns.Add with only a name appends a new string-typed column at the end of
                    // the table. Any rows the table already holds get DBNull in it. The next line
                    // then moves it to the front, so [A, B] becomes [A, B, N] and then [N, A, B].
                    o.Columns.Add(CryptoLoader.DecodeResourceString(7182));
                    o.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0);
                }

                // The blocks must run in this order. Step k moves a column from an index of at
                // least k down to k. Columns at 0 to k-1 come before both positions and so are not
                // shifted, provided the names are distinct. For example, step 1 on [N, A, B, Y]
                // moves Y to give [N, Y, A, B], and N stays at 0.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5182)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1);
                else
                {
                    // The name is decoded again on each use rather than held in a local. A present
                    // column costs two decodes (IndexOf and the indexer), and a missing one costs
                    // three (IndexOf, Add and the indexer).
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5182));
                    o.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1);
                }

                // SetOrdinal(k) needs k to be below Columns.Count. That holds here because the
                // earlier steps and this one together make sure at least k + 1 columns exist. At
                // step 2 the table has at least three columns, whichever branch each step took.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6502)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6502));
                    o.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5800)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5800));
                    o.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6972)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6972));
                    o.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4492)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4492));
                    o.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4670)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4670));
                    o.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6);
                }

                // When a column already sits at its target ordinal, SetOrdinal leaves the order as
                // it is. Running OrderColumns a second time on a table it has already ordered
                // finds every name present at its slot, so it adds nothing and moves nothing.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6366)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6366));
                    o.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3792)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3792));
                    o.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6190)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6190));
                    o.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5518)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5518));
                    o.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6678)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6678));
                    o.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4196)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4196));
                    o.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12);
                }

                // Moving a column with SetOrdinal changes only its position in the collection. The
                // values each row holds under that column go with it, so no data moves between
                // columns.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3878)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3878));
                    o.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3824)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3824));
                    o.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4452)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4452));
                    o.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5668)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5668));
                    o.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5414)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5414));
                    o.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6420)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6420));
                    o.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18);
                }

                // Each block repeats one pattern: test whether the name is present, add the column
                // if it is not, then fix its ordinal. To change the target layout, you add, remove
                // or reorder whole blocks. The ordinals passed to SetOrdinal must stay a gapless
                // run 0, 1, 2 and so on in block order, or the earlier steps' placements get
                // shifted.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4276)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4276));
                    o.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6996)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6996));
                    o.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6868)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6868));
                    o.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4236)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4236));
                    o.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7154)) != -1) o.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(7154));
                    o.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7196)) != -1) o.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(7196));
                    o.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5774)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5774));
                    o.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6842)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6842));
                    o.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6934)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6934));
                    o.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27);
                }

                // If the table starts with no columns, every step takes the Add branch. After step
                // k there are exactly k + 1 columns, and the newly added one is already last at
                // index k, so SetOrdinal does not move it. At this step an empty table gains its
                // 29th column at index 28.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4128)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4128));
                    o.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5648)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5648));
                    o.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4694)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4694));
                    o.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5206)) != -1) o.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(5206));
                    o.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4156)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4156));
                    o.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6894)) != -1) o.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(6894));
                    o.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33);
                }

                // If this step throws, ordinals 0 to 33 are already set. The columns named by this
                // block and the eleven after it stay where they were or stay missing, and that
                // partial state is what the caller gets back.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3458)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3458));
                    o.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2856)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2856));
                    o.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2776)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2776));
                    o.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2744)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2744));
                    o.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2632)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2632));
                    o.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2524)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2524));
                    o.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39);
                }

                // Adding a missing column here widens every existing row by one DBNull field. The
                // value of this column is therefore DBNull for all rows read before OrderColumns
                // ran, and any code that reads it has to allow for that.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2478)) != -1) o.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(2478));
                    o.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(1668)) != -1) o.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(1668));
                    o.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(1984)) != -1) o.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(1984));
                    o.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4566)) != -1) o.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(4566));
                    o.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43);
                }

                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3766)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3766));
                    o.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44);
                }

                // Ordinal 45 is the last fixed slot. Any column not among the 46 names ends up at
                // index 46 or beyond. For example, a table with 50 columns that includes all 46
                // names ends with its 4 other columns at 46 to 49, in their original relative
                // order.
                if (o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3858)) != -1) o.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45);
                else
                {
                    o.Columns.Add(CryptoLoader.DecodeResourceString(3858));
                    o.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45);
                }
            }
            catch (Exception bs)
            {
                // The message and the stack trace are logged as two separate Fatal entries. The
                // exception is not rethrown, so the caller cannot tell that ordering stopped
                // early. A null o also ends up here, because the first o.Columns access throws a
                // NullReferenceException before any column is touched.
                Logger.Fatal(bs.Message); Logger.Fatal(bs.StackTrace);
            }
        }
    }
}
