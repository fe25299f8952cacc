/*
 * Gives a DataTable one fixed column layout: twenty message fields at ordinals 0 to 19, then
 * At_1_cid through At_26_cid at ordinals 20 to 45, 46 named columns in all. Each name is handled
 * in ascending ordinal order. A missing column is added first and then moved into place, so the
 * table ends with the same leading schema whatever columns it arrived with. Columns outside the
 * list keep their relative order and end up after ordinal 45. The table is changed in place, and
 * any exception is logged through the shared PSTReaderManager.Logger and swallowed, so a failure
 * can leave it only partly reordered.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using PrinoVex.Reader2x;
using System.Runtime.CompilerServices;
using System.IO.Compression;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {   

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the stack trace written in the
        /// catch block shows it by name. The caller's DataTable is changed directly and nothing is
        /// returned. Running it a second time on the same table finds every column already at its
        /// ordinal, so it changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OrderColumns(DataTable o)
        {
            // One try block covers all 46 steps, so an exception at any step skips every step
            // after it. A null table also fails here, at the first IndexOf call, and ends up in
            // the catch block.
            try
            {
                // The steps must stay in ascending ordinal order. When column k is placed,
                // ordinals 0 to k-1 already hold the earlier names, so the current column sits at
                // k or later. SetOrdinal(k) then shifts only the columns from k up to its old
                // position, which leaves the earlier placements alone. For example, [Subject,
                // DestinationPath, X] becomes [DestinationPath, Subject, X].
                if (o.Columns.IndexOf("DestinationPath") != -1)
                    o.Columns["DestinationPath"].SetOrdinal(0);
                else
                {
                    // DataColumnCollection.Add(string) appends a string-typed column, and existing
                    // rows get DBNull in it. The add has to come before SetOrdinal, which needs
                    // the column in the collection and a target below Count. With k columns
                    // already placed plus this one, Count is at least k+1, so ordinal k is always
                    // in range.
                    o.Columns.Add("DestinationPath");
                    o.Columns["DestinationPath"].SetOrdinal(0);
                }
                // Continuing the example, [DestinationPath, Subject, X] has no FileType. Add gives
                // [DestinationPath, Subject, X, FileType], and SetOrdinal(1) then gives
                // [DestinationPath, FileType, Subject, X].
                if (o.Columns.IndexOf("FileType") != -1)
                    o.Columns["FileType"].SetOrdinal(1);
                else
                {
                    o.Columns.Add("FileType");
                    o.Columns["FileType"].SetOrdinal(1);
                }

                // Loaded goes to ordinal 2, after the path and type columns and before the sender
                // and subject fields at 3 and 4.
                if (o.Columns.IndexOf("Loaded") != -1)
                    o.Columns["Loaded"].SetOrdinal(2);
                else
                {
                    o.Columns.Add("Loaded");
                    o.Columns["Loaded"].SetOrdinal(2);
                }
                if (o.Columns.IndexOf("From") != -1)
                    o.Columns["From"].SetOrdinal(3);
                else
                {
                    o.Columns.Add("From");
                    o.Columns["From"].SetOrdinal(3);
                }
                if (o.Columns.IndexOf("Subject") != -1)
                    o.Columns["Subject"].SetOrdinal(4);
                else
                {
                    o.Columns.Add("Subject");
                    o.Columns["Subject"].SetOrdinal(4);

                }
                // Received and SentOn sit next to each other at ordinals 5 and 6, with Size at 7
                // after them.
                if (o.Columns.IndexOf("Received") != -1)
                    o.Columns["Received"].SetOrdinal(5);
                else
                {
                    o.Columns.Add("Received");
                    o.Columns["Received"].SetOrdinal(5);
                }
                if (o.Columns.IndexOf("SentOn") != -1)
                    o.Columns["SentOn"].SetOrdinal(6);
                else
                {
                    o.Columns.Add("SentOn");
                    o.Columns["SentOn"].SetOrdinal(6);
                }
                if (o.Columns.IndexOf("Size") != -1)
                    o.Columns["Size"].SetOrdinal(7);
                else
                {
                    o.Columns.Add("Size");
                    o.Columns["Size"].SetOrdinal(7);
                }


                // To, CC and BCC at ordinals 8 to 10 are separate columns from ToRecipients,
                // CcRecipients and BccRecipients at 11 to 13. No values are copied between them;
                // only their positions are set.
                if (o.Columns.IndexOf("To") != -1)
                    o.Columns["To"].SetOrdinal(8);
                else
                {
                    o.Columns.Add("To");
                    o.Columns["To"].SetOrdinal(8);
                }
                if (o.Columns.IndexOf("CC") != -1)
                    o.Columns["CC"].SetOrdinal(9);
                else
                {
                    o.Columns.Add("CC");
                    o.Columns["CC"].SetOrdinal(9);
                }

                if (o.Columns.IndexOf("BCC") != -1)
                    o.Columns["BCC"].SetOrdinal(10);
                else
                {
                    o.Columns.Add("BCC");
                    o.Columns["BCC"].SetOrdinal(10);
                }

                if (o.Columns.IndexOf("ToRecipients") != -1)
                    o.Columns["ToRecipients"].SetOrdinal(11);
                else
                {
                    o.Columns.Add("ToRecipients");
                    o.Columns["ToRecipients"].SetOrdinal(11);
                }
                if (o.Columns.IndexOf("CcRecipients") != -1)
                    o.Columns["CcRecipients"].SetOrdinal(12);
                else
                {
                    o.Columns.Add("CcRecipients");
                    o.Columns["CcRecipients"].SetOrdinal(12);
                }
                if (o.Columns.IndexOf("BccRecipients") != -1)
                    o.Columns["BccRecipients"].SetOrdinal(13);
                else
                {
                    o.Columns.Add("BccRecipients");
                    o.Columns["BccRecipients"].SetOrdinal(13);
                }

                // The attachment summary columns AttachmentNames, AttachmentData and
                // AttachmentSize take ordinals 14 to 16, ahead of the conversation fields at 17
                // and 18.
                if (o.Columns.IndexOf("AttachmentNames") != -1)
                    o.Columns["AttachmentNames"].SetOrdinal(14);
                else
                {
                    o.Columns.Add("AttachmentNames");
                    o.Columns["AttachmentNames"].SetOrdinal(14);
                }
                if (o.Columns.IndexOf("AttachmentData") != -1)
                    o.Columns["AttachmentData"].SetOrdinal(15);
                else
                {
                    o.Columns.Add("AttachmentData");
                    o.Columns["AttachmentData"].SetOrdinal(15);
                }
                if (o.Columns.IndexOf("AttachmentSize") != -1)
                    o.Columns["AttachmentSize"].SetOrdinal(16);
                else
                {
                    o.Columns.Add("AttachmentSize");
                    o.Columns["AttachmentSize"].SetOrdinal(16);
                }
                if (o.Columns.IndexOf("ConversationTopic") != -1)
                    o.Columns["ConversationTopic"].SetOrdinal(17);
                else
                {
                    o.Columns.Add("ConversationTopic");
                    o.Columns["ConversationTopic"].SetOrdinal(17);
                }

                if (o.Columns.IndexOf("ConversationId") != -1)
                    o.Columns["ConversationId"].SetOrdinal(18);
                else
                {
                    o.Columns.Add("ConversationId");
                    o.Columns["ConversationId"].SetOrdinal(18);
                }
                // AllAttachment at ordinal 19 is the last fixed field. Every column placed after
                // it is an At_n_cid slot.
                if (o.Columns.IndexOf("AllAttachment") != -1)
                    o.Columns["AllAttachment"].SetOrdinal(19);
                else
                {
                    o.Columns.Add("AllAttachment");
                    o.Columns["AllAttachment"].SetOrdinal(19);
                }
                // Each At_n_cid slot goes to ordinal n + 19, so At_1_cid lands at 20 and At_2_cid
                // at 21. The slots are placed in numeric order, not in string order, so At_10_cid
                // comes after At_9_cid.
                if (o.Columns.IndexOf("At_1_cid") != -1)
                    o.Columns["At_1_cid"].SetOrdinal(20);
                else
                {
                    o.Columns.Add("At_1_cid");
                    o.Columns["At_1_cid"].SetOrdinal(20);
                }
                if (o.Columns.IndexOf("At_2_cid") != -1)
                    o.Columns["At_2_cid"].SetOrdinal(21);
                else
                {
                    o.Columns.Add("At_2_cid");
                    o.Columns["At_2_cid"].SetOrdinal(21);
                }

                if (o.Columns.IndexOf("At_3_cid") != -1)
                    o.Columns["At_3_cid"].SetOrdinal(22);
                else
                {
                    o.Columns.Add("At_3_cid");
                    o.Columns["At_3_cid"].SetOrdinal(22);
                }
                if (o.Columns.IndexOf("At_4_cid") != -1)
                    o.Columns["At_4_cid"].SetOrdinal(23);
                else
                {
                    o.Columns.Add("At_4_cid");
                    o.Columns["At_4_cid"].SetOrdinal(23);
                }
                if (o.Columns.IndexOf("At_5_cid") != -1)
                    o.Columns["At_5_cid"].SetOrdinal(24);
                else
                {
                    o.Columns.Add("At_5_cid");
                    o.Columns["At_5_cid"].SetOrdinal(24);
                }
                if (o.Columns.IndexOf("At_6_cid") != -1)
                    o.Columns["At_6_cid"].SetOrdinal(25);
                else
                {
                    o.Columns.Add("At_6_cid");
                    o.Columns["At_6_cid"].SetOrdinal(25);
                }

                if (o.Columns.IndexOf("At_7_cid") != -1)
                    o.Columns["At_7_cid"].SetOrdinal(26);
                else
                {
                    o.Columns.Add("At_7_cid");
                    o.Columns["At_7_cid"].SetOrdinal(26);
                }
                if (o.Columns.IndexOf("At_8_cid") != -1)
                    o.Columns["At_8_cid"].SetOrdinal(27);
                else
                {
                    o.Columns.Add("At_8_cid");
                    o.Columns["At_8_cid"].SetOrdinal(27);
                }
                if (o.Columns.IndexOf("At_9_cid") != -1)
                    o.Columns["At_9_cid"].SetOrdinal(28);
                else
                {
                    o.Columns.Add("At_9_cid");
                    o.Columns["At_9_cid"].SetOrdinal(28);
                }
                // At_10_cid lands at 10 + 19 = 29, right after At_9_cid at 28.
                if (o.Columns.IndexOf("At_10_cid") != -1)
                    o.Columns["At_10_cid"].SetOrdinal(29);
                else
                {
                    o.Columns.Add("At_10_cid");
                    o.Columns["At_10_cid"].SetOrdinal(29);
                }

                // At_11_cid lands at ordinal 30.
                if (o.Columns.IndexOf("At_11_cid") != -1)
                    o.Columns["At_11_cid"].SetOrdinal(30);
                else
                {
                    o.Columns.Add("At_11_cid");
                    o.Columns["At_11_cid"].SetOrdinal(30);
                }
                // Slots 12 to 17 are looked up under the same "At_" prefix as every other slot.
                if (o.Columns.IndexOf("At_12_cid") != -1)
                    o.Columns["At_12_cid"].SetOrdinal(31);
                else
                {
                    o.Columns.Add("At_12_cid");
                    o.Columns["At_12_cid"].SetOrdinal(31);
                }
                if (o.Columns.IndexOf("At_13_cid") != -1)
                    o.Columns["At_13_cid"].SetOrdinal(32);
                else
                {
                    o.Columns.Add("At_13_cid");
                    o.Columns["At_13_cid"].SetOrdinal(32);
                }
                if (o.Columns.IndexOf("At_14_cid") != -1)
                    o.Columns["At_14_cid"].SetOrdinal(33);
                else
                {
                    o.Columns.Add("At_14_cid");
                    o.Columns["At_14_cid"].SetOrdinal(33);
                }

                if (o.Columns.IndexOf("At_15_cid") != -1)
                    o.Columns["At_15_cid"].SetOrdinal(34);
                else
                {
                    o.Columns.Add("At_15_cid");
                    o.Columns["At_15_cid"].SetOrdinal(34);
                }
                if (o.Columns.IndexOf("At_16_cid") != -1)
                    o.Columns["At_16_cid"].SetOrdinal(35);
                else
                {
                    o.Columns.Add("At_16_cid");
                    o.Columns["At_16_cid"].SetOrdinal(35);
                }
                if (o.Columns.IndexOf("At_17_cid") != -1)
                    o.Columns["At_17_cid"].SetOrdinal(36);
                else
                {
                    o.Columns.Add("At_17_cid");
                    o.Columns["At_17_cid"].SetOrdinal(36);
                }
                // From slot 18 on, the prefix stays "At_". The ordinal still follows slot
                // number plus 19, so 18 maps to 37.
                if (o.Columns.IndexOf("At_18_cid") != -1)
                    o.Columns["At_18_cid"].SetOrdinal(37);
                else
                {
                    o.Columns.Add("At_18_cid");
                    o.Columns["At_18_cid"].SetOrdinal(37);
                }

                // At_19_cid lands at 38, following the slot + 19 rule.
                if (o.Columns.IndexOf("At_19_cid") != -1)
                    o.Columns["At_19_cid"].SetOrdinal(38);
                else
                {
                    o.Columns.Add("At_19_cid");
                    o.Columns["At_19_cid"].SetOrdinal(38);
                }
                if (o.Columns.IndexOf("At_20_cid") != -1)
                    o.Columns["At_20_cid"].SetOrdinal(39);
                else
                {
                    o.Columns.Add("At_20_cid");
                    o.Columns["At_20_cid"].SetOrdinal(39);
                }
                if (o.Columns.IndexOf("At_21_cid") != -1)
                    o.Columns["At_21_cid"].SetOrdinal(40);
                else
                {
                    o.Columns.Add("At_21_cid");
                    o.Columns["At_21_cid"].SetOrdinal(40);
                }
                if (o.Columns.IndexOf("At_22_cid") != -1)
                    o.Columns["At_22_cid"].SetOrdinal(41);
                else
                {
                    o.Columns.Add("At_22_cid");
                    o.Columns["At_22_cid"].SetOrdinal(41);
                }

                // At_23_cid lands at 23 + 19 = 42.
                if (o.Columns.IndexOf("At_23_cid") != -1)
                    o.Columns["At_23_cid"].SetOrdinal(42);
                else
                {
                    o.Columns.Add("At_23_cid");
                    o.Columns["At_23_cid"].SetOrdinal(42);
                }
                if (o.Columns.IndexOf("At_24_cid") != -1)
                    o.Columns["At_24_cid"].SetOrdinal(43);
                else
                {
                    o.Columns.Add("At_24_cid");
                    o.Columns["At_24_cid"].SetOrdinal(43);
                }
                if (o.Columns.IndexOf("At_25_cid") != -1)
                    o.Columns["At_25_cid"].SetOrdinal(44);
                else
                {
                    o.Columns.Add("At_25_cid");
                    o.Columns["At_25_cid"].SetOrdinal(44);
                }
                // At_26_cid at ordinal 45 is the final step. After a full run the table has at
                // least 46 columns, and any extra columns come after this one.
                if (o.Columns.IndexOf("At_26_cid") != -1)
                    o.Columns["At_26_cid"].SetOrdinal(45);
                else
                {
                    o.Columns.Add("At_26_cid");
                    o.Columns["At_26_cid"].SetOrdinal(45);
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace go out as two separate Fatal entries. The
                // exception is not rethrown, so the caller goes on with the table as it stood when
                // the failure happened. For example, a failure while placing At_5_cid leaves
                // ordinals 0 to 23 in order, while At_5_cid and the later slots stay wherever they
                // were or are missing.
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);

            }
        }
	}
}
