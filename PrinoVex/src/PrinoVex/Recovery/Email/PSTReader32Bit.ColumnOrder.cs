/*
 * Gives a DataTable a fixed leading column layout. It walks a fixed list of forty-six column
 * names, each obtained from CryptoLoader.DecodeResourceString with its own integer key, and places
 * the column for the nth name at ordinal n. If the table lacks a name, a column with that name is
 * added first and then moved. The steps must run in ascending ordinal order, because each
 * SetOrdinal call relies on the earlier steps having filled every position before it. The method
 * reads and changes only the table passed in and uses no fields of the class.
 */
using System;
using System.Data;
using TORTEZA.Reader.Reader2;
using PrinoVex;
using System.Runtime.CompilerServices;
using PrinoVex.Recovery.Email;
using FileSystemItems;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using System.Security.Cryptography;
using log4net;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// NoInlining tells the JIT to keep this as a separate call instead of copying its body
        /// into callers; the column logic itself does not depend on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureColumnOrder(System.Data.DataTable o)
        {
            // Each block follows one pattern: IndexOf returns -1 when no column has the decoded
            // name; otherwise the existing column is looked up by name and moved. Moving a column
            // to ordinal 0 shifts every column that sat before it one place right and keeps their
            // relative order.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7182)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0);
            else
            {
                // Add(string) appends a column with that name and the default string data type at
                // the end of the collection, and rows already in the table hold DBNull in it. Add
                // is reached only after IndexOf returned -1, so it cannot run into a name clash
                // here.
                o.Columns.Add(CryptoLoader.DecodeResourceString(7182));
                // After Add the new column is last, so SetOrdinal(0) brings it to the front.
                // Example: columns [A, B] with no matching name become [A, B, N0], then [N0, A,
                // B].
                o.Columns[CryptoLoader.DecodeResourceString(7182)].SetOrdinal(0);
            }
            // Continuing that example, if B has the name decoded from key 5182 it sits at index 2,
            // and SetOrdinal(1) gives [N0, B, A]. Position 0 is untouched because only positions 1
            // and 2 shift.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5182)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1);
            else
            {
                // At least one column (the one placed at ordinal 0) already exists here, so
                // ordinal 1 is in range once Add has run.
                o.Columns.Add(CryptoLoader.DecodeResourceString(5182));
                o.Columns[CryptoLoader.DecodeResourceString(5182)].SetOrdinal(1);
            }
            // Invariant before step n: positions 0 to n-1 hold the columns already placed, so a
            // column not yet placed sits at index n or later, and moving it to n shifts only
            // columns from n onward. Running these blocks in another order would drop that
            // guarantee and let a later move displace an earlier one.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6502)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6502));
                o.Columns[CryptoLoader.DecodeResourceString(6502)].SetOrdinal(2);
            }
            // Each key is decoded twice when the column exists and three times when it is added,
            // and the name is not kept between calls. Every call for one key must therefore return
            // the same string, so that the lookup, the Add and the move all refer to one column.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5800)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5800));
                o.Columns[CryptoLoader.DecodeResourceString(5800)].SetOrdinal(3);
            }
            // When step n runs, at least n columns exist, so SetOrdinal(n) never points past the
            // end, even for a table that started with no columns. Such a table ends with forty-six
            // columns if all decoded names differ.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6972)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6972));
                o.Columns[CryptoLoader.DecodeResourceString(6972)].SetOrdinal(4);
            }
            // If two keys decoded to the same name, the later step would find that column already
            // in the placed prefix and move it, which shifts the earlier slots. The resulting
            // layout holds only while the names are distinct.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4492)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4492));
                o.Columns[CryptoLoader.DecodeResourceString(4492)].SetOrdinal(5);
            }
            // Columns whose names are not in the list keep their relative order and are pushed
            // behind the placed ones. A table that started as [A, B] with no matches ends with A
            // at ordinal 46 and B at 47.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4670)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4670));
                o.Columns[CryptoLoader.DecodeResourceString(4670)].SetOrdinal(6);
            }
            // SetOrdinal changes only a column's position in the collection, so each row's values
            // stay attached to their columns through every move.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6366)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6366));
                o.Columns[CryptoLoader.DecodeResourceString(6366)].SetOrdinal(7);
            }
            // A null o is not checked, so the first access to o.Columns throws
            // NullReferenceException before anything changes.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3792)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3792));
                o.Columns[CryptoLoader.DecodeResourceString(3792)].SetOrdinal(8);
            }
            // Moving a column already at its target ordinal leaves the order as it was, so a table
            // that already has this layout passes through with only the repeated lookups.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6190)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6190));
                o.Columns[CryptoLoader.DecodeResourceString(6190)].SetOrdinal(9);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5518)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5518));
                o.Columns[CryptoLoader.DecodeResourceString(5518)].SetOrdinal(10);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6678)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6678));
                o.Columns[CryptoLoader.DecodeResourceString(6678)].SetOrdinal(11);
            }
            // Positions 0 through 11 are settled at this point; this step and the ones after it
            // rearrange only index 12 and above.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4196)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4196));
                o.Columns[CryptoLoader.DecodeResourceString(4196)].SetOrdinal(12);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3878)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3878));
                o.Columns[CryptoLoader.DecodeResourceString(3878)].SetOrdinal(13);
            }
            // Trace for a middle step: in a table of 20 columns where this name sits at index 17,
            // the column moves to 14, and the columns at 14, 15 and 16 move to 15, 16 and 17.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3824)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3824));
                o.Columns[CryptoLoader.DecodeResourceString(3824)].SetOrdinal(14);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4452)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4452));
                o.Columns[CryptoLoader.DecodeResourceString(4452)].SetOrdinal(15);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5668)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5668));
                o.Columns[CryptoLoader.DecodeResourceString(5668)].SetOrdinal(16);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5414)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5414));
                o.Columns[CryptoLoader.DecodeResourceString(5414)].SetOrdinal(17);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6420)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6420));
                o.Columns[CryptoLoader.DecodeResourceString(6420)].SetOrdinal(18);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4276)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4276));
                o.Columns[CryptoLoader.DecodeResourceString(4276)].SetOrdinal(19);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6996)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6996));
                o.Columns[CryptoLoader.DecodeResourceString(6996)].SetOrdinal(20);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6868)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6868));
                o.Columns[CryptoLoader.DecodeResourceString(6868)].SetOrdinal(21);
            }
            // Nothing here is rolled back. If a decode or DataTable call throws at some step, the
            // columns placed or added by earlier steps stay as they are.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4236)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4236));
                o.Columns[CryptoLoader.DecodeResourceString(4236)].SetOrdinal(22);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7154)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(7154));
                o.Columns[CryptoLoader.DecodeResourceString(7154)].SetOrdinal(23);
            }
            // A column added here keeps DataColumn defaults: string data type, DBNull allowed, no
            // default value and no expression. Later code must set any stricter settings itself.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(7196)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(7196));
                o.Columns[CryptoLoader.DecodeResourceString(7196)].SetOrdinal(24);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5774)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5774));
                o.Columns[CryptoLoader.DecodeResourceString(5774)].SetOrdinal(25);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6842)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6842));
                o.Columns[CryptoLoader.DecodeResourceString(6842)].SetOrdinal(26);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6934)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6934));
                o.Columns[CryptoLoader.DecodeResourceString(6934)].SetOrdinal(27);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4128)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4128));
                o.Columns[CryptoLoader.DecodeResourceString(4128)].SetOrdinal(28);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5648)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5648));
                o.Columns[CryptoLoader.DecodeResourceString(5648)].SetOrdinal(29);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4694)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4694));
                o.Columns[CryptoLoader.DecodeResourceString(4694)].SetOrdinal(30);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(5206)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(5206));
                o.Columns[CryptoLoader.DecodeResourceString(5206)].SetOrdinal(31);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4156)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4156));
                o.Columns[CryptoLoader.DecodeResourceString(4156)].SetOrdinal(32);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(6894)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(6894));
                o.Columns[CryptoLoader.DecodeResourceString(6894)].SetOrdinal(33);
            }
            // The keys in these blocks are smaller numbers than those near the top. Placement
            // follows the ordinal passed to SetOrdinal, not the size of the key.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3458)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3458));
                o.Columns[CryptoLoader.DecodeResourceString(3458)].SetOrdinal(34);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2856)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2856));
                o.Columns[CryptoLoader.DecodeResourceString(2856)].SetOrdinal(35);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2776)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2776));
                o.Columns[CryptoLoader.DecodeResourceString(2776)].SetOrdinal(36);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2744)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2744));
                o.Columns[CryptoLoader.DecodeResourceString(2744)].SetOrdinal(37);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2632)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2632));
                o.Columns[CryptoLoader.DecodeResourceString(2632)].SetOrdinal(38);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2524)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2524));
                o.Columns[CryptoLoader.DecodeResourceString(2524)].SetOrdinal(39);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(2478)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(2478));
                o.Columns[CryptoLoader.DecodeResourceString(2478)].SetOrdinal(40);
            }
            // Only the string that DecodeResourceString returns for a key decides which column is
            // matched or created; the key's numeric value plays no other part.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(1668)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(1668));
                o.Columns[CryptoLoader.DecodeResourceString(1668)].SetOrdinal(41);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(1984)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(1984));
                o.Columns[CryptoLoader.DecodeResourceString(1984)].SetOrdinal(42);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(4566)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(4566));
                o.Columns[CryptoLoader.DecodeResourceString(4566)].SetOrdinal(43);
            }
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3766)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3766));
                o.Columns[CryptoLoader.DecodeResourceString(3766)].SetOrdinal(44);
            }
            // This is the last fixed slot. Once it finishes, ordinals 0 through 45 hold the listed
            // columns in list order, and every other column from the incoming table follows from
            // ordinal 46 onward.
            if (!(o.Columns.IndexOf(CryptoLoader.DecodeResourceString(3858)) == -1))
                o.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45);
            else
            {
                o.Columns.Add(CryptoLoader.DecodeResourceString(3858));
                o.Columns[CryptoLoader.DecodeResourceString(3858)].SetOrdinal(45);
            }
        }
    }
}
