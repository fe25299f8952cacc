/*
 * Turns a numeric item identifier into a readable PR_-prefixed name for the 64-bit PST reader. The
 * single override keeps only the low 16 bits of the identifier and looks that value up in one
 * large switch. It writes the matching name into the caller's string through a ref parameter and
 * returns true. On a miss it writes a fallback text that carries the full identifier in
 * hexadecimal and returns false. No instance fields are read or written, so calls can come in any
 * order, and the same input always gives the same output.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Resources;
namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// This overrides the PSTReaderManager member, so a call made through a base-class
        /// reference lands here for the 64-bit reader. Any int is accepted, including negatives,
        /// because only the low 16 bits choose the case. On every normal path p_strRet is
        /// overwritten, with either a name or the fallback text, and the bool says which one it
        /// got. The caller's earlier string is discarded either way. NoInlining stops the JIT from
        /// merging this body into its callers. The lookup result does not depend on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override bool getItemNameFrmItemType(int p_iItemID, ref string p_strRet)
        {
            // The try covers the whole switch. If anything inside throws, control jumps to the
            // catch, the error is logged, and execution falls through to the final return true.
            // The caller then sees success, and p_strRet keeps whatever it held before the failed
            // step.
            try
            {
                // Masking with 0xffff keeps only the low 16 bits, so the switch key always lies in
                // 0..65535 and is never negative. For example, 0x12340002 and 0x00000002 both
                // reduce to 2 and both yield PR_BODY. The upper 16 bits play no part in the
                // lookup, although the default branch still prints them. C# rejects duplicate case
                // labels at compile time, so each masked value maps to at most one name, and a new
                // case that reuses an existing value will not build.
                switch ((p_iItemID & 0xffff))
                {
                    // The labels run mostly in ascending order, but 32824 comes first here.
                    // Matching in a switch does not depend on label order, so this position
                    // changes nothing. The ascending layout only helps reading. Before adding an
                    // entry, search the whole switch for its value rather than only the spot where
                    // it would sort.
                    case 32824: p_strRet = "PR_STORE_RTF_IN_SYNC"; break;
                    case 48: p_strRet = "PR_ACKNOWLEDGEMENT_MODE"; break;
                    // 3629, 4241 and 33312 return names that other keys further down also return.
                    // For example, PR_AUTO_FORWARD_COMMENT comes back for 4241, 4088, 4090 and
                    // 4095, and PR_AUTO_FORWARDED comes back for 33312 and 4096. The table is
                    // many-to-one: a name cannot be turned back into a single key, and code that
                    // compares the returned string treats all such keys alike.
                    case 3629: p_strRet = "PR_ALTERNATE_RECIPIENT_ALLOWED"; break;
                    case 4241: p_strRet = "PR_AUTO_FORWARD_COMMENT"; break;
                    case 33312: p_strRet = "PR_AUTO_FORWARDED"; break;
                    case 33062: p_strRet = "PR_CONVERSATION_KEY"; break;
                    // Worked trace: p_iItemID = 0x7FFF0002 gives 0x7FFF0002 & 0xffff = 2. That
                    // lands here, sets p_strRet to "PR_BODY", and breaks out to the final return
                    // true. Value 3 works the same way and gives PR_BODY_HTML.
                    case 2: p_strRet = "PR_BODY"; break;
                    case 3: p_strRet = "PR_BODY_HTML"; break;

                    // PR_DISPLAY_BCC, PR_DISPLAY_CC and PR_DISPLAY_TO are returned both for the
                    // small keys 23, 26 and 35 and for 4103, 4104 and 4105 further down. Either
                    // key in each pair gives the same display-field name.
                    case 23: p_strRet = "PR_DISPLAY_BCC"; break;


                    case 26: p_strRet = "PR_DISPLAY_CC"; break;
                    case 35: p_strRet = "PR_DISPLAY_TO"; break;
                    case 38: p_strRet = "PR_HASATTACH"; break;
                    // PR_IMPORTANCE is also returned for 4115. Either key produces identical text.
                    case 41: p_strRet = "PR_IMPORTANCE"; break;
                    case 43: p_strRet = "PR_INTERNET_CONTENT"; break;

                    case 46: p_strRet = "PR_INTERNET_REFERENCES"; break;
                    case 50: p_strRet = "PR_ITEM_TEMPORARY_FLAGS"; break;
                    case 54: p_strRet = "PR_LAST_MODIFICATION_TIME"; break;
                    case 55: p_strRet = "PR_LATEST_DELIVERY_TIME"; break;
                    // Keys 2 to 125 form one cluster of small values with gaps. For example, 4, 47
                    // and 60 have no case. A key that falls in a gap goes to the default branch,
                    // never to a neighbouring name.
                    case 57: p_strRet = "PR_MESSAGE_CLASS"; break;
                    case 59: p_strRet = "PR_MESSAGE_DELIVERY_TIME"; break;

                    case 61: p_strRet = "PR_MESSAGE_FLAGS"; break;
                    // PR_MESSAGE_RECIPIENTS is shared by 63 and 4162. On the next line,
                    // PR_MESSAGE_SUBMISSION_ID is shared by 64 and 4165.
                    case 63: p_strRet = "PR_MESSAGE_RECIPIENTS"; break;
                    case 64: p_strRet = "PR_MESSAGE_SUBMISSION_ID"; break;
                    case 65: p_strRet = "PR_NDR_REASON_CODE"; break;
                    case 66: p_strRet = "PR_NDR_STATUS_CODE"; break;
                    case 67: p_strRet = "PR_ORIGINAL_AUTHOR_ADDRESS_TYPE"; break;
                    case 68: p_strRet = "PR_ORIGINAL_AUTHOR_EMAIL_ADDRESS"; break;

                    case 79: p_strRet = "PR_ORIGINAL_SEARCH_KEY"; break;
                    case 80: p_strRet = "PR_ORIGINAL_SENDER_ADDRESS_TYPE"; break;
                    case 81: p_strRet = "PR_ORIGINAL_SENDER_EMAIL_ADDRESS"; break;
                    case 82: p_strRet = "PR_ORIGINAL_SENDER_NAME"; break;
                    case 87: p_strRet = "PR_ORIGINAL_SUBJECT"; break;
                    case 88: p_strRet = "PR_ORIGINAL_SUBMIT_TIME"; break;
                    case 89: p_strRet = "PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED"; break;
                    // PR_OWNER_APPT_ID is also returned for 3611. PR_PARENT_KEY on the next line
                    // shares its name with 4240.
                    case 99: p_strRet = "PR_OWNER_APPT_ID"; break;
                    case 100: p_strRet = "PR_PARENT_KEY"; break;
                    case 101: p_strRet = "PR_READ_RECEIPT_REQUESTED"; break;

                    case 112: p_strRet = "PR_RECEIVED_BY_ADDRESS_TYPE"; break;
                    case 113: p_strRet = "PR_RECEIVED_BY_EMAIL_ADDRESS"; break;
                    case 114: p_strRet = "PR_RECEIVED_BY_NAME"; break;
                    case 115: p_strRet = "PR_SENT_REPRESENTING_ADDRESS_TYPE"; break;
                    case 116: p_strRet = "PR_SENT_REPRESENTING_EMAIL_ADDRESS"; break;
                    case 117: p_strRet = "PR_SENT_REPRESENTING_NAME"; break;
                    case 118: p_strRet = "PR_RCVD_REPRESENTING_ADDRESS_TYPE"; break;

                    case 119: p_strRet = "PR_RCVD_REPRESENTING_EMAIL_ADDRESS"; break;
                    case 120: p_strRet = "PR_RCVD_REPRESENTING_NAME"; break;
                    case 125: p_strRet = "PR_REPORT_DESTINATION_ENTRY_ID"; break;

                    // The next cluster runs from 3076 to 3104. Each name here appears once in the
                    // table, except PR_PROFILE_NAME (3098), which 32767 also returns.
                    case 3076: p_strRet = "PR_CLIENT_SUBMIT_TIME"; break;
                    case 3077: p_strRet = "PR_SUBJECT_PREFIX"; break;
                    case 3078: p_strRet = "PR_RECEIVED_BY_ENTRY_ID"; break;

                    case 3093: p_strRet = "PR_RCVD_REPRESENTING_ENTRY_ID"; break;
                    case 3095: p_strRet = "PR_CREATOR_NAME"; break;
                    case 3097: p_strRet = "PR_REPORT_TAG"; break;
                    case 3098: p_strRet = "PR_PROFILE_NAME"; break;

                    case 3101: p_strRet = "PR_REPORT_DESTINATION_NAME"; break;
                    case 3102: p_strRet = "PR_REPORT_NAME"; break;
                    case 3103: p_strRet = "PR_REPORT_SEARCH_KEY"; break;
                    case 3104: p_strRet = "PR_REPORT_ENTRYID"; break;
                    // Keys 3585 to 3625 form the next cluster, with gaps such as 3589 and 3595 to
                    // 3598. PR_MESSAGE_TO_ME on the next line (3586) is also returned for 33338.
                    case 3585: p_strRet = "PR_REPLY_RECIPIENT_NAMES"; break;
                    case 3586: p_strRet = "PR_MESSAGE_TO_ME"; break;
                    case 3587: p_strRet = "PR_MESSAGE_CC_ME"; break;
                    case 3588: p_strRet = "PR_MESSAGE_RECIP_ME"; break;
                    case 3590: p_strRet = "PR_PROOF_OF_DELIVERY_REQUESTED"; break;
                    case 3591: p_strRet = "PR_RECIPIENT_NUMBER_FOR_ADVICE"; break;

                    case 3592: p_strRet = "PR_PHYSICAL_FORWARDING_PROHIBITED"; break;
                    case 3593: p_strRet = "PR_PHYSICAL_DELIVERY_MODE"; break;
                    case 3594: p_strRet = "PR_PHYSICAL_DELIVERY_REPORT_REQUEST"; break;
                    case 3599: p_strRet = "PR_IP_MAIL_TOME"; break;
                    case 3603: p_strRet = "PR_IP_MAIL_TOTHEM"; break;
                    // 3611 repeats the name already returned for 99, so the text alone cannot tell
                    // these two keys apart.
                    case 3611: p_strRet = "PR_OWNER_APPT_ID"; break;
                    case 3613: p_strRet = "PR_ORIGINAL_MESSAGE_CLASS"; break;
                    case 3615: p_strRet = "PR_ORIGINAL_MESSAGE_ID"; break;
                    case 3616: p_strRet = "PR_ORIGINAL_RECEIPT_TIME"; break;
                    case 3617: p_strRet = "PR_CONVERSATION_ID"; break;
                    case 3624: p_strRet = "PR_CLIENT_ACTIONS"; break;
                    case 3625: p_strRet = "PR_CLIENT_SUBMIT_TYPEID"; break;

                    // From 4084 to 4246 several names alternate between keys.
                    // PR_ALTERNATE_RECIPIENT comes back for 4086 and 4091, PR_ARRIVAL_TIME for
                    // 4087 and 4089, and PR_AUTO_FORWARD_COMMENT for 4088, 4090 and 4095. Keys
                    // 4085, 4092 and 4093 have no case and fall to the default.
                    case 4084: p_strRet = "PR_ACCOUNT"; break;
                    case 4086: p_strRet = "PR_ALTERNATE_RECIPIENT"; break;
                    case 4087: p_strRet = "PR_ARRIVAL_TIME"; break;
                    case 4088: p_strRet = "PR_AUTO_FORWARD_COMMENT"; break;
                    case 4089: p_strRet = "PR_ARRIVAL_TIME"; break;
                    case 4090: p_strRet = "PR_AUTO_FORWARD_COMMENT"; break;
                    case 4091: p_strRet = "PR_ALTERNATE_RECIPIENT"; break;
                    case 4094: p_strRet = "PR_ALTERNATE_RECIPIENT_ALLOWED"; break;
                    case 4095: p_strRet = "PR_AUTO_FORWARD_COMMENT"; break;
                    case 4096: p_strRet = "PR_AUTO_FORWARDED"; break;
                    case 4097: p_strRet = "PR_DEFFERRED_DELIVERY_TIME"; break;
                    case 4102: p_strRet = "PR_DELETE_AFTER_SUMBMIT"; break;
                    case 4103: p_strRet = "PR_DISPLAY_BCC"; break;
                    case 4104: p_strRet = "PR_DISPLAY_CC"; break;
                    case 4105: p_strRet = "PR_DISPLAY_TO"; break;
                    case 4112: p_strRet = "PR_EXPIRY_TIME"; break;
                    case 4113: p_strRet = "PR_IMPLICIT_CONVERSION_PROHIBITED"; break;
                    case 4115: p_strRet = "PR_IMPORTANCE"; break;
                    case 4149: p_strRet = "PR_MESSAGE_DELIVERY_ID"; break;
                    case 4162: p_strRet = "PR_MESSAGE_RECIPIENTS"; break;
                    case 4165: p_strRet = "PR_MESSAGE_SUBMISSION_ID"; break;
                    case 4166: p_strRet = "PR_MESSAGE_TOKEN"; break;
                    case 4224: p_strRet = "PR_NEWSGROUP_NAME"; break;
                    // 4240 returns the same PR_PARENT_KEY text as 100.
                    case 4240: p_strRet = "PR_PARENT_KEY"; break;
                    case 4245: p_strRet = "PR_PRIORITY"; break;
                    case 4246: p_strRet = "PR_PROOF_OF_SUBMISSION_REQUESTED"; break;

                    // Keys 12288 to 12299 form a short cluster. The _A and _W forms of
                    // PR_EMAIL_ADDRESS each get their own key, 12291 and 12292. Keys 12293, 12294,
                    // 12297 and 12298 fall to the default.
                    case 12288: p_strRet = "PR_ADDRTYPE"; break;
                    case 12289: p_strRet = "PR_DISPLAY_TYPE"; break;
                    case 12290: p_strRet = "PR_DISPLAY_TYPE_EX"; break;
                    case 12291: p_strRet = "PR_EMAIL_ADDRESS_A"; break;
                    case 12292: p_strRet = "PR_EMAIL_ADDRESS_W"; break;
                    case 12295: p_strRet = "PR_ENTRYID"; break;
                    case 12296: p_strRet = "PR_ID"; break;
                    case 12299: p_strRet = "PR_OBJECT_TYPE"; break;

                    // Keys 13325 to 16381 form the largest and densest part of the table. The _A
                    // and _W forms of PR_SMTP_ADDRESS sit two apart, at 13325 and 13327, and 13326
                    // is unmapped.
                    case 13325: p_strRet = "PR_SMTP_ADDRESS_A"; break;
                    case 13327: p_strRet = "PR_SMTP_ADDRESS_W"; break;
                    case 13332: p_strRet = "PR_RECORD_KEY"; break;
                    // The PR_PROFILE_* names span 13791 to 13847 with gaps, such as 13793 and the
                    // whole range 13800 to 13825. Inputs in those gaps get the fallback text and
                    // false.
                    case 13791: p_strRet = "PR_PROFILE_CONFIG_FLAGS"; break;
                    case 13792: p_strRet = "PR_PROFILE_CRITICAL_FLAGS"; break;
                    case 13794: p_strRet = "PR_PROFILE_HOME_SERVER"; break;
                    case 13795: p_strRet = "PR_PROFILE_HOME_SERVER_ADDRS"; break;
                    case 13796: p_strRet = "PR_PROFILE_HOME_SERVER_DN"; break;
                    case 13797: p_strRet = "PR_PROFILE_OPEN_FLAGS"; break;
                    case 13798: p_strRet = "PR_PROFILE_OPTIONS_DATA"; break;
                    case 13799: p_strRet = "PR_PROFILE_SESSION_FLAGS"; break;
                    case 13826: p_strRet = "PR_PROFILE_TRANSPORT_FLAGS"; break;
                    case 13827: p_strRet = "PR_PROFILE_UI_STATE"; break;
                    case 13834: p_strRet = "PR_PROFILE_USER"; break;
                    case 13843: p_strRet = "PR_PROFILE_VERSION"; break;
                    case 13847: p_strRet = "PR_PROFILE_MAX_RESTRICT"; break;
                    // PR_AB_PROVIDERS is returned for 14081 and again for 32765.
                    // PR_AB_SEARCH_PATH_UPDATE is returned for 14084 and 14088, and
                    // PR_AB_DEFAULT_PAB for 14085 and 14091.
                    case 14081: p_strRet = "PR_AB_PROVIDERS"; break;
                    case 14083: p_strRet = "PR_AB_SEARCH_PATH"; break;
                    case 14084: p_strRet = "PR_AB_SEARCH_PATH_UPDATE"; break;
                    case 14085: p_strRet = "PR_AB_DEFAULT_PAB"; break;
                    case 14087: p_strRet = "PR_AB_PROVIDER_ID"; break;
                    case 14088: p_strRet = "PR_AB_SEARCH_PATH_UPDATE"; break;
                    case 14090: p_strRet = "PR_AB_DEFAULT_DIR"; break;
                    case 14091: p_strRet = "PR_AB_DEFAULT_PAB"; break;
                    case 14093: p_strRet = "PR_FILTERING_HOOKS"; break;
                    case 14095: p_strRet = "PR_SERVICE_NAME"; break;
                    // 14094 is listed after 14095. Since label order has no effect, each key still
                    // returns its own name.
                    case 14094: p_strRet = "PR_SERVICE_DLL_NAME"; break;
                    case 14096: p_strRet = "PR_SERVICE_ENTRY_NAME"; break;
                    case 14097: p_strRet = "PR_SERVICE_UID"; break;
                    case 14098: p_strRet = "PR_SERVICE_EXTRA_UIDS"; break;
                    case 14099: p_strRet = "PR_SERVICES"; break;
                    // Key 14592 and the run 14847 to 14896 carry most of the PR_PST_* names. Apart
                    // from 14852, every value from 14847 through 14896 has a case. So within that
                    // span only 14852 reaches the default branch.
                    case 14592: p_strRet = "PR_PST_PATH"; break;
                    case 14847: p_strRet = "PR_PST_CONFIG_FLAGS"; break;
                    case 14848: p_strRet = "PR_PST_PATH_HOST"; break;
                    case 14849: p_strRet = "PR_PST_OFFLINE_ADDRBOOK"; break;
                    case 14850: p_strRet = "PR_PST_OFFLINE_FLAGS"; break;
                    case 14851: p_strRet = "PR_PST_ADDITIONAL_RESTRICTIONS"; break;
                    case 14853: p_strRet = "PR_PST_TARGET_SERVER"; break;
                    case 14854: p_strRet = "PR_PST_TIMEOUT"; break;
                    case 14855: p_strRet = "PR_PST_USERNAME"; break;
                    case 14856: p_strRet = "PR_PST_CACHED_SETTINGS"; break;
                    case 14857: p_strRet = "PR_PST_ENCRYPTION"; break;
                    case 14858: p_strRet = "PR_PST_LAST_UPDATE_TIME"; break;
                    case 14859: p_strRet = "PR_EMS_AB_INBOX_ENTRYID"; break;
                    case 14860: p_strRet = "PR_PST_MAX_RESTRICTION"; break;
                    case 14861: p_strRet = "PR_PST_PROMPT_FOR_NEW_CACHED_MODE"; break;
                    case 14862: p_strRet = "PR_PST_CACHED_EXCHANGE_MODE"; break;
                    case 14863: p_strRet = "PR_PST_DAYS_OLDER_TO_STREAM"; break;
                    case 14864: p_strRet = "PR_PST_EXCLUDE_HOURS"; break;
                    case 14865: p_strRet = "PR_PST_EXCLUDE_FOLDER_RULES"; break;
                    case 14866: p_strRet = "PR_PST_DOWNLOAD_OFFLINE_ASSISTANT"; break;
                    case 14867: p_strRet = "PR_PST_ENABLE_CACHED_ARCHIVE_MAILBOX"; break;
                    case 14868: p_strRet = "PR_PST_CACHED_ARCHIVE_MAILBOX_MODE"; break;
                    case 14869: p_strRet = "PR_PST_CACHED_ARCHIVE_MAILBOX_DAYS"; break;
                    case 14870: p_strRet = "PR_PST_DONT_OPEN_IN_CACHED_MODE"; break;
                    case 14871: p_strRet = "PR_PST_EXCLUDE_MAX_KB"; break;
                    case 14872: p_strRet = "PR_PST_PUBLIC_FOLDER_HOME_SERVER"; break;
                    case 14873: p_strRet = "PR_PST_EXCLUDE_SUBJECTS"; break;
                    case 14874: p_strRet = "PR_PST_INBOX_INTERVAL"; break;
                    case 14875: p_strRet = "PR_PST_PWD"; break;
                    case 14876: p_strRet = "PR_PST_STORE_TYPE"; break;
                    case 14877: p_strRet = "PR_PST_PROCCESSING_AFTER_INITIAL_CONNECT"; break;
                    case 14878: p_strRet = "PR_PST_PUB"; break;
                    case 14879: p_strRet = "PR_PST_SCHEDULING_ADDRBOOK"; break;
                    case 14880: p_strRet = "PR_PST_NONCACHED_CONN_AVAILABLE_INTERVAL"; break;
                    case 14881: p_strRet = "PR_PST_SITE_AD_SERVER"; break;
                    case 14882: p_strRet = "PR_PST_LISTEN_CONN_STATE_INTERVAL"; break;
                    case 14883: p_strRet = "PR_PST_SEND_RECEIVE_INTERVAL_OLDER"; break;
                    case 14884: p_strRet = "PR_PST_DISCONNECTED"; break;
                    case 14885: p_strRet = "PR_PST_CONFIG_FLAGS_NAME"; break;
                    // PR_PST_SERVICE_PROVIDERS is returned here for 14886 and again for 14936. A
                    // caller comparing strings will treat the two keys as one.
                    case 14886: p_strRet = "PR_PST_SERVICE_PROVIDERS"; break;
                    case 14887: p_strRet = "PR_PST_HEADER_ITEM"; break;
                    case 14888: p_strRet = "PR_PST_MSGSTORE_GUID"; break;
                    case 14889: p_strRet = "PR_PST_EXTRA_RESTRICTIONS"; break;
                    case 14890: p_strRet = "PR_PST_PARAMETER1"; break;
                    case 14891: p_strRet = "PR_PST_PARAMETER2"; break;
                    case 14892: p_strRet = "PR_PST_DEFAULT_ADDRESS"; break;
                    case 14893: p_strRet = "PR_PST_USERNAME_IN_UNICODE"; break;
                    case 14894: p_strRet = "PR_PST_MSGSTORE_TYPE"; break;
                    case 14895: p_strRet = "PR_PST_PATH_IN_UNICODE"; break;
                    case 14896: p_strRet = "PR_PST_TARGET_SERVER_IN_UNICODE"; break;
                    // 14912 to 14948 is another dense run that mixes PR_OST_* names with others.
                    // 14912 through 14929 and 14935 through 14948 have a case for every value.
                    // Only 14930 to 14934 fall to the default.
                    case 14912: p_strRet = "PR_OST_CONTENT_SIZE"; break;
                    case 14913: p_strRet = "PR_ORIGINAL_DISPLAY_NAME"; break;
                    case 14914: p_strRet = "PR_ORIGINAL_ENTRYID"; break;
                    case 14915: p_strRet = "PR_TELEX_NUMBER"; break;
                    case 14916: p_strRet = "PR_X400_CONTENT_TYPE"; break;
                    case 14917: p_strRet = "PR_CLIENT_SUBMIT_LOCAL_TIME"; break;
                    case 14918: p_strRet = "PR_OST_PABENTRYID"; break;
                    case 14919: p_strRet = "PR_DELEGATE_SID"; break;
                    case 14920: p_strRet = "PR_PST_RESTRICTIONS"; break;
                    case 14921: p_strRet = "PR_OST_INIT"; break;
                    case 14922: p_strRet = "PR_OST_USER_NUMBER"; break;
                    case 14923: p_strRet = "PR_OST_SEC_CONFIG_FLAGS"; break;
                    case 14924: p_strRet = "PR_PST_ADDRESS"; break;
                    case 14925: p_strRet = "PR_PST_ADDRESS_IN_UNICODE"; break;
                    case 14926: p_strRet = "PR_PST_PROMPT_FOR_USER_NAME"; break;
                    case 14927: p_strRet = "PR_ALLOW_OFFLINE"; break;
                    case 14928: p_strRet = "PR_OST_CLSIDPST"; break;
                    case 14929: p_strRet = "PR_LAST_OFFLINE_SYNC_INFO"; break;
                    case 14935: p_strRet = "PR_IPM_ARCHIVE_ENTRYID"; break;
                    case 14936: p_strRet = "PR_PST_SERVICE_PROVIDERS"; break;
                    case 14937: p_strRet = "PR_OST_SERVICE_PROVIDERS_GUID"; break;
                    case 14938: p_strRet = "PR_ALTERNATE_MAILBOXES"; break;
                    case 14939: p_strRet = "PR_OST_SEED_ON_NEXT_CONNECT"; break;
                    case 14940: p_strRet = "PR_MSGSTORE_FOLDER_IN_READ_ONLY"; break;
                    case 14941: p_strRet = "PR_MSGSTORE_IN_READ_ONLY_MODE"; break;
                    case 14942: p_strRet = "PR_OST_SERVICE_STATUS_FLAGS"; break;
                    case 14943: p_strRet = "PR_OFFLINE_FULL_SYNC_PROGRESS"; break;
                    case 14944: p_strRet = "PR_OFFLINE_FULL_SYNC_TOTAL_SIZE"; break;
                    case 14945: p_strRet = "PR_OST_PUB_ADDRBOOK_EID"; break;
                    case 14946: p_strRet = "PR_HIERARCHY_ITEMS_TOTAL_BYTES"; break;
                    case 14947: p_strRet = "PR_OST_AUTHREQD"; break;
                    case 14948: p_strRet = "PR_OST_EXCHANGE_MAILBOX_CLSID"; break;
                    case 14961: p_strRet = "PR_OST_OFFLINE_ADDR_BOOK_ENTRYID_SERVER_FORMAT"; break;
                    // From here on the keys become sparse. 14961, 16350 and 16381 are followed by
                    // isolated values between 26083 and 31751, each mapped to its own name.
                    case 16350: p_strRet = "PR_OST_OST_PST_BITFLAGS"; break;
                    case 16381: p_strRet = "PR_ENTRYID_ADDITIONAL_INFO"; break;
                    case 26083: p_strRet = "PR_EXCHANGE_PUBLIC_SERVER_VERSION"; break;
                    case 26137: p_strRet = "PR_EXCHANGE_PUBLIC_NET_ADDRESS"; break;
                    case 26610: p_strRet = "PR_MOVE_FOLDER_EID"; break;
                    case 26623: p_strRet = "PR_MAPI_SUPPORTMASK"; break;
                    case 28418: p_strRet = "PR_SHORT_TERM_ENTRYID_FROM_PROVIDER"; break;
                    case 28420: p_strRet = "PR_MID"; break;
                    case 31751: p_strRet = "PR_SM_GLOBAL_ID"; break;
                    // PR_ATTACHMENT_MHTML_REF is returned for both 32762 and 34112. The run 32763
                    // to 32767 holds five provider and profile names, and 32767 repeats
                    // PR_PROFILE_NAME from 3098.
                    case 32762: p_strRet = "PR_ATTACHMENT_MHTML_REF"; break;
                    case 32763: p_strRet = "PR_PROFILE_MAILBOX"; break;
                    case 32764: p_strRet = "PR_STORE_PROVIDERS"; break;
                    case 32765: p_strRet = "PR_AB_PROVIDERS"; break;
                    case 32766: p_strRet = "PR_TRANSPORT_PROVIDERS"; break;
                    case 32767: p_strRet = "PR_PROFILE_NAME"; break;
                    // The PR_RULE_* names from 32769 to 32822 repeat often. PR_RULE_CONDITION
                    // comes back for 32775, 32816 and 32818, and PR_RULE_ACTIONS for 32774, 32817
                    // and 32819. PR_RULE_SEQUENCE comes back for 32805 and 32808, and
                    // PR_RULE_MSG_USER_FLAGS for 32802 and 32803. 32768 has no case.
                    case 32769: p_strRet = "PR_RULE_ACTION_TYPE"; break;
                    case 32771: p_strRet = "PR_RULE_ACTION_FLAVOR"; break;
                    case 32773: p_strRet = "PR_RULE_ACTION_NUMBER"; break;
                    case 32774: p_strRet = "PR_RULE_ACTIONS"; break;
                    case 32775: p_strRet = "PR_RULE_CONDITION"; break;
                    case 32782: p_strRet = "PR_RULE_PROVIDER_DATA"; break;
                    case 32784: p_strRet = "PR_RULE_PROVIDER"; break;
                    case 32789: p_strRet = "PR_RULE_LEVEL"; break;
                    case 32794: p_strRet = "PR_RULE_NAME"; break;
                    case 32795: p_strRet = "PR_RULE_MSG_OPTIONS"; break;
                    case 32796: p_strRet = "PR_RULE_MSG_STATE"; break;
                    case 32802: p_strRet = "PR_RULE_MSG_USER_FLAGS"; break;
                    case 32803: p_strRet = "PR_RULE_MSG_USER_FLAGS"; break;
                    case 32805: p_strRet = "PR_RULE_SEQUENCE"; break;
                    case 32806: p_strRet = "PR_RULE_OW_ACTION_GUID"; break;
                    case 32807: p_strRet = "PR_RULE_SERVER_EID"; break;
                    case 32808: p_strRet = "PR_RULE_SEQUENCE"; break;
                    case 32809: p_strRet = "PR_RULE_IDS"; break;
                    case 32811: p_strRet = "PR_EXTENDED_RULE_CONDITION"; break;
                    case 32812: p_strRet = "PR_EXTENDED_RULE_ACTIONS"; break;
                    // PR_EXTENDED_RULE_SIZE_LIMIT is returned for 32813 and again for 33285.
                    case 32813: p_strRet = "PR_EXTENDED_RULE_SIZE_LIMIT"; break;
                    case 32814: p_strRet = "PR_EXTENDED_RULE_MSG_CONDITION"; break;
                    case 32816: p_strRet = "PR_RULE_CONDITION"; break;
                    case 32817: p_strRet = "PR_RULE_ACTIONS"; break;
                    case 32818: p_strRet = "PR_RULE_CONDITION"; break;
                    case 32819: p_strRet = "PR_RULE_ACTIONS"; break;
                    // PR_ADDITIONAL_REN_ENTRYIDS and its _EX form appear at 32820 and 32821 and
                    // again at 32854 and 32855. PR_EXTENDED_RULE_MSG_ACTIONS appears at 32822 and
                    // 32866.
                    case 32820: p_strRet = "PR_ADDITIONAL_REN_ENTRYIDS"; break;
                    case 32821: p_strRet = "PR_ADDITIONAL_REN_ENTRYIDS_EX"; break;
                    case 32822: p_strRet = "PR_EXTENDED_RULE_MSG_ACTIONS"; break;
                    case 32837: p_strRet = "PR_SCRIPT"; break;
                    case 32838: p_strRet = "PR_TEXTING"; break;
                    case 32839: p_strRet = "PR_TRANSPORT_RECEIVE_FOLDER"; break;
                    case 32840: p_strRet = "PR_TRANSPORT_RECEIVE_QUEUE"; break;
                    case 32841: p_strRet = "PR_TRANSPORT_KEY"; break;
                    case 32842: p_strRet = "PR_TRANSPORT_SEND_FOLDER"; break;
                    case 32844: p_strRet = "PR_TRANSPORT_RECEIVE_FOLDER_NAME"; break;
                    case 32847: p_strRet = "PR_ACTIVE_SETTING"; break;
                    case 32848: p_strRet = "PR_ACTIVE_USER_ENTRYID"; break;
                    case 32849: p_strRet = "PR_REQUESTED_SETTING"; break;
                    case 32850: p_strRet = "PR_REQUESTED_USER_ENTRYID"; break;
                    case 32851: p_strRet = "PR_INBOX_FOLDER_NAME"; break;
                    case 32852: p_strRet = "PR_OOF_STATE"; break;
                    case 32853: p_strRet = "PR_CONVERSATIONS"; break;
                    case 32854: p_strRet = "PR_ADDITIONAL_REN_ENTRYIDS"; break;
                    case 32855: p_strRet = "PR_ADDITIONAL_REN_ENTRYIDS_EX"; break;
                    case 32866: p_strRet = "PR_EXTENDED_RULE_MSG_ACTIONS"; break;
                    // Five names repeat in three blocks spaced 16 apart, based at 32896, 32912 and
                    // 32928. PR_PASSWORD_CHECKSUM sits at each base. PR_RECIPIENT_LIMIT,
                    // PR_ATTACHMENT_LIMIT, PR_AUTO_RESPONSE and PR_AUTO_RESPONSE_BODY sit at
                    // offsets 2, 3, 4 and 5. Example: 32930 − 32928 = 2, so it returns
                    // PR_RECIPIENT_LIMIT, like 32898 and 32914. Offset 1 (32897, 32913, 32929) has
                    // no case.
                    case 32896: p_strRet = "PR_PASSWORD_CHECKSUM"; break;
                    case 32898: p_strRet = "PR_RECIPIENT_LIMIT"; break;
                    case 32899: p_strRet = "PR_ATTACHMENT_LIMIT"; break;
                    case 32900: p_strRet = "PR_AUTO_RESPONSE"; break;
                    case 32901: p_strRet = "PR_AUTO_RESPONSE_BODY"; break;
                    case 32912: p_strRet = "PR_PASSWORD_CHECKSUM"; break;
                    case 32914: p_strRet = "PR_RECIPIENT_LIMIT"; break;
                    case 32915: p_strRet = "PR_ATTACHMENT_LIMIT"; break;
                    case 32916: p_strRet = "PR_AUTO_RESPONSE"; break;
                    case 32917: p_strRet = "PR_AUTO_RESPONSE_BODY"; break;
                    case 32928: p_strRet = "PR_PASSWORD_CHECKSUM"; break;
                    case 32930: p_strRet = "PR_RECIPIENT_LIMIT"; break;
                    case 32931: p_strRet = "PR_ATTACHMENT_LIMIT"; break;
                    case 32932: p_strRet = "PR_AUTO_RESPONSE"; break;
                    case 32933: p_strRet = "PR_AUTO_RESPONSE_BODY"; break;
                    // From 32946 to 32989 each _IN_UNICODE name has its own key, separate from its
                    // plain form. For example, PR_PAB_SRV1 is 32946 and PR_PAB_SRV1_IN_UNICODE is
                    // 32978. A caller wanting both must check two keys.
                    case 32946: p_strRet = "PR_PAB_SRV1"; break;
                    case 32947: p_strRet = "PR_PAB_SRV2"; break;
                    case 32948: p_strRet = "PR_SID_ENTRY_ID"; break;
                    case 32962: p_strRet = "PR_SID_SEARCH_KEY"; break;
                    case 32963: p_strRet = "PR_SECOND_ADDR_BOOK"; break;
                    case 32964: p_strRet = "PR_SID_DELEGATE_NAME"; break;
                    case 32978: p_strRet = "PR_PAB_SRV1_IN_UNICODE"; break;
                    case 32979: p_strRet = "PR_SECOND_ADDR_BOOK_IN_UNICODE"; break;
                    case 32980: p_strRet = "PR_SID_DELEGATE_NAME_IN_UNICODE"; break;
                    case 32984: p_strRet = "PR_LICENSE_FILE"; break;
                    case 32986: p_strRet = "PR_SUBSCRIPTION_ID"; break;
                    case 32987: p_strRet = "PR_ISPROHIBITED_SENDER_OST_RESTRICTIONS"; break;
                    case 32988: p_strRet = "PR_STORE_MINORVERSION"; break;
                    case 32989: p_strRet = "PR_MESSAGESTORE_LIMITS"; break;
                    // The PR_SD_* names at 33025 to 33033 skip 33030, which falls to the default.
                    case 33025: p_strRet = "PR_SD_GUID"; break;
                    case 33026: p_strRet = "PR_SD_REVISION"; break;
                    case 33027: p_strRet = "PR_SD_CONTROL"; break;
                    case 33028: p_strRet = "PR_SD_DACL_OFFSET"; break;
                    case 33029: p_strRet = "PR_SD_SACL_OFFSET"; break;
                    case 33031: p_strRet = "PR_SD_OWNER_OFFSET"; break;
                    case 33032: p_strRet = "PR_SD_GROUP_OFFSET"; break;
                    case 33033: p_strRet = "PR_SD_GROUP_SID"; break;
                    case 33039: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_EMAIL_ADDRESS"; break;
                    case 33040: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_ARRAY_TYPE"; break;
                    case 33041: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_STRING"; break;
                    case 33042: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_STRING8"; break;
                    case 33043: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_EMAIL_ADDRESS"; break;
                    // Between 33039 and 33068 the address-book provider names recur many times.
                    // PR_SEARCH comes back for 33046, 33050, 33060 and 33063, and
                    // PR_ADDRESS_BOOK_PROVIDER_UNICODE for 33049, 33051, 33059 and 33068.
                    // PR_ADDRESS_BOOK_PROVIDER_EMAIL_ADDRESS comes back for 33039, 33043 and
                    // 33052.
                    case 33046: p_strRet = "PR_SEARCH"; break;
                    case 33049: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_UNICODE"; break;
                    case 33050: p_strRet = "PR_SEARCH"; break;
                    case 33051: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_UNICODE"; break;
                    case 33052: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_EMAIL_ADDRESS"; break;
                    case 33054: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_ARRAY_TYPE"; break;
                    case 33055: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_STRING8"; break;
                    case 33057: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_STRING"; break;
                    case 33059: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_UNICODE"; break;
                    case 33060: p_strRet = "PR_SEARCH"; break;
                    case 33063: p_strRet = "PR_SEARCH"; break;
                    case 33065: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_ARRAY_TYPE"; break;
                    case 33066: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_STRING"; break;
                    case 33068: p_strRet = "PR_ADDRESS_BOOK_PROVIDER_UNICODE"; break;
                    // The cluster 33280 to 33370 also reuses names. PR_FAVORITES_DEFAULT_NAME
                    // comes back for 33287 and 33288, and PR_HINT_CONV_ID_W for 33302, 33315 and
                    // 33316. PR_HINT_CONV_ID_ECID_W comes back for 33346, 33347, 33352 and 33353.
                    case 33280: p_strRet = "PR_CACHED_COLUMN_COUNT"; break;
                    case 33281: p_strRet = "PR_DEAD_MESSAGE_REAL_IPM_SUBTREE_ENTRYID_W"; break;
                    case 33285: p_strRet = "PR_EXTENDED_RULE_SIZE_LIMIT"; break;
                    case 33287: p_strRet = "PR_FAVORITES_DEFAULT_NAME"; break;
                    case 33288: p_strRet = "PR_FAVORITES_DEFAULT_NAME"; break;
                    case 33293: p_strRet = "PR_FREE_BUSY_PUBLISH_START"; break;
                    case 33294: p_strRet = "PR_FREEBUSY_PUBLISH_END"; break;
                    case 33299: p_strRet = "PR_FREEBUSY_ENTRYIDS"; break;
                    case 33300: p_strRet = "PR_HEADER_FOLDER_ENTRYID"; break;
                    case 33301: p_strRet = "PR_FLAT_URL_NAME"; break;
                    case 33302: p_strRet = "PR_HINT_CONV_ID_W"; break;
                    case 33303: p_strRet = "PR_HINT_COMP_W"; break;
                    case 33304: p_strRet = "PR_HINT_CONV_FAV_LEVEL"; break;
                    case 33315: p_strRet = "PR_HINT_CONV_ID_W"; break;
                    case 33316: p_strRet = "PR_HINT_CONV_ID_W"; break;
                    case 33321: p_strRet = "PR_IMAP_INTENDED_FOLDER_NAME"; break;
                    case 33329: p_strRet = "PR_INTERNET_CODEPAGE"; break;
                    case 33330: p_strRet = "PR_IPM_APPOINTMENT_ENTRYID"; break;
                    case 33331: p_strRet = "PR_LAST_SESSION_WARNING_TIME_W"; break;
                    case 33332: p_strRet = "PR_LOCAL_COMMIT_TIME_MAX"; break;
                    case 33333: p_strRet = "PR_DEAD_MESSAGE_DEAD_MESSAGE_REAL_IPM_SUBTREE_ENTRYID_W"; break;
                    case 33334: p_strRet = "PR_MESSAGE_SIZE_EXTENDED"; break;
                    // 33338 returns the same PR_MESSAGE_TO_ME text as 3586.
                    case 33338: p_strRet = "PR_MESSAGE_TO_ME"; break;
                    case 33341: p_strRet = "PR_NORMAL_MESSAGE_REAL_IPM_SUBTREE_ENTRYID_W"; break;
                    case 33344: p_strRet = "PR_OUTLOOK_ENTRYIDS"; break;
                    case 33345: p_strRet = "PR_REPLICA_SERVER"; break;
                    case 33346: p_strRet = "PR_HINT_CONV_ID_ECID_W"; break;
                    case 33347: p_strRet = "PR_HINT_CONV_ID_ECID_W"; break;
                    case 33348: p_strRet = "PR_REMOTE_ADDRESS_FROM_NSP_A"; break;
                    case 33349: p_strRet = "PR_UNSENT_REPRESENTING_ENTRYID_FROM_NSP"; break;
                    // 33350 gives PR_RECIPIENT_LIMIT, the same text the three 16-spaced blocks
                    // above return at offset 2.
                    case 33350: p_strRet = "PR_RECIPIENT_LIMIT"; break;
                    case 33351: p_strRet = "PR_REMOTE_ADDRESS_FROM_NSP_W"; break;
                    case 33352: p_strRet = "PR_HINT_CONV_ID_ECID_W"; break;
                    case 33353: p_strRet = "PR_HINT_CONV_ID_ECID_W"; break;
                    case 33366: p_strRet = "PR_SENDING_SMTP_ADDRESS_W"; break;
                    case 33367: p_strRet = "PR_SENT_MAIL_ENTRYID"; break;
                    case 33369: p_strRet = "PR_SESSION_WARNING_COUNT"; break;
                    case 33370: p_strRet = "PR_SESSION_WARNING_TIME"; break;
                    // Keys 34049 to 34182 are scattered single values, each with its own name.
                    // Every value between them goes to the default.
                    case 34049: p_strRet = "PR_DAVSYNC_TOMBSTONE_MID"; break;
                    case 34050: p_strRet = "PR_CONTENTS"; break;
                    case 34051: p_strRet = "PR_FAVORITES_ENTRYID"; break;
                    case 34054: p_strRet = "PR_INTERNET_ARTICLE_NUMBER"; break;
                    case 34062: p_strRet = "PR_HEADERS"; break;
                    case 34064: p_strRet = "PR_INTERNET_FREE_BUSY_STATUS"; break;
                    case 34068: p_strRet = "PR_IRKEYWORDREADERSET_XML"; break;
                    case 34070: p_strRet = "PR_MID_MAC"; break;
                    case 34071: p_strRet = "PR_TARGET_MAC"; break;
                    case 34072: p_strRet = "PR_MHTML_CLSID"; break;
                    case 34079: p_strRet = "PR_MINNOTIFICATIONDURATION_XML"; break;
                    case 34096: p_strRet = "PR_MODIFIEDCOMMON_XML"; break;
                    case 34100: p_strRet = "PR_NNTP_XREF"; break;
                    case 34101: p_strRet = "PR_PERSONAL_SHARE_XML"; break;
                    case 34105: p_strRet = "PR_REMOTE_EVENT_ENTRYID"; break;
                    // 34112 is listed before 34106 and returns the same text as 32762. Moving
                    // either line would not change any result.
                    case 34112: p_strRet = "PR_ATTACHMENT_MHTML_REF"; break;
                    case 34106: p_strRet = "PR_REMOTE_SHARE_XML"; break;
                    case 34130: p_strRet = "PR_LOCAL_COMMIT_TIME"; break;
                    case 34132: p_strRet = "PR_LOCAL_DIRECTORY_SYNCHRONIZATION_XML"; break;
                    case 34144: p_strRet = "PR_RECORD"; break;
                    case 34176: p_strRet = "PR_STORAGE_QUOTA_LIMIT"; break;
                    case 34177: p_strRet = "PR_EXCESS_STORAGE_USED"; break;
                    case 34180: p_strRet = "PR_SVR_GENERATING_QUOTA_MSG_W"; break;
                    case 34181: p_strRet = "PR_WLINK_FLAGS"; break;
                    case 34182: p_strRet = "PR_JUNK_ADD_CONTACTS_XML"; break;
                    // 34560 to 34578 are mostly PR_VERSIONED_PDL_* names, with
                    // PR_VERSION_HISTORY_PDLOID at 34568. Gaps such as 34561 to 34565 and 34573
                    // fall to the default.
                    case 34560: p_strRet = "PR_VERSIONED_PDL_ALIASES"; break;
                    case 34566: p_strRet = "PR_VERSIONED_PDL_REQUEST_REPORT_MODE"; break;
                    case 34567: p_strRet = "PR_VERSIONED_PDL_EXPANSION_HISTORY"; break;
                    case 34568: p_strRet = "PR_VERSION_HISTORY_PDLOID"; break;
                    case 34572: p_strRet = "PR_VERSIONED_PDL_DELIVER_TIME"; break;
                    case 34574: p_strRet = "PR_VERSIONED_PDL_OID"; break;
                    case 34575: p_strRet = "PR_VERSIONED_PDL_PARENT_ENTRYID"; break;
                    case 34576: p_strRet = "PR_VERSIONED_PDL_LIST_EXCPT_HISTORY"; break;
                    case 34577: p_strRet = "PR_VERSIONED_PDL_DISTLIST_MEMBER_ENTRYIDS"; break;
                    case 34578: p_strRet = "PR_VERSIONED_PDL_LOCAL_TIMESTAMP"; break;
                    // The cluster 35584 to 35589 skips 35585.
                    case 35584: p_strRet = "PR_VERIFY_CODE"; break;
                    case 35586: p_strRet = "PR_SOURCE_HOST_ADDRESS"; break;
                    case 35587: p_strRet = "PR_VIRTUAL_SERVER_STATE"; break;
                    case 35588: p_strRet = "PR_VIRTUAL_NEXT_SERVER_NAME_W"; break;
                    case 35589: p_strRet = "PR_VIRTUAL_VERSION"; break;
                    // 36609 is the highest mapped key. Every masked value above it, up to 65535,
                    // takes the default branch.
                    case 36609: p_strRet = "PR_WLINK_ADDRESS_BOOK_EID"; break;
                    // This branch takes every masked value that has no case. It appends the full,
                    // unmasked p_iItemID as uppercase hex with no leading zeros and no separator.
                    // Example: 0x00010007 masks to 7, which has no case, giving "Unknow message
                    // Type10007". A negative input such as -1 masks to 65535 and prints as "Unknow
                    // message TypeFFFFFFFF". The return false exits at once and skips the final
                    // return true. False is the only signal of a miss, because p_strRet is never
                    // null or empty after a normal return.
                    default: p_strRet = "Unknow message Type" + p_iItemID.ToString("X"); return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so the caller carries on and receives
                // true from the return below.
                Logger.Fatal(ex.Message);
                // The stack trace is written as its own Fatal entry, after the message.
                Logger.Fatal(ex.StackTrace);
            }

            // This line is reached after a break from any matched case, and after a caught
            // exception. The default branch never gets here because it returns false directly. So
            // true means either a name was written or an exception was logged.
            return true;
        }

    }
}
