/*
 * Maps a numeric item identifier to a display name. A single switch looks at the low 16 bits of
 * the identifier, and each matching branch fills the caller's ref string with text from
 * CryptoLoader.DecodeResourceString, using a fixed integer argument for that branch. An identifier
 * with no matching branch gets fallback text made from two decoded strings and the full
 * identifier, and the method returns false. A matched identifier returns true. Any exception is
 * written to the log with Logger and does not reach the caller. No state is kept between calls, so
 * callers need no particular call order.
 */
using System;
using log4net;
using Cryptography.Loader;
using System.Runtime.CompilerServices;
namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// NoInlining keeps this override as its own frame at run time, so the JIT never folds its
        /// large switch into a caller. When a decode call below throws, the stack trace logged in
        /// the catch block therefore still lists this method by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool getItemNameFrmItemType(int p_iItemID, ref string p_strRet)
        {
            // The try covers the whole switch, including the default branch. An exception from
            // DecodeResourceString or from ToString is caught here and logged, instead of reaching
            // the caller through the virtual call on PSTReaderManager.
            try
            {
                switch (p_iItemID & 0xffff)
                {
                    case 0x8038: p_strRet = CryptoLoader.DecodeResourceString(2406); break;
                    // Each matched branch assigns p_strRet and then breaks out of the switch.
                    // Control then leaves the try normally and reaches the return true at the end,
                    // so every listed value makes the method report success.
                    case 0x30: p_strRet = CryptoLoader.DecodeResourceString(13600); break;
                    case 0xe2d: p_strRet = CryptoLoader.DecodeResourceString(13624); break;
                    case 0x1091: p_strRet = CryptoLoader.DecodeResourceString(13662); break;
                    case 0x8220: p_strRet = CryptoLoader.DecodeResourceString(13702); break;
                    // The small values start here: 0x02, 0x03 and then a sparse set up to 0x7d.
                    // Anything in between that is not listed falls to default. For example, 0x04
                    // through 0x16 have no label, so 0x0010 returns false with the fallback text.
                    case 0x02: p_strRet = CryptoLoader.DecodeResourceString(1256); break;
                    case 0x03: p_strRet = CryptoLoader.DecodeResourceString(13724); break;
                    case 0x17: p_strRet = CryptoLoader.DecodeResourceString(1908); break;
                    case 0x1a: p_strRet = CryptoLoader.DecodeResourceString(2022); break;
                    case 0x23: p_strRet = CryptoLoader.DecodeResourceString(2082); break;
                    case 0x26: p_strRet = CryptoLoader.DecodeResourceString(10860); break;
                    case 0x29: p_strRet = CryptoLoader.DecodeResourceString(2216); break;
                    case 0x2b: p_strRet = CryptoLoader.DecodeResourceString(2324); break;
                    case 0x2e: p_strRet = CryptoLoader.DecodeResourceString(13776); break;
                    case 0x32: p_strRet = CryptoLoader.DecodeResourceString(13820); break;
                    case 0x36: p_strRet = CryptoLoader.DecodeResourceString(2692); break;
                    case 0x37: p_strRet = CryptoLoader.DecodeResourceString(2930); break;
                    case 0x39: p_strRet = CryptoLoader.DecodeResourceString(2718); break;
                    // Values in this stretch are sparse too. 0x3c, 0x3e and 0x45 through 0x4e have
                    // no label, so those masked values go to default.
                    case 0x3b: p_strRet = CryptoLoader.DecodeResourceString(13846); break;
                    case 0x3d: p_strRet = CryptoLoader.DecodeResourceString(12630); break;
                    case 0x3f: p_strRet = CryptoLoader.DecodeResourceString(13894); break;
                    case 0x40: p_strRet = CryptoLoader.DecodeResourceString(2244); break;
                    case 0x41: p_strRet = CryptoLoader.DecodeResourceString(2820); break;
                    case 0x42: p_strRet = CryptoLoader.DecodeResourceString(2856); break;
                    case 0x43: p_strRet = CryptoLoader.DecodeResourceString(13952); break;
                    case 0x44: p_strRet = CryptoLoader.DecodeResourceString(14024); break;
                    case 0x4f: p_strRet = CryptoLoader.DecodeResourceString(14106); break;
                    case 0x50: p_strRet = CryptoLoader.DecodeResourceString(14146); break;
                    case 0x51: p_strRet = CryptoLoader.DecodeResourceString(14196); break;
                    case 0x52: p_strRet = CryptoLoader.DecodeResourceString(14250); break;
                    case 0x57: p_strRet = CryptoLoader.DecodeResourceString(14318); break;
                    case 0x58: p_strRet = CryptoLoader.DecodeResourceString(14366); break;
                    case 0x59: p_strRet = CryptoLoader.DecodeResourceString(14414); break;
                    // 0x63 to 0x65 are matched next. 0x66 through 0x6f are not, so for example
                    // 0x0068 returns false.
                    case 0x63: p_strRet = CryptoLoader.DecodeResourceString(7592); break;
                    case 0x64: p_strRet = CryptoLoader.DecodeResourceString(2776); break;
                    case 0x65: p_strRet = CryptoLoader.DecodeResourceString(2744); break;
                    case 0x70: p_strRet = CryptoLoader.DecodeResourceString(1628); break;
                    case 0x71: p_strRet = CryptoLoader.DecodeResourceString(1588); break;
                    case 0x72: p_strRet = CryptoLoader.DecodeResourceString(14464); break;
                    case 0x73: p_strRet = CryptoLoader.DecodeResourceString(14508); break;
                    case 0x74: p_strRet = CryptoLoader.DecodeResourceString(14552); break;
                    case 0x75: p_strRet = CryptoLoader.DecodeResourceString(14594); break;
                    case 0x76: p_strRet = CryptoLoader.DecodeResourceString(14644); break;
                    case 0x77: p_strRet = CryptoLoader.DecodeResourceString(14682); break;
                    case 0x78: p_strRet = CryptoLoader.DecodeResourceString(14746); break;
                    case 0x7d: p_strRet = CryptoLoader.DecodeResourceString(3210); break;
                    // The 0xc04 to 0xc20 group is sparse. 0xc07 to 0xc14, 0xc16, 0xc18, 0xc1b and
                    // 0xc1c have no label, so for example 0x0c10 returns false.
                    case 0xc04: p_strRet = CryptoLoader.DecodeResourceString(14798); break;
                    case 0xc05: p_strRet = CryptoLoader.DecodeResourceString(14832); break;
                    case 0xc06: p_strRet = CryptoLoader.DecodeResourceString(14862); break;
                    case 0xc15: p_strRet = CryptoLoader.DecodeResourceString(14932); break;
                    case 0xc17: p_strRet = CryptoLoader.DecodeResourceString(7558); break;
                    case 0xc19: p_strRet = CryptoLoader.DecodeResourceString(2582); break;
                    case 0xc1a: p_strRet = CryptoLoader.DecodeResourceString(2632); break;
                    case 0xc1d: p_strRet = CryptoLoader.DecodeResourceString(14964); break;
                    case 0xc1e: p_strRet = CryptoLoader.DecodeResourceString(2524); break;
                    case 0xc1f: p_strRet = CryptoLoader.DecodeResourceString(2478); break;
                    case 0xc20: p_strRet = CryptoLoader.DecodeResourceString(15004); break;
                    case 0xe01: p_strRet = CryptoLoader.DecodeResourceString(15038); break;
                    case 0xe02: p_strRet = CryptoLoader.DecodeResourceString(1318); break;
                    case 0xe03: p_strRet = CryptoLoader.DecodeResourceString(1508); break;
                    case 0xe04: p_strRet = CryptoLoader.DecodeResourceString(2960); break;
                    case 0xe06: p_strRet = CryptoLoader.DecodeResourceString(2312); break;
                    case 0xe07: p_strRet = CryptoLoader.DecodeResourceString(1824); break;
                    case 0xe08: p_strRet = CryptoLoader.DecodeResourceString(2902); break;
                    case 0xe09: p_strRet = CryptoLoader.DecodeResourceString(15080); break;
                    case 0xe0a: p_strRet = CryptoLoader.DecodeResourceString(15118); break;
                    case 0xe0f: p_strRet = CryptoLoader.DecodeResourceString(15156); break;
                    case 0xe13: p_strRet = CryptoLoader.DecodeResourceString(15208); break;
                    case 0xe1b: p_strRet = CryptoLoader.DecodeResourceString(10880); break;
                    case 0xe1d: p_strRet = CryptoLoader.DecodeResourceString(15256); break;
                    case 0xe1f: p_strRet = CryptoLoader.DecodeResourceString(15300); break;
                    case 0xe20: p_strRet = CryptoLoader.DecodeResourceString(15348); break;
                    case 0xe21: p_strRet = CryptoLoader.DecodeResourceString(15382); break;
                    case 0xe28: p_strRet = CryptoLoader.DecodeResourceString(3164); break;
                    case 0xe29: p_strRet = CryptoLoader.DecodeResourceString(3124); break;
                    // The 0xff4 to 0xfff group runs up to the label just below 0x1000. 0xff5,
                    // 0xffc and 0xffd are absent and fall to default.
                    case 0xff4: p_strRet = CryptoLoader.DecodeResourceString(15420); break;
                    case 0xff6: p_strRet = CryptoLoader.DecodeResourceString(15456); break;
                    case 0xff7: p_strRet = CryptoLoader.DecodeResourceString(15504); break;
                    case 0xff8: p_strRet = CryptoLoader.DecodeResourceString(15534); break;
                    case 0xff9: p_strRet = CryptoLoader.DecodeResourceString(15578); break;
                    case 0xffa: p_strRet = CryptoLoader.DecodeResourceString(15608); break;
                    case 0xffb: p_strRet = CryptoLoader.DecodeResourceString(15650); break;
                    case 0xffe: p_strRet = CryptoLoader.DecodeResourceString(15686); break;
                    case 0xfff: p_strRet = CryptoLoader.DecodeResourceString(1698); break;
                    // The 0x1000 group covers 0x1000, 0x1001 and 0x1006 to 0x1009. 0x1002 to
                    // 0x1005 have no label, and neither do 0x100a to 0x100f.
                    case 0x1000: p_strRet = CryptoLoader.DecodeResourceString(1390); break;
                    case 0x1001: p_strRet = CryptoLoader.DecodeResourceString(15718); break;
                    case 0x1006: p_strRet = CryptoLoader.DecodeResourceString(15744); break;
                    case 0x1007: p_strRet = CryptoLoader.DecodeResourceString(15782); break;
                    case 0x1008: p_strRet = CryptoLoader.DecodeResourceString(15844); break;
                    case 0x1009: p_strRet = CryptoLoader.DecodeResourceString(2436); break;
                    // 0x1010, 0x1011 and 0x1013 are matched, but 0x1012 is not. After 0x1013 the
                    // next labels are 0x1035, 0x1042, 0x1045 and 0x1046, so values between them
                    // return false.
                    case 0x1010: p_strRet = CryptoLoader.DecodeResourceString(15882); break;
                    case 0x1011: p_strRet = CryptoLoader.DecodeResourceString(15940); break;
                    case 0x1013: p_strRet = CryptoLoader.DecodeResourceString(1874); break;
                    case 0x1035: p_strRet = CryptoLoader.DecodeResourceString(3238); break;
                    case 0x1042: p_strRet = CryptoLoader.DecodeResourceString(16000); break;
                    case 0x1045: p_strRet = CryptoLoader.DecodeResourceString(3262); break;
                    case 0x1046: p_strRet = CryptoLoader.DecodeResourceString(16066); break;
                    case 0x1080: p_strRet = CryptoLoader.DecodeResourceString(16092); break;
                    case 0x1090: p_strRet = CryptoLoader.DecodeResourceString(16122); break;
                    case 0x1095: p_strRet = CryptoLoader.DecodeResourceString(1776); break;
                    case 0x1096: p_strRet = CryptoLoader.DecodeResourceString(1462); break;
                    // 0x3000 to 0x3004 are contiguous, followed by 0x3007, 0x3008 and 0x300b.
                    // 0x3005, 0x3006, 0x3009 and 0x300a go to default.
                    case 0x3000: p_strRet = CryptoLoader.DecodeResourceString(16154); break;
                    case 0x3001: p_strRet = CryptoLoader.DecodeResourceString(3458); break;
                    case 0x3002: p_strRet = CryptoLoader.DecodeResourceString(16188); break;
                    case 0x3003: p_strRet = CryptoLoader.DecodeResourceString(16216); break;
                    case 0x3004: p_strRet = CryptoLoader.DecodeResourceString(3484); break;
                    case 0x3007: p_strRet = CryptoLoader.DecodeResourceString(1668); break;
                    case 0x3008: p_strRet = CryptoLoader.DecodeResourceString(1984); break;
                    case 0x300b: p_strRet = CryptoLoader.DecodeResourceString(16282); break;
                    // 0x340d, 0x340f and 0x3414 are the only labels in the 0x34xx range. For
                    // example, 0x340e masks to itself and returns false.
                    case 0x340d: p_strRet = CryptoLoader.DecodeResourceString(16326); break;
                    case 0x340f: p_strRet = CryptoLoader.DecodeResourceString(16372); break;
                    case 0x3414: p_strRet = CryptoLoader.DecodeResourceString(16418); break;
                    // The 0x35df to 0x35e7 run is complete except for 0x35e1, which has no label
                    // and falls to default.
                    case 0x35df: p_strRet = CryptoLoader.DecodeResourceString(16452); break;
                    case 0x35e0: p_strRet = CryptoLoader.DecodeResourceString(16490); break;
                    case 0x35e2: p_strRet = CryptoLoader.DecodeResourceString(16568); break;
                    case 0x35e3: p_strRet = CryptoLoader.DecodeResourceString(16630); break;
                    case 0x35e4: p_strRet = CryptoLoader.DecodeResourceString(16690); break;
                    case 0x35e5: p_strRet = CryptoLoader.DecodeResourceString(16744); break;
                    case 0x35e6: p_strRet = CryptoLoader.DecodeResourceString(16798); break;
                    case 0x35e7: p_strRet = CryptoLoader.DecodeResourceString(16856); break;
                    // Within 0x36xx only 0x3602, 0x3603, 0x360a, 0x3613 and 0x3617 are matched.
                    case 0x3602: p_strRet = CryptoLoader.DecodeResourceString(3502); break;
                    case 0x3603: p_strRet = CryptoLoader.DecodeResourceString(3550); break;
                    case 0x360a: p_strRet = CryptoLoader.DecodeResourceString(16912); break;
                    case 0x3613: p_strRet = CryptoLoader.DecodeResourceString(3612); break;
                    case 0x3617: p_strRet = CryptoLoader.DecodeResourceString(16944); break;
                    // The 0x3701 to 0x3713 group skips 0x3702, 0x3706, 0x3709 and 0x370c, and each
                    // of those returns false with the fallback text.
                    case 0x3701: p_strRet = CryptoLoader.DecodeResourceString(16994); break;
                    case 0x3703: p_strRet = CryptoLoader.DecodeResourceString(13136); break;
                    case 0x3704: p_strRet = CryptoLoader.DecodeResourceString(13178); break;
                    case 0x3705: p_strRet = CryptoLoader.DecodeResourceString(13368); break;
                    case 0x3707: p_strRet = CryptoLoader.DecodeResourceString(13220); break;
                    case 0x3708: p_strRet = CryptoLoader.DecodeResourceString(13178); break;
                    case 0x370a: p_strRet = CryptoLoader.DecodeResourceString(17042); break;
                    case 0x370b: p_strRet = CryptoLoader.DecodeResourceString(17074); break;
                    case 0x370d: p_strRet = CryptoLoader.DecodeResourceString(17136); break;
                    case 0x370f: p_strRet = CryptoLoader.DecodeResourceString(17188); break;
                    // 0x370e is listed after 0x370f. Order has no effect on matching, so both
                    // values still reach their own branch.
                    case 0x370e: p_strRet = CryptoLoader.DecodeResourceString(17244); break;
                    case 0x3710: p_strRet = CryptoLoader.DecodeResourceString(17296); break;
                    case 0x3711: p_strRet = CryptoLoader.DecodeResourceString(17348); break;
                    case 0x3712: p_strRet = CryptoLoader.DecodeResourceString(13272); break;
                    case 0x3713: p_strRet = CryptoLoader.DecodeResourceString(17398); break;
                    // 0x3900 and 0x39ff are single labels. Nothing between them has a branch, so
                    // for example 0x3950 goes to default.
                    case 0x3900: p_strRet = CryptoLoader.DecodeResourceString(17456); break;
                    case 0x39ff: p_strRet = CryptoLoader.DecodeResourceString(17488); break;
                    // The 0x3a00 to 0x3a30 block is contiguous except for 0x3a04, which has no
                    // label. Every other value from 0x3a00 to 0x3a30 reaches its own branch.
                    case 0x3a00: p_strRet = CryptoLoader.DecodeResourceString(4566); break;
                    case 0x3a01: p_strRet = CryptoLoader.DecodeResourceString(17548); break;
                    case 0x3a02: p_strRet = CryptoLoader.DecodeResourceString(4236); break;
                    case 0x3a03: p_strRet = CryptoLoader.DecodeResourceString(17606); break;
                    // 0x3a04 is not handled between this label and the 0x3a03 case above, so a
                    // masked value of 0x3a04 returns false.
                    case 0x3a05: p_strRet = CryptoLoader.DecodeResourceString(7138); break;
                    case 0x3a06: p_strRet = CryptoLoader.DecodeResourceString(5182); break;
                    case 0x3a07: p_strRet = CryptoLoader.DecodeResourceString(5326); break;
                    case 0x3a08: p_strRet = CryptoLoader.DecodeResourceString(4196); break;
                    case 0x3a09: p_strRet = CryptoLoader.DecodeResourceString(5668); break;
                    case 0x3a0a: p_strRet = CryptoLoader.DecodeResourceString(5724); break;
                    case 0x3a0b: p_strRet = CryptoLoader.DecodeResourceString(12594); break;
                    case 0x3a0c: p_strRet = CryptoLoader.DecodeResourceString(5862); break;
                    case 0x3a0d: p_strRet = CryptoLoader.DecodeResourceString(8374); break;
                    case 0x3a0e: p_strRet = CryptoLoader.DecodeResourceString(17668); break;
                    case 0x3a0f: p_strRet = CryptoLoader.DecodeResourceString(17692); break;
                    case 0x3a10: p_strRet = CryptoLoader.DecodeResourceString(6556); break;
                    case 0x3a11: p_strRet = CryptoLoader.DecodeResourceString(6074); break;
                    case 0x3a12: p_strRet = CryptoLoader.DecodeResourceString(17726); break;
                    case 0x3a13: p_strRet = CryptoLoader.DecodeResourceString(17746); break;
                    case 0x3a14: p_strRet = CryptoLoader.DecodeResourceString(17774); break;
                    case 0x3a15: p_strRet = CryptoLoader.DecodeResourceString(17798); break;
                    case 0x3a16: p_strRet = CryptoLoader.DecodeResourceString(4492); break;
                    case 0x3a17: p_strRet = CryptoLoader.DecodeResourceString(5800); break;
                    case 0x3a18: p_strRet = CryptoLoader.DecodeResourceString(4670); break;
                    case 0x3a19: p_strRet = CryptoLoader.DecodeResourceString(6522); break;
                    case 0x3a1a: p_strRet = CryptoLoader.DecodeResourceString(6934); break;
                    case 0x3a1b: p_strRet = CryptoLoader.DecodeResourceString(3878); break;
                    case 0x3a1c: p_strRet = CryptoLoader.DecodeResourceString(6420); break;
                    case 0x3a1d: p_strRet = CryptoLoader.DecodeResourceString(6996); break;
                    case 0x3a1e: p_strRet = CryptoLoader.DecodeResourceString(4276); break;
                    case 0x3a1f: p_strRet = CryptoLoader.DecodeResourceString(6842); break;
                    case 0x3a20: p_strRet = CryptoLoader.DecodeResourceString(17830); break;
                    case 0x3a21: p_strRet = CryptoLoader.DecodeResourceString(6868); break;
                    case 0x3a22: p_strRet = CryptoLoader.DecodeResourceString(7338); break;
                    case 0x3a23: p_strRet = CryptoLoader.DecodeResourceString(6816); break;
                    case 0x3a24: p_strRet = CryptoLoader.DecodeResourceString(4128); break;
                    case 0x3a25: p_strRet = CryptoLoader.DecodeResourceString(5648); break;
                    case 0x3a26: p_strRet = CryptoLoader.DecodeResourceString(12526); break;
                    case 0x3a27: p_strRet = CryptoLoader.DecodeResourceString(12496); break;
                    case 0x3a28: p_strRet = CryptoLoader.DecodeResourceString(12562); break;
                    case 0x3a29: p_strRet = CryptoLoader.DecodeResourceString(17886); break;
                    case 0x3a2a: p_strRet = CryptoLoader.DecodeResourceString(6190); break;
                    case 0x3a2b: p_strRet = CryptoLoader.DecodeResourceString(6234); break;
                    case 0x3a2c: p_strRet = CryptoLoader.DecodeResourceString(7154); break;
                    case 0x3a2d: p_strRet = CryptoLoader.DecodeResourceString(5774); break;
                    case 0x3a2e: p_strRet = CryptoLoader.DecodeResourceString(3824); break;
                    case 0x3a2f: p_strRet = CryptoLoader.DecodeResourceString(5414); break;
                    case 0x3a30: p_strRet = CryptoLoader.DecodeResourceString(3792); break;
                    // After 0x3a30 the next label is 0x3a40, so 0x3a31 through 0x3a3f go to
                    // default. From here, 0x3a40 to 0x3a51 is contiguous and every value in that
                    // range has a branch.
                    case 0x3a40: p_strRet = CryptoLoader.DecodeResourceString(17920); break;
                    case 0x3a41: p_strRet = CryptoLoader.DecodeResourceString(3766); break;
                    case 0x3a42: p_strRet = CryptoLoader.DecodeResourceString(3858); break;
                    case 0x3a43: p_strRet = CryptoLoader.DecodeResourceString(5396); break;
                    case 0x3a44: p_strRet = CryptoLoader.DecodeResourceString(6394); break;
                    case 0x3a45: p_strRet = CryptoLoader.DecodeResourceString(7182); break;
                    case 0x3a46: p_strRet = CryptoLoader.DecodeResourceString(6972); break;
                    case 0x3a47: p_strRet = CryptoLoader.DecodeResourceString(7022); break;
                    case 0x3a48: p_strRet = CryptoLoader.DecodeResourceString(7112); break;
                    case 0x3a49: p_strRet = CryptoLoader.DecodeResourceString(4520); break;
                    case 0x3a4a: p_strRet = CryptoLoader.DecodeResourceString(4610); break;
                    case 0x3a4b: p_strRet = CryptoLoader.DecodeResourceString(7196); break;
                    case 0x3a4c: p_strRet = CryptoLoader.DecodeResourceString(5206); break;
                    case 0x3a4d: p_strRet = CryptoLoader.DecodeResourceString(5310); break;
                    case 0x3a4e: p_strRet = CryptoLoader.DecodeResourceString(6366); break;
                    case 0x3a4f: p_strRet = CryptoLoader.DecodeResourceString(6502); break;
                    case 0x3a50: p_strRet = CryptoLoader.DecodeResourceString(6894); break;
                    case 0x3a51: p_strRet = CryptoLoader.DecodeResourceString(4156); break;
                    // 0x3a52 to 0x3a56 have no label. The block resumes at 0x3a57 and runs without
                    // gaps to 0x3a64.
                    case 0x3a57: p_strRet = CryptoLoader.DecodeResourceString(4452); break;
                    case 0x3a58: p_strRet = CryptoLoader.DecodeResourceString(4298); break;
                    case 0x3a59: p_strRet = CryptoLoader.DecodeResourceString(5468); break;
                    case 0x3a5a: p_strRet = CryptoLoader.DecodeResourceString(5490); break;
                    case 0x3a5b: p_strRet = CryptoLoader.DecodeResourceString(5518); break;
                    case 0x3a5c: p_strRet = CryptoLoader.DecodeResourceString(5598); break;
                    case 0x3a5d: p_strRet = CryptoLoader.DecodeResourceString(5622); break;
                    case 0x3a5e: p_strRet = CryptoLoader.DecodeResourceString(5554); break;
                    case 0x3a5f: p_strRet = CryptoLoader.DecodeResourceString(6624); break;
                    case 0x3a60: p_strRet = CryptoLoader.DecodeResourceString(6648); break;
                    case 0x3a61: p_strRet = CryptoLoader.DecodeResourceString(6678); break;
                    case 0x3a62: p_strRet = CryptoLoader.DecodeResourceString(6762); break;
                    case 0x3a63: p_strRet = CryptoLoader.DecodeResourceString(6788); break;
                    case 0x3a64: p_strRet = CryptoLoader.DecodeResourceString(6716); break;
                    // 0x3a71 is matched on its own. 0x3a65 through 0x3a70 and values above 0x3a71
                    // in the 0x3axx range fall to default.
                    case 0x3a71: p_strRet = CryptoLoader.DecodeResourceString(17966); break;
                    // The labels between 0x3fde and 0x7ffc are scattered single values: 0x3fde,
                    // 0x3ffd, 0x65e3, 0x6619, 0x67f2, 0x67ff, 0x6f02, 0x6f04, 0x7c07 and 0x7ffa to
                    // 0x7ffc. Wide stretches between them have no branch.
                    case 0x3fde: p_strRet = CryptoLoader.DecodeResourceString(1944); break;
                    case 0x3ffd: p_strRet = CryptoLoader.DecodeResourceString(18018); break;
                    case 0x65e3: p_strRet = CryptoLoader.DecodeResourceString(18056); break;
                    case 0x6619: p_strRet = CryptoLoader.DecodeResourceString(1436); break;
                    case 0x67f2: p_strRet = CryptoLoader.DecodeResourceString(18076); break;
                    case 0x67ff: p_strRet = CryptoLoader.DecodeResourceString(18120); break;
                    case 0x6f02: p_strRet = CryptoLoader.DecodeResourceString(18158); break;
                    case 0x6f04: p_strRet = CryptoLoader.DecodeResourceString(18194); break;
                    case 0x7c07: p_strRet = CryptoLoader.DecodeResourceString(18230); break;
                    // 0x7ffa through 0x7fff form a contiguous run of six labels ending just below
                    // 0x8000.
                    case 0x7ffa: p_strRet = CryptoLoader.DecodeResourceString(18274); break;
                    case 0x7ffb: p_strRet = CryptoLoader.DecodeResourceString(18312); break;
                    case 0x7ffc: p_strRet = CryptoLoader.DecodeResourceString(18376); break;
                    case 0x7ffd: p_strRet = CryptoLoader.DecodeResourceString(18436); break;
                    case 0x7ffe: p_strRet = CryptoLoader.DecodeResourceString(18472); break;
                    case 0x7fff: p_strRet = CryptoLoader.DecodeResourceString(13318); break;
                    // From here the masked values are 0x8000 or above. Since the mask result is a
                    // non-negative int, these labels also match negative identifiers. For example,
                    // p_iItemID = -32767 is 0xFFFF8001, and 0xFFFF8001 & 0xffff is 0x8001, which
                    // reaches this branch. 0x8000 itself has no label and returns false.
                    case 0x8001: p_strRet = CryptoLoader.DecodeResourceString(18510); break;
                    case 0x8003: p_strRet = CryptoLoader.DecodeResourceString(18536); break;
                    case 0x8005: p_strRet = CryptoLoader.DecodeResourceString(5226); break;
                    case 0x8006: p_strRet = CryptoLoader.DecodeResourceString(5138); break;
                    case 0x8007: p_strRet = CryptoLoader.DecodeResourceString(4636); break;
                    case 0x8008: p_strRet = CryptoLoader.DecodeResourceString(12150); break;
                    case 0x800e: p_strRet = CryptoLoader.DecodeResourceString(8124); break;
                    case 0x8010: p_strRet = CryptoLoader.DecodeResourceString(12456); break;
                    case 0x8015: p_strRet = CryptoLoader.DecodeResourceString(5370); break;
                    case 0x801a: p_strRet = CryptoLoader.DecodeResourceString(5440); break;
                    case 0x801b: p_strRet = CryptoLoader.DecodeResourceString(3912); break;
                    case 0x801c: p_strRet = CryptoLoader.DecodeResourceString(6594); break;
                    case 0x8022: p_strRet = CryptoLoader.DecodeResourceString(7060); break;
                    case 0x8023: p_strRet = CryptoLoader.DecodeResourceString(8394); break;
                    case 0x8025: p_strRet = CryptoLoader.DecodeResourceString(5822); break;
                    // 0x8025 to 0x8029 are contiguous. 0x802a has no label, and the run resumes at
                    // 0x802b to 0x802e.
                    case 0x8026: p_strRet = CryptoLoader.DecodeResourceString(18564); break;
                    case 0x8027: p_strRet = CryptoLoader.DecodeResourceString(18612); break;
                    case 0x8028: p_strRet = CryptoLoader.DecodeResourceString(18652); break;
                    case 0x8029: p_strRet = CryptoLoader.DecodeResourceString(12426); break;
                    case 0x802b: p_strRet = CryptoLoader.DecodeResourceString(7436); break;
                    case 0x802c: p_strRet = CryptoLoader.DecodeResourceString(7492); break;
                    case 0x802d: p_strRet = CryptoLoader.DecodeResourceString(7526); break;
                    case 0x802e: p_strRet = CryptoLoader.DecodeResourceString(7454); break;
                    case 0x8030: p_strRet = CryptoLoader.DecodeResourceString(5928); break;
                    case 0x8031: p_strRet = CryptoLoader.DecodeResourceString(6028); break;
                    case 0x8032: p_strRet = CryptoLoader.DecodeResourceString(4332); break;
                    case 0x8033: p_strRet = CryptoLoader.DecodeResourceString(4390); break;
                    case 0x8034: p_strRet = CryptoLoader.DecodeResourceString(5970); break;
                    case 0x8035: p_strRet = CryptoLoader.DecodeResourceString(5248); break;
                    case 0x8036: p_strRet = CryptoLoader.DecodeResourceString(5882); break;
                    case 0x8045: p_strRet = CryptoLoader.DecodeResourceString(4102); break;
                    case 0x8046: p_strRet = CryptoLoader.DecodeResourceString(3948); break;
                    case 0x8047: p_strRet = CryptoLoader.DecodeResourceString(4078); break;
                    case 0x8048: p_strRet = CryptoLoader.DecodeResourceString(3998); break;
                    case 0x8049: p_strRet = CryptoLoader.DecodeResourceString(3970); break;
                    case 0x804a: p_strRet = CryptoLoader.DecodeResourceString(4034); break;
                    case 0x804c: p_strRet = CryptoLoader.DecodeResourceString(12318); break;
                    case 0x804f: p_strRet = CryptoLoader.DecodeResourceString(7226); break;
                    case 0x8050: p_strRet = CryptoLoader.DecodeResourceString(7254); break;
                    case 0x8051: p_strRet = CryptoLoader.DecodeResourceString(7282); break;
                    case 0x8052: p_strRet = CryptoLoader.DecodeResourceString(7310); break;
                    case 0x8053: p_strRet = CryptoLoader.DecodeResourceString(12356); break;
                    case 0x8054: p_strRet = CryptoLoader.DecodeResourceString(18682); break;
                    case 0x8055: p_strRet = CryptoLoader.DecodeResourceString(12390); break;
                    case 0x8056: p_strRet = CryptoLoader.DecodeResourceString(6448); break;
                    case 0x8057: p_strRet = CryptoLoader.DecodeResourceString(8428); break;
                    // 0x8062 is matched on its own. 0x8058 to 0x8061 and 0x8063 to 0x807f return
                    // false.
                    case 0x8062: p_strRet = CryptoLoader.DecodeResourceString(5700); break;
                    // The 0x8080, 0x8090 and 0x80a0 groups each have labels at offsets 0, 2, 3, 4
                    // and 5 and nothing at offset 1. So 0x8081, 0x8091 and 0x80a1 go to default.
                    case 0x8080: p_strRet = CryptoLoader.DecodeResourceString(4798); break;
                    case 0x8082: p_strRet = CryptoLoader.DecodeResourceString(4744); break;
                    case 0x8083: p_strRet = CryptoLoader.DecodeResourceString(4694); break;
                    case 0x8084: p_strRet = CryptoLoader.DecodeResourceString(18730); break;
                    case 0x8085: p_strRet = CryptoLoader.DecodeResourceString(18788); break;
                    case 0x8090: p_strRet = CryptoLoader.DecodeResourceString(4946); break;
                    case 0x8092: p_strRet = CryptoLoader.DecodeResourceString(4892); break;
                    case 0x8093: p_strRet = CryptoLoader.DecodeResourceString(4842); break;
                    case 0x8094: p_strRet = CryptoLoader.DecodeResourceString(18836); break;
                    case 0x8095: p_strRet = CryptoLoader.DecodeResourceString(18894); break;
                    case 0x80a0: p_strRet = CryptoLoader.DecodeResourceString(5094); break;
                    case 0x80a2: p_strRet = CryptoLoader.DecodeResourceString(5040); break;
                    case 0x80a3: p_strRet = CryptoLoader.DecodeResourceString(4990); break;
                    case 0x80a4: p_strRet = CryptoLoader.DecodeResourceString(18942); break;
                    case 0x80a5: p_strRet = CryptoLoader.DecodeResourceString(19000); break;
                    // The 0x80b_, 0x80c_ and 0x80d_ groups each have labels at offsets 2, 3 and 4.
                    // 0x80d8 and 0x80da to 0x80dd are also matched, and 0x80d9 is not.
                    case 0x80b2: p_strRet = CryptoLoader.DecodeResourceString(7924); break;
                    case 0x80b3: p_strRet = CryptoLoader.DecodeResourceString(7820); break;
                    case 0x80b4: p_strRet = CryptoLoader.DecodeResourceString(8068); break;
                    case 0x80c2: p_strRet = CryptoLoader.DecodeResourceString(7860); break;
                    case 0x80c3: p_strRet = CryptoLoader.DecodeResourceString(7740); break;
                    case 0x80c4: p_strRet = CryptoLoader.DecodeResourceString(7956); break;
                    case 0x80d2: p_strRet = CryptoLoader.DecodeResourceString(7892); break;
                    case 0x80d3: p_strRet = CryptoLoader.DecodeResourceString(7780); break;
                    case 0x80d4: p_strRet = CryptoLoader.DecodeResourceString(8012); break;
                    case 0x80d8: p_strRet = CryptoLoader.DecodeResourceString(5744); break;
                    case 0x80da: p_strRet = CryptoLoader.DecodeResourceString(8220); break;
                    case 0x80db: p_strRet = CryptoLoader.DecodeResourceString(8166); break;
                    case 0x80dc: p_strRet = CryptoLoader.DecodeResourceString(8274); break;
                    case 0x80dd: p_strRet = CryptoLoader.DecodeResourceString(8330); break;
                    // The 0x8101 to 0x812c group is sparse. For example, 0x8106, 0x810a to 0x810e,
                    // 0x8114, 0x8115, 0x8117, 0x8118 and 0x811d all fall to default.
                    case 0x8101: p_strRet = CryptoLoader.DecodeResourceString(11334); break;
                    case 0x8102: p_strRet = CryptoLoader.DecodeResourceString(11232); break;
                    case 0x8103: p_strRet = CryptoLoader.DecodeResourceString(11360); break;
                    case 0x8104: p_strRet = CryptoLoader.DecodeResourceString(11300); break;
                    case 0x8105: p_strRet = CryptoLoader.DecodeResourceString(11118); break;
                    case 0x8107: p_strRet = CryptoLoader.DecodeResourceString(11698); break;
                    case 0x8108: p_strRet = CryptoLoader.DecodeResourceString(11668); break;
                    case 0x8109: p_strRet = CryptoLoader.DecodeResourceString(11740); break;
                    case 0x810f: p_strRet = CryptoLoader.DecodeResourceString(10998); break;
                    case 0x8110: p_strRet = CryptoLoader.DecodeResourceString(10932); break;
                    case 0x8111: p_strRet = CryptoLoader.DecodeResourceString(11390); break;
                    case 0x8112: p_strRet = CryptoLoader.DecodeResourceString(11632); break;
                    case 0x8113: p_strRet = CryptoLoader.DecodeResourceString(11452); break;
                    case 0x8116: p_strRet = CryptoLoader.DecodeResourceString(11802); break;
                    case 0x8119: p_strRet = CryptoLoader.DecodeResourceString(11520); break;
                    case 0x811a: p_strRet = CryptoLoader.DecodeResourceString(11774); break;
                    // The upper-case hex digit in 0x811B has no effect on the value. C# hex
                    // literals are case-insensitive, so this is the same number as 0x811b.
                    case 0x811B: p_strRet = CryptoLoader.DecodeResourceString(11484); break;
                    case 0x811c: p_strRet = CryptoLoader.DecodeResourceString(10968); break;
                    case 0x811e: p_strRet = CryptoLoader.DecodeResourceString(11836); break;
                    case 0x811f: p_strRet = CryptoLoader.DecodeResourceString(11176); break;
                    case 0x8121: p_strRet = CryptoLoader.DecodeResourceString(11086); break;
                    case 0x8123: p_strRet = CryptoLoader.DecodeResourceString(11148); break;
                    case 0x8124: p_strRet = CryptoLoader.DecodeResourceString(11548); break;
                    case 0x8127: p_strRet = CryptoLoader.DecodeResourceString(11278); break;
                    case 0x8129: p_strRet = CryptoLoader.DecodeResourceString(11200); break;
                    case 0x812a: p_strRet = CryptoLoader.DecodeResourceString(11040); break;
                    case 0x812c: p_strRet = CryptoLoader.DecodeResourceString(11588); break;
                    case 0x8200: p_strRet = CryptoLoader.DecodeResourceString(9626); break;
                    case 0x8201: p_strRet = CryptoLoader.DecodeResourceString(10576); break;
                    case 0x8205: p_strRet = CryptoLoader.DecodeResourceString(8596); break;
                    case 0x8207: p_strRet = CryptoLoader.DecodeResourceString(9960); break;
                    case 0x8208: p_strRet = CryptoLoader.DecodeResourceString(9004); break;
                    case 0x820d: p_strRet = CryptoLoader.DecodeResourceString(9678); break;
                    case 0x820e: p_strRet = CryptoLoader.DecodeResourceString(8856); break;
                    case 0x8213: p_strRet = CryptoLoader.DecodeResourceString(8812); break;
                    case 0x8214: p_strRet = CryptoLoader.DecodeResourceString(9792); break;
                    case 0x8215: p_strRet = CryptoLoader.DecodeResourceString(8554); break;
                    case 0x8216: p_strRet = CryptoLoader.DecodeResourceString(9520); break;
                    case 0x8217: p_strRet = CryptoLoader.DecodeResourceString(9048); break;
                    case 0x8218: p_strRet = CryptoLoader.DecodeResourceString(9568); break;
                    case 0x8223: p_strRet = CryptoLoader.DecodeResourceString(8952); break;
                    case 0x8224: p_strRet = CryptoLoader.DecodeResourceString(9838); break;
                    case 0x8229: p_strRet = CryptoLoader.DecodeResourceString(9716); break;
                    // 0x8231 to 0x8236 are contiguous. After that, only 0x823a and 0x823d are
                    // matched before 0x8240.
                    case 0x8231: p_strRet = CryptoLoader.DecodeResourceString(10210); break;
                    case 0x8232: p_strRet = CryptoLoader.DecodeResourceString(10268); break;
                    case 0x8233: p_strRet = CryptoLoader.DecodeResourceString(19048); break;
                    case 0x8234: p_strRet = CryptoLoader.DecodeResourceString(10340); break;
                    case 0x8235: p_strRet = CryptoLoader.DecodeResourceString(10362); break;
                    case 0x8236: p_strRet = CryptoLoader.DecodeResourceString(10408); break;
                    // 0x823A and 0x823D are written with upper-case digits, which does not change
                    // their values.
                    case 0x823A: p_strRet = CryptoLoader.DecodeResourceString(19112); break;
                    case 0x823D: p_strRet = CryptoLoader.DecodeResourceString(10450); break;
                    // 0x8240 to 0x8249 form a complete run of ten labels. The next ones, 0x8256,
                    // 0x8257, 0x8259 and 0x825a, skip 0x8258.
                    case 0x8240: p_strRet = CryptoLoader.DecodeResourceString(8890); break;
                    case 0x8241: p_strRet = CryptoLoader.DecodeResourceString(9408); break;
                    case 0x8242: p_strRet = CryptoLoader.DecodeResourceString(9344); break;
                    case 0x8243: p_strRet = CryptoLoader.DecodeResourceString(9262); break;
                    case 0x8244: p_strRet = CryptoLoader.DecodeResourceString(9104); break;
                    case 0x8245: p_strRet = CryptoLoader.DecodeResourceString(10518); break;
                    case 0x8246: p_strRet = CryptoLoader.DecodeResourceString(8640); break;
                    case 0x8247: p_strRet = CryptoLoader.DecodeResourceString(9176); break;
                    case 0x8248: p_strRet = CryptoLoader.DecodeResourceString(9468); break;
                    case 0x8249: p_strRet = CryptoLoader.DecodeResourceString(8732); break;
                    case 0x8256: p_strRet = CryptoLoader.DecodeResourceString(9882); break;
                    case 0x8257: p_strRet = CryptoLoader.DecodeResourceString(10018); break;
                    case 0x8259: p_strRet = CryptoLoader.DecodeResourceString(10078); break;
                    case 0x825a: p_strRet = CryptoLoader.DecodeResourceString(10136); break;
                    // The 0x8501 to 0x8586 group is sparse. 0x8504, 0x8505 and most values between
                    // the listed labels have no branch.
                    case 0x8501: p_strRet = CryptoLoader.DecodeResourceString(7632); break;
                    case 0x8502: p_strRet = CryptoLoader.DecodeResourceString(2406); break;
                    case 0x8503: p_strRet = CryptoLoader.DecodeResourceString(2374); break;
                    case 0x8506: p_strRet = CryptoLoader.DecodeResourceString(11424); break;
                    case 0x850e: p_strRet = CryptoLoader.DecodeResourceString(2062); break;
                    case 0x8510: p_strRet = CryptoLoader.DecodeResourceString(19176); break;
                    case 0x8514: p_strRet = CryptoLoader.DecodeResourceString(1838); break;
                    case 0x8516: p_strRet = CryptoLoader.DecodeResourceString(10634); break;
                    case 0x8517: p_strRet = CryptoLoader.DecodeResourceString(10672); break;
                    case 0x8518: p_strRet = CryptoLoader.DecodeResourceString(7718); break;
                    case 0x851f: p_strRet = CryptoLoader.DecodeResourceString(19202); break;
                    case 0x8530: p_strRet = CryptoLoader.DecodeResourceString(1804); break;
                    case 0x8534: p_strRet = CryptoLoader.DecodeResourceString(2044); break;
                    case 0x8535: p_strRet = CryptoLoader.DecodeResourceString(1348); break;
                    case 0x8539: p_strRet = CryptoLoader.DecodeResourceString(1536); break;
                    // 0x8540 is listed before 0x853a. Order does not affect matching, and each of
                    // the two values still has its own branch.
                    case 0x8540: p_strRet = CryptoLoader.DecodeResourceString(7374); break;
                    case 0x853a: p_strRet = CryptoLoader.DecodeResourceString(1568); break;
                    case 0x8552: p_strRet = CryptoLoader.DecodeResourceString(2130); break;
                    case 0x8554: p_strRet = CryptoLoader.DecodeResourceString(2182); break;
                    case 0x8560: p_strRet = CryptoLoader.DecodeResourceString(1722); break;
                    // 0x8580, 0x8581 and 0x8584 to 0x8586 are matched. 0x8582 and 0x8583 go to
                    // default.
                    case 0x8580: p_strRet = CryptoLoader.DecodeResourceString(3030); break;
                    case 0x8581: p_strRet = CryptoLoader.DecodeResourceString(2994); break;
                    case 0x8584: p_strRet = CryptoLoader.DecodeResourceString(19262); break;
                    case 0x8585: p_strRet = CryptoLoader.DecodeResourceString(19310); break;
                    case 0x8586: p_strRet = CryptoLoader.DecodeResourceString(19350); break;
                    case 0x8700: p_strRet = CryptoLoader.DecodeResourceString(12150); break;
                    case 0x8706: p_strRet = CryptoLoader.DecodeResourceString(12114); break;
                    case 0x8707: p_strRet = CryptoLoader.DecodeResourceString(12046); break;
                    case 0x8708: p_strRet = CryptoLoader.DecodeResourceString(12082); break;
                    // Within 0x870x only 0x8700, 0x8706 to 0x8708 and 0x870c and up are matched.
                    // 0x8701 to 0x8705 and 0x8709 to 0x870b return false. 0x870e to 0x8712 is
                    // contiguous.
                    case 0x870c: p_strRet = CryptoLoader.DecodeResourceString(12254); break;
                    case 0x870e: p_strRet = CryptoLoader.DecodeResourceString(11932); break;
                    case 0x870f: p_strRet = CryptoLoader.DecodeResourceString(12010); break;
                    case 0x8710: p_strRet = CryptoLoader.DecodeResourceString(11972); break;
                    case 0x8711: p_strRet = CryptoLoader.DecodeResourceString(11894); break;
                    case 0x8712: p_strRet = CryptoLoader.DecodeResourceString(12190); break;
                    // 0x8b00 and 0x8b02 to 0x8b05 are matched, and 0x8b01 has no label.
                    case 0x8b00: p_strRet = CryptoLoader.DecodeResourceString(10744); break;
                    case 0x8b02: p_strRet = CryptoLoader.DecodeResourceString(10836); break;
                    case 0x8b03: p_strRet = CryptoLoader.DecodeResourceString(10768); break;
                    case 0x8b04: p_strRet = CryptoLoader.DecodeResourceString(10794); break;
                    case 0x8b05: p_strRet = CryptoLoader.DecodeResourceString(10816); break;
                    // 0x8f01 is the highest label. Any masked value above it, up to 0xffff, goes
                    // to default.
                    case 0x8f01: p_strRet = CryptoLoader.DecodeResourceString(3070); break;
                    // Default handles every masked value not listed, including 0. It is the only
                    // branch that returns false, which lets a caller tell a matched identifier
                    // from an unknown one.
                    default:
                        // The fallback text joins a decoded prefix with p_iItemID formatted using
                        // a decoded format string. The unmasked identifier is formatted, not the
                        // masked value, so any high bits show up in the text. For example,
                        // 0x00010004 masks to 0x0004, which has no label, and the text formats
                        // 65540 rather than 4.
                        p_strRet = CryptoLoader.DecodeResourceString(12674) + p_iItemID.ToString(CryptoLoader.DecodeResourceString(12978));
                        // Returning here skips the return true at the end. The caller's string
                        // still receives the fallback text, so it is filled even when the result
                        // is false.
                        return false;
                }
            }
            catch (System.Exception exp)
            {
                // Logger is not declared in this file. The message and the stack trace are logged
                // as two separate Fatal entries. If the throw came from inside a decode call, the
                // assignment for that branch never ran, so p_strRet keeps whatever value the
                // caller passed in.
                Logger.Fatal(exp.Message);
                // The stack trace is logged after the message. Because of NoInlining above, it
                // includes this method's own frame.
                Logger.Fatal(exp.StackTrace);
            }
            // Control reaches here after any matched branch's break and also after the catch block
            // runs. A true result therefore covers both a matched identifier and a logged
            // exception. Only an unmatched identifier whose fallback text was built without
            // throwing returns false.
            return true;
        }
    }
}
