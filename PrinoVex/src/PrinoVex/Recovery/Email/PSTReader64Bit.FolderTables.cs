/*
 * Reads index pages and property blocks from the file and turns them into DataTable rows for
 * folders, items and subfolder links, then works out each folder's parent and full path.
 * SearchRecord walks the index tree from a page reference. It reads one 512-byte page per level
 * and descends through intermediate entries until it hands a leaf to readIndexLeafNode;
 * nodeCacheByOffset, guarded by the loadedValue lock, is the state it shares. AddFolderRows and
 * AddItemRow look up a record, load its block and write one row whose column names come from each
 * property's Height. BuildFolderPaths runs over rows already in m_dTblFolders and joins each
 * parent's path with the row's name.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Blocks.Extended;
using Blocks.Headers;
using Cryptography.Loader;
using Pst.Index;
using PstBlocks;
using PstIndex;
using Records.Chunk;
using Records.Timing;


namespace PrinoVex.Recovery.Email
{
	public partial class PSTReader64Bit : PSTReaderManager
	{
		/// <summary>
		/// Replaces characters that are invalid in file names
		/// and limits the value to 250 characters
		/// </summary>
		/// <param name="o">Value to sanitize</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SanitizeFileName(ref string o)
		{
			// Every exception is swallowed, so o keeps whatever replacements were already applied
			// when something fails.
			try
			{
				if (String.IsNullOrEmpty(o)) return;
				// Invalid file-name characters are replaced first, so the later substring
				// replacements only see text that already passed this step.
				foreach (char ab in Path.GetInvalidFileNameChars())
				{
					o = o.Replace(ab, '_');
				}
				if (o.Contains(Environment.NewLine))
					o = o.Replace(Environment.NewLine, CryptoLoader.DecodeResourceString(10706));
				if (o.Contains(CryptoLoader.DecodeResourceString(20042)))
					o = o.Replace(CryptoLoader.DecodeResourceString(20042), CryptoLoader.DecodeResourceString(10706));
				if (o.Contains(CryptoLoader.DecodeResourceString(20048)))
					o = o.Replace(CryptoLoader.DecodeResourceString(20048), CryptoLoader.DecodeResourceString(20054));
				if (o.Contains(CryptoLoader.DecodeResourceString(20060)))
					o = o.Replace(CryptoLoader.DecodeResourceString(20060), CryptoLoader.DecodeResourceString(20066));
				if (o.Contains(CryptoLoader.DecodeResourceString(3702)))
					o = o.Replace(CryptoLoader.DecodeResourceString(3702), CryptoLoader.DecodeResourceString(20066));
				if (o.Contains(CryptoLoader.DecodeResourceString(13130)))
					o = o.Replace(CryptoLoader.DecodeResourceString(13130), CryptoLoader.DecodeResourceString(10706));
				if (o.Contains(CryptoLoader.DecodeResourceString(20072)))
					o = o.Replace(CryptoLoader.DecodeResourceString(20072), CryptoLoader.DecodeResourceString(20066));
				// The 250-character cut happens after all replacements, so the replacements cannot
				// push the result back over the limit.
				if (o.Length > 250)
				{
					o = o.Substring(0, 250);
				}
			}
			catch (Exception)
			{
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override bool SearchRecord(long p_lngRecordId, LongTriple p_brefBTree)
		{

			// chLevelType, chReserved and iCRC start with placeholder values that the page read
			// overwrites before they are used.
			bool bRetval = false;
			int chLevelType = 20;
			int chReserved = 24;
			int iCRC = 0;
			// The cache check and the later Clear both take loadedValue, so a lookup never sees
			// the cache halfway through a rebuild.
			lock (loadedValue)
			{
				if (nodeCacheByOffset.ContainsKey(p_lngRecordId)) return true;
			}

			// A zero id or a reference with a zero offset or size ends the search. This is also
			// how the recursion stops on the zeroed LongTriple used as the "previous" entry of the
			// first slot.
			if (p_lngRecordId == 0 || p_brefBTree.ThirdValue == 0 || p_brefBTree.SecondValue == 0) return bRetval;

			MemoryStream memoryStream = null;
			BinaryReader binaryReader = null;
			var testData = new ChunkHeader();
			try
			{
				// The page is the 512 bytes at ThirdValue. Its trailer, from offset 488, holds the
				// entry count, two level bytes, the flags byte, then four skipped bytes and a
				// 16-bit value compared against 32896.
				ReadData(p_brefBTree.ThirdValue, 512, out testData.Buffer);
				memoryStream = new MemoryStream(testData.Buffer);
				binaryReader = new BinaryReader(memoryStream);
				binaryReader.BaseStream.Seek(488, SeekOrigin.Begin);
				testData.EntryCount = binaryReader.ReadByte();
				chLevelType = binaryReader.ReadByte();
				chReserved = binaryReader.ReadByte();
				testData.Flags = binaryReader.ReadByte();

				binaryReader.BaseStream.Position += 4;
				iCRC = binaryReader.ReadUInt16();
				testData.Items = new ArrayList();

				// Entries are read from the start of the page once the trailer has been parsed.
				binaryReader.BaseStream.Position = 0;
				// Flags 0 marks a leaf page. It is parsed only when the trailer value equals
				// 32896; any other value makes the search fail.
				if (testData.Flags == 0)
				{
					lock (loadedValue)
					{
						if (32896 == iCRC)
						{
							// The whole cache is emptied before the leaf is parsed, so entries
							// from a previously loaded leaf are dropped.
							nodeCacheByOffset.Clear();


							memoryStream.Position = 488;
							// The entry count is re-read from offset 488 into a fresh header whose
							// Flags is 0 and whose Items is left unset.
							var ch = (short)binaryReader.ReadByte();

							var i = new ChunkHeader();
							i.EntryCount = ch;
							i.Flags = 0;
							memoryStream.Position = 0;
							bRetval = readIndexLeafNode(i, binaryReader);
						}
						else
						{
							bRetval = false;
						}
					}
				}
				else if (testData.Flags > 0)
				{
					// isLooked records whether any child has been descended into, so the fallback
					// after the loop runs only when the loop tried none.
					bool isLooked = false;
					int ir = 0;
					LongTriple objBref = new LongTriple();
					LongTriple objBref_priv = new LongTriple();
					// Each entry is three Int64 values (24 bytes): a key, then two values that the
					// recursive call checks as size and offset.
					for (ir = 0; ir < testData.EntryCount; ir++)
					{
						objBref = new LongTriple();
						objBref.FirstValue = binaryReader.ReadInt64();
						objBref.SecondValue = binaryReader.ReadInt64();
						objBref.ThirdValue = binaryReader.ReadInt64();
						testData.Items.Add(objBref);
						objBref_priv = new LongTriple();
						// For the first entry objBref_priv stays all-zero, so descending into it
						// returns false immediately at the guard above.
						if (ir > 0) objBref_priv = (LongTriple)testData.Items[ir - 1];
						//Check Next & Priv Id
						if (bRetval == false && objBref.FirstValue == p_lngRecordId)
						{
							isLooked = true;
							bRetval = SearchRecord(p_lngRecordId, objBref);
						}

						// The previous entry is searched once the current key passes the target.
						// Example: keys 10, 40, 90 and target 50 — nothing at 10 or 40, then 90 >
						// 50 descends into the entry keyed 40.
						if (bRetval == false && (objBref_priv.FirstValue == objBref.FirstValue || objBref.FirstValue > p_lngRecordId))
						{
							isLooked = true;
							bRetval = SearchRecord(p_lngRecordId, objBref_priv);
						}
						if (bRetval == true)
						{
							break;
						}
					}
					// Nothing was tried when every key is below the target. With keys 10, 40, 90
					// and target 100 the last entry (90) is searched, since its key differs from
					// the one before it.
					if (bRetval == false && isLooked == false && objBref_priv.FirstValue != objBref.FirstValue)
					{
						isLooked = true;
						bRetval = SearchRecord(p_lngRecordId, objBref);
					}

					// With zero entries both triples are all-zero and equal, so this branch runs
					// and returns false at the guard.
					if (bRetval == false && isLooked == false && objBref_priv.FirstValue == objBref.FirstValue)
					{
						isLooked = true;
						bRetval = SearchRecord(p_lngRecordId, objBref_priv);
					}
				}
			}
			catch (Exception Ex)
			{
				// Read or parse failures are logged and leave bRetval at whatever value it reached
				// before the exception.
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
			}
			finally
			{
				if (testData.Buffer != null)
					testData.Buffer = null;
				if (binaryReader != null)
				{
					binaryReader.Close();
					binaryReader = null;
				}
				if (memoryStream != null)
				{
					memoryStream.Close();
					memoryStream = null;
				}
			}
			return bRetval;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal bool SearchRecordPair(long pMsgID, long p_lnglngFldrID)
		{
			bool bRetVal = false;
			try
			{
				// The result depends only on the first id. The second id is looked up only so its
				// side effects take place, and its outcome is ignored.
				if (pMsgID > 0 && SearchRecord(pMsgID, attachmentTree))
				{
					if (p_lnglngFldrID > 0)
						SearchRecord(p_lnglngFldrID, attachmentTree);

					bRetVal = true;
				}
				else
					bRetVal = false;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
			}
			return bRetVal;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool AddItemRow(ref ExtendedBlockHeader pData, ref DataTable mail)
		{
			PstFileIndex objDataBlocks;
			RecordBase objDataBlock;
			PstFileIndex.RecordLayout objItem;
			byte[] lData = null;
			byte[] lDataTemp = null;
			int iHeapOffsetIndex = 0;
			int iGroupOffset = 0;
			long dblNodeIDValue = 0;
			long dblParentNodeIDValue = 0;
			bool bRetval = false;
			object objValue = new object();
			// pData is passed by ref, so the caller also sees the Version rewrite from 8514 to
			// 290.
			if (scanOptions.m_bSkipSystemFolders)
			{
				if (pData.Version == 8514) pData.Version = 290;
			}
			// The hexadecimal literal is unsigned 32-bit, so the mask clears the lowest bit and
			// also every bit above bit 31. Example: 0x1_0000_0023 becomes 0x22.
			dblNodeIDValue = pData.FirstId & 0xFFFFFFFE;
			dblParentNodeIDValue = pData.LastId & 0xFFFFFFFE;
			objDataBlocks = new PstFileIndex();
			lData = new byte[0];
			lDataTemp = new byte[0];

			// In scan mode 1 the index is searched for the item id first. The result is ignored,
			// and the lookup below decides.
			if (1 == scanMode)
				SearchRecordPair(pData.FirstId, 0);
			// The block is used only if its offset plus Kind fits inside fileSize; otherwise no
			// row is produced.
			if (dblNodeIDValue > 0 && TryGetPageBlock(dblNodeIDValue, out objDataBlock) && (objDataBlock.Offset2 + objDataBlock.Kind) <= fileSize)
			{
				ExtendedRecord blockLocation = new ExtendedRecord(objDataBlock, dblNodeIDValue);
				// If the direct block fails to load or yields no Tasks, children are tried from
				// the last to the first with both offsets reset to -1, stopping at the first that
				// loads.
				if (!ReadBlockByType(ref iHeapOffsetIndex, ref iGroupOffset, ref blockLocation, ref objDataBlocks) || objDataBlocks.Tasks == null)
				{
					ExtendedRecord objBBTreeDataBlock = null;
					bool result = false;
					int count = objDataBlock.Children!=null ? objDataBlock.Children.Count : 0;
					while (!result && count > 0)
					{
						objBBTreeDataBlock = new ExtendedRecord((RecordBase)objDataBlock.Children[--count], dblNodeIDValue);
						iHeapOffsetIndex = -1;
						iGroupOffset = -1;
						objDataBlocks = new PstFileIndex();
						if (objBBTreeDataBlock != null && ReadBlockByType(ref iHeapOffsetIndex, ref iGroupOffset, ref objBBTreeDataBlock, ref objDataBlocks))
						{
							result = true;
						}
					}
					if (!result) return false;
				}
			}
			else return false;
			string str = string.Empty;
			bool infoValid = false;
			string fieldName = string.Empty;
			DataRow newRow = mail.NewRow();
			{
				// Every row gets the record's Checksum in the resource-3360 column, adding the
				// column on first use.
				fieldName = CryptoLoader.DecodeResourceString(3360);
				if (!mail.Columns.Contains(fieldName)) mail.Columns.Add(fieldName, typeof(string));
				if (mail.Columns.Contains(fieldName)) newRow[fieldName] = pData.Checksum.ToString();
			}
			try
			{
				// A null Tasks list, a failed value read or a non-string value ends up in the
				// catch, and the whole row is discarded.
				foreach (PstFileIndex.RecordLayout item in objDataBlocks.Tasks)
				{
					objItem = item;
					str = string.Empty;
					infoValid = false;
					// Only properties whose Depth is 3, 11, 30 or 31 are read; all others are
					// skipped.
					if (!(objItem.Depth != 30 && objItem.Depth != 31 && objItem.Depth != 3) || objItem.Depth == 11)
					{
						getItemValue(ref objDataBlocks, ref objItem, ref objValue);
						str = (string)objValue;
						infoValid = true;
					}
					if (infoValid)
					{
						// Each column name is the property's Height formatted with resource format
						// 12978, so each distinct property becomes its own string column.
						fieldName = objItem.Height.ToString(CryptoLoader.DecodeResourceString(12978));
						if (!mail.Columns.Contains(fieldName)) mail.Columns.Add(fieldName, typeof(string));
						// Only the column named by resource string 0 is passed through
						// SanitizeFileName before it is stored.
						if (!String.IsNullOrEmpty(fieldName) && CryptoLoader.DecodeResourceString(0) == fieldName)
						{
							SanitizeFileName(ref str);
						}
						if (mail.Columns.Contains(fieldName)) newRow[fieldName] = str;
					}
				}
			}
			catch (Exception)
			{
				bRetval = false;
				return bRetval;
			}
			// When system folders are skipped, the row is kept only if IsAllowedName rejects its
			// Checksum text.
			if (scanOptions.m_bSkipSystemFolders)
			{
				if (!IsAllowedName(pData.Checksum.ToString())) mail.Rows.Add(newRow);
			}
			else
				mail.Rows.Add(newRow);
			bRetval = true;
			return bRetval;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool LoadCompressibleBlock(ref byte[] lData, ref int iHeapOffsetIndex, ref ExtendedRecord objBBTreeDataBlock, ref PstFileIndex objDataBlocks)
		{
			// An empty or null buffer fails before DataBlocks is reset, so objDataBlocks keeps its
			// earlier contents in that case.
			if (lData == null || lData.Length == 0)
				return false;
			try
			{
				objDataBlocks.DataBlocks = new ArrayList();
				// The block is decrypted in place using Kind, and only then added as the single
				// entry of DataBlocks that ReadBlockTable(0) reads.
				if (!DecryptCompressibleBlk(ref lData, objBBTreeDataBlock.Kind))
				{
					return false;
				}
				objDataBlocks.DataBlocks.Add(lData);
				objDataBlocks.BlockMaps = new ArrayList();
				if (!ReadBlockTable(0, ref objDataBlocks))
				{
					return false;
				}
				// Property records are read only when bytes 2 and 3 are 236 and 188; otherwise the
				// block table alone counts as success.
				if (236 == lData[2] && 188 == lData[3])
				{
					if (!ReadPropertyRecords(ref iHeapOffsetIndex, ref objDataBlocks)) return false;
				}
				return true;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool LoadStandardBlock(ref int iHeapOffsetIndex, ref ExtendedRecord objBBTreeDataBlock, ref PstFileIndex objDataBlocks)
		{
			try
			{
				objDataBlocks.DataBlocks = new ArrayList();
				// LoadDecodedBlock with mode 1 fills DataBlocks. Unlike the compressible path,
				// property records are always read afterwards.
				if (!LoadDecodedBlock(1, objBBTreeDataBlock, ref objDataBlocks)) return false;
				objDataBlocks.BlockMaps = new ArrayList();
				if (!ReadBlockTable(0, ref objDataBlocks)) return false;
				if (!ReadPropertyRecords(ref iHeapOffsetIndex, ref objDataBlocks)) return false;
				return true;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool LoadStrongBlock(ref byte[] lrefXBlock, ref int iHeapOffsetIndex, ref ExtendedRecord objBBTreeDataBlock, ref PstFileIndex objDataBlocks)
		{
			if (lrefXBlock == null || lrefXBlock.Length == 0)
				return false;
			try
			{
				objDataBlocks.DataBlocks = new ArrayList();
				// Decryption uses BlockId and Kind and rewrites the buffer in place before it is
				// stored as the only data block.
				if (!DecryptStrongBlk(objBBTreeDataBlock.BlockId, objBBTreeDataBlock.Kind, ref lrefXBlock))
					return false;
				objDataBlocks.DataBlocks.Add(lrefXBlock);
				objDataBlocks.BlockMaps = new ArrayList();
				if (!ReadBlockTable(0, ref objDataBlocks))
					return false;
				if (236 == lrefXBlock[2] && 188 == lrefXBlock[3])
				{
					if (!ReadPropertyRecords(ref iHeapOffsetIndex, ref objDataBlocks)) return false;
				}
				return true;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool LoadAlternateBlock(ref int iHeapOffsetIndex, ref ExtendedRecord objBBTreeDataBlock, ref PstFileIndex objDataBlocks)
		{
			try
			{
				objDataBlocks.DataBlocks = new ArrayList();
				// Same as LoadStandardBlock except for mode 2 passed to LoadDecodedBlock.
				if (!LoadDecodedBlock(2, objBBTreeDataBlock, ref objDataBlocks)) return false;
				objDataBlocks.BlockMaps = new ArrayList();
				if (!ReadBlockTable(0, ref objDataBlocks)) return false;
				if (!ReadPropertyRecords(ref iHeapOffsetIndex, ref objDataBlocks)) return false;
				return true;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool BuildFolderPaths()
		{
			if (m_dTblFolders == null) return false;
			try
			{
				// These four columns are created when missing, so later reads and writes by name
				// cannot fail on a missing column.
				if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3382)))
					m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3382), typeof(string));
				if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3404)))
					m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3404), typeof(string));
				if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3434)))
					m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3434), typeof(string));

				if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(0)))
					m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(0), typeof(string));
				// Select returns the table's own rows, so writes through tmpdtFolders change
				// m_dTblFolders directly.
				var tmpdtFolders = m_dTblFolders.Select("", CryptoLoader.DecodeResourceString(20078));
				long tmpLong = 0;
				long tmpdwNID1;
				long tmpdwNID;
				bool flag = false;
				StringBuilder sbName = null;
				string val = string.Empty;
				for (int iCount = 0; iCount < tmpdtFolders.Length; iCount++)
				{
					try
					{
						val = string.Empty;
						if (!(System.DBNull.Value == tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)]))
							val = (String)tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)];
						sbName = new StringBuilder(val, val.Length + 10);
						{
							// The resource-20072 string that later joins a parent path to a name
							// is replaced inside names first, along with resource 20124, both by
							// resource 20112.
							string tmpStr = CryptoLoader.DecodeResourceString(20112);
							sbName = sbName.Replace(CryptoLoader.DecodeResourceString(20124), tmpStr).Replace(CryptoLoader.DecodeResourceString(20072), tmpStr);
						}
						val = sbName.ToString();
						tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)] = val;
						tmpLong = 0;
						// The id in the resource-3360 column is parsed; a non-numeric value throws
						// and is skipped by the per-row catch.
						tmpdwNID1 = long.Parse((string)tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3360)]);
						ExtendedBlockHeader objBBTreeDataBlock;
						if (TryGetRecord(tmpdwNID1, out objBBTreeDataBlock))
						{
							// The record's Version is stored as the parent id in the resource-3382
							// column.
							tmpLong = objBBTreeDataBlock.Version;
							tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3382)] = tmpLong.ToString();
						}
						tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3434)] = CryptoLoader.DecodeResourceString(3308);
						// Id 290 gets a fixed name, path and type instead of being joined to a
						// parent.
						if (tmpdwNID1 == 290)
						{
							tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)] = CryptoLoader.DecodeResourceString(20130);
							tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3404)] = CryptoLoader.DecodeResourceString(20130);
							tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3434)] = CryptoLoader.DecodeResourceString(12984);
						}
						else
						{
							// flag requests a second pass when a row's id is below its parent's
							// id, or when the parent's path is still empty, because the parent may
							// not have its path yet.
							if (tmpdwNID1 < tmpLong) flag = true;
							for (int nIndex = 0; nIndex < tmpdtFolders.Length; nIndex++)
							{
								tmpdwNID = long.Parse((string)tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3360)]);
								if (tmpdwNID == tmpLong)
								{
									if (tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3404)] == System.DBNull.Value ||
										string.IsNullOrEmpty((string)tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3404)])) flag = true;
									// Path = parent path + resource 20072 + own name. A row with
									// no matching parent keeps an unset path.
									tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3404)] = tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3404)]?.ToString() + CryptoLoader.DecodeResourceString(20072) + tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)]?.ToString();
									break;
								}
							}
						}
					}
					catch (Exception) { }
				}
				// Because i starts at 1, the refresh pass runs at most once, even if it sets flag
				// again.
				var i = 1;
				while (flag && i-- > 0)
				{ 
					tmpdtFolders = m_dTblFolders.Select("", CryptoLoader.DecodeResourceString(24226));
					flag = false;
					// The loop stops before the last row in this ordering, and rows without a
					// parent id are skipped.
					for (int iCount = 0; iCount < tmpdtFolders.Length - 1; iCount++)
					{
						if (tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3382)] == System.DBNull.Value) continue;
						tmpLong = long.Parse((string)tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3382)]);
						for (int nIndex = 0; nIndex < tmpdtFolders.Length; nIndex++)
						{
							tmpdwNID = long.Parse((string)tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3360)]);
							if (tmpdwNID == tmpLong)
							{
								var val1 = tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3404)]?.ToString() + CryptoLoader.DecodeResourceString(20072) + tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)]?.ToString();
								// A path is rewritten, and flag set, only when it is unset or
								// differs from the parent path joined with the name.
								if (tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3404)] == System.DBNull.Value || val1 != (string)tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3404)])
								{
									tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(3404)] = tmpdtFolders[nIndex][CryptoLoader.DecodeResourceString(3404)]?.ToString() + CryptoLoader.DecodeResourceString(20072) + tmpdtFolders[iCount][CryptoLoader.DecodeResourceString(0)]?.ToString();
									flag = true;
								}
								break;
							}
						}
					}
				}
				return true;
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
				return false;
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool AddFolderRows(long dblNBTDNIDValue, ref DataTable dTblMailItems)
		{
			ExtendedBlockHeader objNBTreeEntry;
			bool bRetVal = false;
			try
			{
				// A null table is replaced with a new one, and the caller receives it through ref.
				if (null == dTblMailItems)
					dTblMailItems = new DataTable();
				if (TryGetRecord(dblNBTDNIDValue, out objNBTreeEntry))
				{
					// If the record itself yields no row, its Items are tried from the last to the
					// first, each wrapped with the same id, until one adds a row.
					if (AddItemRow(ref objNBTreeEntry, ref dTblMailItems))
						bRetVal = true;
					else
					{
						int count = objNBTreeEntry.Items!=null ? objNBTreeEntry.Items.Count : 0;
						ExtendedBlockHeader objBBTreeDataBlock = null;
						while (!bRetVal && count > 0)
						{
							objBBTreeDataBlock = new ExtendedBlockHeader((BlockHeader)objNBTreeEntry.Items[--count], dblNBTDNIDValue);
							if (AddItemRow(ref objBBTreeDataBlock, ref dTblMailItems))
								bRetVal = true;
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
			}
			return bRetVal;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool AddSubfolderRows(long dblNBTDNIDValue, long dblBBTDNIDValue, ref DataTable dTblSubFolders)
		{
			ExtendedBlockHeader refRoot;
			// Rows read from the record's item table go into this local table first, and only the
			// resource-24262 value is copied onward.
			var mail = new DataTable();
			try
			{
				if (null == dTblSubFolders)
					dTblSubFolders = new DataTable();
				if (TryGetRecord(dblBBTDNIDValue, out refRoot))
				{
					// A failed item-table read returns false before any columns or rows are added
					// to dTblSubFolders.
					if (!ReadItemTable(refRoot, ref mail))
						return false;
					if (!dTblSubFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3360)))
						dTblSubFolders.Columns.Add(CryptoLoader.DecodeResourceString(3360));
					if (!dTblSubFolders.Columns.Contains(CryptoLoader.DecodeResourceString(24262)))
						dTblSubFolders.Columns.Add(CryptoLoader.DecodeResourceString(24262));
					for (int iCount = 0; iCount < mail.Rows.Count; iCount++)
					{
						DataRow dRow = mail.Rows[iCount];
						DataRow newRow = dTblSubFolders.NewRow();
						// Every copied row is tagged with dblNBTDNIDValue, linking each entry of
						// the item table to this node.
						newRow[CryptoLoader.DecodeResourceString(3360)] = dblNBTDNIDValue.ToString();
						if (mail.Columns.Contains(CryptoLoader.DecodeResourceString(24262))) newRow[CryptoLoader.DecodeResourceString(24262)] = mail.Rows[iCount][CryptoLoader.DecodeResourceString(24262)];
						dTblSubFolders.Rows.Add(newRow);
					}

					return true;
				}
			}
			catch (Exception Ex)
			{
				Logger.Fatal(Ex.Message);
				Logger.Fatal(Ex.StackTrace);
			}
			// Reached when the record lookup fails or an exception was logged.
			return false;
		}
	}
}
