/*
 * Puts a DataTable's columns into a fixed order, adding any listed column the table lacks, so the
 * listed columns fill the first positions.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Reader2;
using MailExaminerCommon;
using log4net;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Each key is decoded by CryptoLoader.DecodeResourceString into a column name, and its
        /// index here becomes that column's ordinal.
        /// </summary>
        private static readonly int[] OrderedColumnKeys =
        {
            7182, 5182, 6502, 5800, 6972, 4492, 4670, 6366, 3792, 6190,
            5518, 6678, 4196, 3878, 3824, 4452, 5668, 5414, 6420, 4276,
            6996, 6868, 4236, 7154, 7196, 5774, 6842, 6934, 4128, 5648,
            4694, 5206, 4156, 6894, 3458, 2856, 2776, 2744, 2632, 2524,
            2478, 1668, 1984, 4566, 3766, 3858
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArrangeColumnOrder(DataTable table)
        {
            for (int ordinal = 0; ordinal < OrderedColumnKeys.Length; ordinal++)
            {
                string columnName = CryptoLoader.DecodeResourceString(OrderedColumnKeys[ordinal]);
                // A missing column is added as a string column so SetOrdinal has something to
                // move.
                if (table.Columns.IndexOf(columnName) == -1)
                {
                    table.Columns.Add(columnName);
                }
                // Placing ordinals in ascending order keeps earlier placements fixed, and unlisted
                // columns end up after the listed ones.
                table.Columns[columnName].SetOrdinal(ordinal);
            }
        }
    }
}
