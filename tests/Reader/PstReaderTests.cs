using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using PrinoVex.Recovery.Email;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace MailExaminer.Tests.Reader
{
    // One class: the readers share static state (IsCancelled, the log), so these tests run one at a time.
    public class PstReaderTests
    {
        internal static string TestFile(string p_strName)
        {
            string dir = Environment.GetEnvironmentVariable("MAILEXAMINER_TESTDATA");
            Assert.False(string.IsNullOrEmpty(dir), "MAILEXAMINER_TESTDATA is not set");
            string path = Path.Combine(dir, p_strName);
            Assert.True(File.Exists(path), path);
            return path;
        }

        // The keyed constructors compare the key with a hidden string (a licence check that stays in
        // force), so a reader is made without the key and given what the keyed constructor sets.
        internal static T BehindLicence<T>(string p_strPath) where T : PSTReaderManager, new()
        {
            return BehindLicence(new T(), p_strPath);
        }

        // PSTReader2013 has keyed constructors only: it is made without one and reset as they reset it.
        internal static PSTReader2013 Reader2013BehindLicence(string p_strPath)
        {
            var reader = (PSTReader2013)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PSTReader2013));
            typeof(PSTReaderManager).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(reader, null);
            reader.Close();
            SetField(reader, "m_StrFileFormat", "Format2013Bit");
            return BehindLicence(reader, p_strPath);
        }

        internal static T BehindLicence<T>(T reader, string p_strPath) where T : PSTReaderManager
        {
            Guid id = Guid.NewGuid();
            SetField(reader, "IsInitialized", true);
            SetField(reader, "m_objInstanceGuid", id);
            SetField(reader, "m_strReaderID", id.ToString());
            string temp = Path.Combine(Path.GetTempPath(), "reader-" + id.ToString("N"));
            Directory.CreateDirectory(temp);
            ((TORTEZA.Reader.IReader)reader).m_strDestFolderPath = temp;
            reader.m_strSrcFilePath = p_strPath;
            return reader;
        }

        internal static void SetField(object p_obj, string p_strName, object p_value)
        {
            typeof(PSTReaderManager).GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_obj, p_value);
        }

        internal static T GetField<T>(object p_obj, string p_strName)
        {
            return (T)typeof(PSTReaderManager).GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).GetValue(p_obj);
        }

        static object Call(object p_obj, Type p_type, string p_strName, params object[] p_args)
        {
            return p_type.GetMethod(p_strName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_obj, p_args);
        }

        static List<Mailbox> ScanQuick(PSTReaderManager p_reader)
        {
            var mailboxes = new List<Mailbox>();
            p_reader.eGetMailbox += m => mailboxes.Add(m);
            Assert.True(p_reader.Scan(new ScanParams { m_objScanType = TORTEZA.MailExaminerCommon.ScanType.Quick, m_objGetParams = new GetParams() }));
            return mailboxes;
        }

        [Fact]
        public void UnicodeReaderScansEnronPst()
        {
            string path = TestFile("enron.pst");
            PSTReader64Bit reader = BehindLicence<PSTReader64Bit>(path);
            List<Mailbox> mailboxes = ScanQuick(reader);

            Mailbox mailbox = Assert.Single(mailboxes);
            Assert.Equal(path.GetHashCode().ToString(), mailbox.m_objMailboxID.m_strMailboxID);
            // The walk from the header's node-tree root read the leaf pages' entries.
            Assert.True(GetField<int>(reader, "m_iObjectsRead") > 0);
            reader.Close();
        }

        [Fact]
        public async System.Threading.Tasks.Task OptimizedScanOfEnronPstEnds()
        {
            PSTReader64Bit reader = BehindLicence<PSTReader64Bit>(TestFile("enron.pst"));
            // The marker search reads the file in chunks up to its end; the file's size is a multiple of 16.
            var scan = System.Threading.Tasks.Task.Run(() => reader.Scan(new ScanParams { m_objScanType = TORTEZA.MailExaminerCommon.ScanType.Optimized, m_objGetParams = new GetParams() }));
            Assert.Same(scan, await System.Threading.Tasks.Task.WhenAny(scan, System.Threading.Tasks.Task.Delay(120000)));
            Assert.True(await scan);
            reader.Close();
        }

        [Fact]
        public void FactoryDetectsTheFormatButGivesNoReaderForATypedKey()
        {
            var log = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            string temp = Path.Combine(Path.GetTempPath(), "reader-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            // As the start asks for a reader, with the licence key's placeholder as the hidden-string stand-in once
            // spelled it: the format is found from the file, and the keyed constructor refuses the key.
            var create = new CreateParam { m_strSourcePath = TestFile("enron.pst"), m_strDestinationPath = temp };

            Assert.Null(new OSTReaderFactory().CreateInstance(create, "HS20148"));
            Assert.Contains(log.GetEvents(), e => e.RenderedMessage.StartsWith("CorrectVersion is 21/23"));
        }

        [Fact]
        public void Reader2013ScansBothOstFiles()
        {
            foreach (string name in new[] { "pstextractortest@outlook.com.ost", "pstextractortestpdf@outlook.com.ost" })
            {
                PSTReader2013 reader = Reader2013BehindLicence(TestFile(name));
                Assert.Single(ScanQuick(reader));
                // The folder table is read from the node tree: one row and one reader folder per folder node.
                DataTable folders = GetField<DataTable>(reader, "m_dTblFolders");
                Assert.True(folders.Rows.Count > 10, name);
                Assert.Equal(folders.Rows.Count, reader.GetAllFolders().Length);
                // Each folder is found again by its id and reported complete, as the views ask for it.
                string idColumn = Cryptography.Loader.CryptoLoader.DecodeResourceString(3360);
                var done = new List<ClsFolderCompletion>();
                reader.eFolderItemsCompletion += c => done.Add(c);
                foreach (DataRow row in folders.Rows)
                    reader.GetFolderItems(new FolderID("r", "m", (string)row[idColumn]));
                Assert.Equal(folders.Rows.Count, done.Count);
                reader.Close();
            }
        }

        [Fact]
        public void Reader32BitHeaderPointerMustLeaveAFullPage()
        {
            var reader = new PSTReader32Bit();
            reader.fileSize = 4096;
            byte[] header = new byte[512];
            BitConverter.GetBytes(7u).CopyTo(header, 0xBC);
            BitConverter.GetBytes(3584u).CopyTo(header, 0xC0);
            BitConverter.GetBytes(3585u).CopyTo(header, 0xC8);
            object[] args = { header, 0xBCL, null };

            Assert.True((bool)Call(reader, typeof(PSTReader32Bit), "ReadBlockHeader", args));
            Func<string, object> pointer = f => args[2].GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(args[2]);
            Assert.Equal(7L, pointer("SecondValue"));
            Assert.Equal(3584L, pointer("ThirdValue"));
            Assert.False((bool)Call(reader, typeof(PSTReader32Bit), "ReadBlockHeader", header, 0xC4L, null));
        }

        [Fact]
        public void Reader64BitWritesBinaryCellsWithTwoHexDigitsPerByte()
        {
            object[] args = { new byte[] { 0x0A, 0xBC, 0x01 }, 0, 3, null };
            Call(new PSTReader64Bit(), typeof(PSTReader64Bit), "AppendBytesToText", args);
            Assert.Equal("0ABC01", args[3].ToString());
        }

        [Fact]
        public void DuplicateContactKeyReadsTheHomeFax()
        {
            var filter = new FilterOption { DupContactFields = new System.Collections.ArrayList { "HomeFax" } };
            Func<string, object> key = fax => Call(new PSTReader64Bit(), typeof(PSTReaderManager), "BuildDuplicateKey",
                new TORTEZA.SysMessagingItems.ContactItem { BusinessFaxNumber = "555-0100", HomeFaxNumber = fax }, filter);
            Assert.NotEqual(key("555-0101"), key("555-0102"));
        }

        [Fact]
        public void BlockEncodingsDecodeWhatTheyEncode()
        {
            var reader = new PSTReader32Bit();
            byte[] plain = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            byte[] strong = GetField<byte[]>(null, "StrongTable");
            // Compressible encoding: each byte through the first table; decoding must undo it.
            byte[] data = plain.Select(b => strong[b]).ToArray();
            Call(reader, typeof(PSTReaderManager), "DecryptCompressibleBlk", data, data.Length);
            Assert.Equal(plain, data);
            // Strong encoding is its own inverse for one block id, and depends on that id.
            data = (byte[])plain.Clone();
            Assert.True((bool)Call(reader, typeof(PSTReaderManager), "DecryptStrongBlk", 0x30005L, data.Length, data));
            Assert.NotEqual(plain, data);
            Call(reader, typeof(PSTReaderManager), "DecryptStrongBlk", 0x30005L, data.Length, data);
            Assert.Equal(plain, data);
        }
    }
}
