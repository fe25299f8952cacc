/*
 * Forces a DataTable's columns into one fixed leading order of 46 names, each obtained by passing
 * a numeric key to CryptoLoader.DecodeResourceString. The single method walks the keys in turn.
 * For each key it creates the column if the table lacks it, then moves it to its slot, so slot k
 * holds the k-th name once step k finishes. With distinct names, columns outside the list are kept
 * and end up after slot 45 in their former relative order. Any exception stops the walk and is
 * only logged through the shared PSTReaderManager.Logger, so the caller's table keeps whatever
 * changes were made up to that point.
 */
using System;
using System.Data;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
  public partial class PSTReader64Bit : PSTReaderManager
  {
        /// <summary>
        /// NoInlining tells the JIT to keep this method as its own call frame rather than folding
        /// it into callers, so it appears under its own name in stack traces. The method changes
        /// the passed table in place and returns nothing, so a caller sees the result only by
        /// reading table.Columns afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnsureColumnOrder(DataTable table)
        {
            // All steps share one try block, so a failure in any step abandons every later step
            // rather than only the failing one. A null table makes the first IndexOf throw
            // NullReferenceException. SetOrdinal receiving a slot beyond the current column count
            // throws ArgumentOutOfRangeException.
            try
            {
                // IndexOf returns -1 when no column has this name, which selects the add branch;
                // otherwise the existing column is moved with its row values intact. SetOrdinal(0)
                // places it first and shifts every column that was before it one place to the
                // right, e.g. columns [P, Q, R] with the name at index 2 become [R, P, Q].
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1c0e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1c0e)].SetOrdinal(0);
                else
                {
                    // Columns.Add(string) appends a new column of type String at the end of the
                    // collection, and every existing row gets DBNull in it. Because the new column
                    // lands last, the following SetOrdinal is still needed to pull it to slot 0;
                    // without it the column would stay at the end.
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1c0e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1c0e)].SetOrdinal(0);
                }
                // Slot 1 is filled only after slot 0, and that order matters. SetOrdinal(1) on a
                // column at index j of at least 1 shifts only indices 1 through j-1 upward, so the
                // column already fixed at slot 0 stays put. Filling slots in any other order would
                // let a later move push an earlier placed column out of its slot.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x143e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x143e)].SetOrdinal(1);
                else
                {
                    // For an empty table each step adds exactly one column, so after step k the
                    // table has k+1 columns. SetOrdinal(k) then finds the newest column already at
                    // index k and leaves it there, e.g. this branch gives Count 2 with the new
                    // column at index 1.
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x143e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x143e)].SetOrdinal(1);
                }
                // Every following block repeats the same pattern with the next slot number. Before
                // the block for slot k, slots 0 through k-1 already hold the earlier names,
                // provided all names are distinct. If a later key yielded a name already placed,
                // IndexOf would find that earlier column at some index j below k. SetOrdinal(k)
                // would then move it to k and shift the columns from j+1 to k one place left.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1966)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1966)].SetOrdinal(2);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1966));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1966)].SetOrdinal(2);
                }
                // Worked case for a mixed table: with columns [X, n0, Y], where n0 is the slot-0
                // name, step 0 gives [n0, X, Y]. If the slot-1 name is absent, step 1 appends it
                // as [n0, X, Y, n1] and SetOrdinal(1) yields [n0, n1, X, Y]. X and Y keep their
                // relative order and drift right as each slot is claimed.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x16a8)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x16a8)].SetOrdinal(3);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x16a8));
                    table.Columns[CryptoLoader.DecodeResourceString(0x16a8)].SetOrdinal(3);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1b3c)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b3c)].SetOrdinal(4);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1b3c));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b3c)].SetOrdinal(4);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x118c)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x118c)].SetOrdinal(5);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x118c));
                    table.Columns[CryptoLoader.DecodeResourceString(0x118c)].SetOrdinal(5);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x123e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x123e)].SetOrdinal(6);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x123e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x123e)].SetOrdinal(6);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x18de)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x18de)].SetOrdinal(7);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x18de));
                    table.Columns[CryptoLoader.DecodeResourceString(0x18de)].SetOrdinal(7);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xed0)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xed0)].SetOrdinal(8);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xed0));
                    table.Columns[CryptoLoader.DecodeResourceString(0xed0)].SetOrdinal(8);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x182e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x182e)].SetOrdinal(9);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x182e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x182e)].SetOrdinal(9);
                }
                // Each key is passed to DecodeResourceString twice on the existing-column branch
                // and three times on the add branch. Every call for the same key must return the
                // same name: the indexer has to find the column that IndexOf found or that Add
                // just created.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x158e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x158e)].SetOrdinal(10);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x158e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x158e)].SetOrdinal(10);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1a16)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1a16)].SetOrdinal(11);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1a16));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1a16)].SetOrdinal(11);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1064)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1064)].SetOrdinal(12);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1064));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1064)].SetOrdinal(12);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xf26)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xf26)].SetOrdinal(13);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xf26));
                    table.Columns[CryptoLoader.DecodeResourceString(0xf26)].SetOrdinal(13);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xef0)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xef0)].SetOrdinal(14);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xef0));
                    table.Columns[CryptoLoader.DecodeResourceString(0xef0)].SetOrdinal(14);
                }
                // Slot numbers are absolute indices into table.Columns, so extra columns present
                // before the call do not change where the listed names end up. They only change
                // how far each listed column has to move.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1164)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1164)].SetOrdinal(15);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1164));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1164)].SetOrdinal(15);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1624)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1624)].SetOrdinal(16);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1624));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1624)].SetOrdinal(16);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1526)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1526)].SetOrdinal(17);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1526));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1526)].SetOrdinal(17);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1914)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1914)].SetOrdinal(18);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1914));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1914)].SetOrdinal(18);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x10b4)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x10b4)].SetOrdinal(19);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x10b4));
                    table.Columns[CryptoLoader.DecodeResourceString(0x10b4)].SetOrdinal(19);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1b54)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b54)].SetOrdinal(20);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1b54));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b54)].SetOrdinal(20);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1ad4)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1ad4)].SetOrdinal(21);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1ad4));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1ad4)].SetOrdinal(21);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x108c)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x108c)].SetOrdinal(22);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x108c));
                    table.Columns[CryptoLoader.DecodeResourceString(0x108c)].SetOrdinal(22);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1bf2)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1bf2)].SetOrdinal(23);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1bf2));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1bf2)].SetOrdinal(23);
                }
                // Slot numbers run without gaps from 0 to 45. A table that started with none of
                // these names ends with exactly 46 columns in list order. A table that already had
                // all of them ends with the same 46 first and its other columns after.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1c1c)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1c1c)].SetOrdinal(24);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1c1c));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1c1c)].SetOrdinal(24);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x168e)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x168e)].SetOrdinal(25);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x168e));
                    table.Columns[CryptoLoader.DecodeResourceString(0x168e)].SetOrdinal(25);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1aba)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1aba)].SetOrdinal(26);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1aba));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1aba)].SetOrdinal(26);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1b16)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b16)].SetOrdinal(27);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1b16));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1b16)].SetOrdinal(27);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1020)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1020)].SetOrdinal(28);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1020));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1020)].SetOrdinal(28);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1610)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1610)].SetOrdinal(29);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1610));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1610)].SetOrdinal(29);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1256)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1256)].SetOrdinal(30);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1256));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1256)].SetOrdinal(30);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1456)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1456)].SetOrdinal(31);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1456));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1456)].SetOrdinal(31);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x103C)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x103C)].SetOrdinal(32);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x103C));
                    table.Columns[CryptoLoader.DecodeResourceString(0x103C)].SetOrdinal(32);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x1aee)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x1aee)].SetOrdinal(33);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x1aee));
                    table.Columns[CryptoLoader.DecodeResourceString(0x1aee)].SetOrdinal(33);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xd82)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xd82)].SetOrdinal(34);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xd82));
                    table.Columns[CryptoLoader.DecodeResourceString(0xd82)].SetOrdinal(34);
                }
                // An existing column keeps its DataType, expression and values when moved. Only
                // names missing from the table are created, and those always as String columns, so
                // a listed column can differ in type depending on whether the caller created it
                // beforehand.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xb28)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xb28)].SetOrdinal(35);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xb28));
                    table.Columns[CryptoLoader.DecodeResourceString(0xb28)].SetOrdinal(35);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xad8)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xad8)].SetOrdinal(36);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xad8));
                    table.Columns[CryptoLoader.DecodeResourceString(0xad8)].SetOrdinal(36);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xab8)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xab8)].SetOrdinal(37);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xab8));
                    table.Columns[CryptoLoader.DecodeResourceString(0xab8)].SetOrdinal(37);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xa48)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xa48)].SetOrdinal(38);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xa48));
                    table.Columns[CryptoLoader.DecodeResourceString(0xa48)].SetOrdinal(38);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x9dc)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x9dc)].SetOrdinal(39);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x9dc));
                    table.Columns[CryptoLoader.DecodeResourceString(0x9dc)].SetOrdinal(39);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x9ae)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x9ae)].SetOrdinal(40);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x9ae));
                    table.Columns[CryptoLoader.DecodeResourceString(0x9ae)].SetOrdinal(40);
                }
                // Nothing here removes columns or touches rows. Calling the method a second time
                // on the same table therefore changes nothing, given distinct names: every IndexOf
                // finds its column already at slot k, and SetOrdinal(k) leaves it in place.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x684)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x684)].SetOrdinal(41);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x684));
                    table.Columns[CryptoLoader.DecodeResourceString(0x684)].SetOrdinal(41);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x7c0)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x7c0)].SetOrdinal(42);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x7c0));
                    table.Columns[CryptoLoader.DecodeResourceString(0x7c0)].SetOrdinal(42);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0x11d6)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0x11d6)].SetOrdinal(43);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0x11d6));
                    table.Columns[CryptoLoader.DecodeResourceString(0x11d6)].SetOrdinal(43);
                }
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xeb6)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xeb6)].SetOrdinal(44);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xeb6));
                    table.Columns[CryptoLoader.DecodeResourceString(0xeb6)].SetOrdinal(44);
                }
                // This last step fills slot 45, the highest slot set here. Columns not in the list
                // end at index 46 and beyond, and if the table held only these names, Count is 46
                // after this block.
                if (table.Columns.IndexOf(CryptoLoader.DecodeResourceString(0xf12)) != -1)
                    table.Columns[CryptoLoader.DecodeResourceString(0xf12)].SetOrdinal(45);
                else
                {
                    table.Columns.Add(CryptoLoader.DecodeResourceString(0xf12));
                    table.Columns[CryptoLoader.DecodeResourceString(0xf12)].SetOrdinal(45);
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace are written as two separate Fatal entries on the
                // static Logger from PSTReaderManager. The exception is not rethrown, so the
                // caller resumes normally and cannot tell from the call itself that ordering
                // stopped partway. Columns already added or moved before the failure stay where
                // they are.
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
        }
    }
}
