/*
 * Reads attachment records from a 64-bit PST store by parsing a node's data block into attachment
 * rows. Each reader reads the block and checks its header to choose either a block-index loader or
 * a descriptor loader. It then walks the loaded Notes entries by the low five bits of their End
 * value and turns owned-blob entries tagged 0x05 or 0x09 into DataTable rows, with columns named
 * from each record's Height and Depth. GetAttachment does this for one attachment id and maps the
 * last row into an Attachment. BuildAttachmentTable and BuildAttachmentTableFromStream fill
 * objAttach.AttachmentTable and also load the sub-tables and node contents that the Notes entries
 * point to. Streams are local to each call; shared state read here includes fileSize, scanMode,
 * attachmentTree, SourceStream and sourceReader.
 */
namespace PrinoVex.Recovery.Email
{
	using Decryption;
	#region USING DIRECTIVE

	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using TORTEZA.SysMessagingItems;
	using TORTEZA.SysReader2Helper;
	using Blocks.Extended;
	using Pst.Index;
	using PstProperties;
	using PstIndex;
	using PstBlocks;
	#endregion

	/// <summary>
	///  Class provides attachment readers for outlook .pst file
	/// </summary>
	public partial class PSTReader64Bit : PSTReaderManager
	{
		#region DATA EXTRACTION HELPERS


		/// <summary>
		/// Returns true only when a row was mapped into p_objAttach. A rejected header, a block
		/// running past the file end, an id that masks to zero, an empty table or an exception
		/// before mapping all leave p_objAttach null and return false. The finally block closes
		/// whichever reader and stream are open at that point.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override bool GetAttachment(int p_iAttachmentIndex, ExtendedBlockHeader p_DescLeafNode, out TORTEZA.SysMessagingItems.Attachment p_objAttach)
		{
			p_objAttach = null;
			byte[] aBufContent = null;
			PstFileIndex objEmailItem = new PstFileIndex();
			MemoryStream objMem = null;
			BinaryReader objRdr = null;
			bool bSuccess = false;
			RecordBase objNodeInfo = null;
			ExtendedRecord objBTreeSegment = null;
			long iNID = 0;
			int first = 0;
			int bTypeScalarData = 0;
            int bTypeList = 0;

			try
			{
				// The mask clears the top bit and the lowest bit. For example, a LastId of
				// 0x8000000000000025 gives 0x24. An id that masks to zero skips all work, so the
				// method returns false.
				iNID = p_DescLeafNode.LastId & 0x7ffffffffffffffe;

				// Scan mode 1 passes the unmasked LastId, not iNID, to SearchRecord before the
				// page lookup.
				if (1 == scanMode)
					SearchRecord(p_DescLeafNode.LastId, attachmentTree);

                if (iNID > 0)
					if (TryGetPageBlock(iNID, out objNodeInfo))
                    {
                        // Kind is used as the byte count in ReadData, so a block whose offset plus
                        // Kind passes fileSize is refused before any read. The return inside try
                        // still runs the finally block.
                        if (fileSize < objNodeInfo.Offset2 + objNodeInfo.Kind)
                            return false;
                        // The root segment is kept so that it can be read again if none of its
                        // children carries a valid header.
                        objBTreeSegment = new ExtendedRecord(objNodeInfo, iNID);
						ReadData(objBTreeSegment.Offset2, objBTreeSegment.Kind, out aBufContent);
						objMem = new MemoryStream(aBufContent);
						objRdr = new BinaryReader(objMem);

						// Update Node Dictionary
						objEmailItem.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                        // iCounter stays 0 when the root header parses. Otherwise it ends as the
                        // index of the first valid child, or as Children.Count when no child is
                        // valid.
                        int iCounter = 0;
                        // When the root block header does not parse, the children are tried in
                        // order until one carries a valid header; the three header values kept for
                        // the format test come from the block that is parsed.
                        if (!ReadBlockHeader(objRdr, ref first, ref bTypeScalarData, ref bTypeList)
                            && objNodeInfo.Children != null && objNodeInfo.Children.Count > 0)
                        {
                            while (iCounter < objNodeInfo.Children.Count)
                            {
                                // The previous reader and stream are closed before each child is
                                // read, so only one buffer is open at a time.
                                if (objRdr != null)
                                {
                                    objRdr.Close();
                                    objRdr = null;
                                }
                                if (objMem != null)
                                {
                                    objMem.Close();
                                    objMem = null;
                                }
                                // Each child is wrapped with the same masked iNID as the root.
                                ExtendedRecord inner = new ExtendedRecord((RecordBase)objNodeInfo.Children[iCounter], iNID);
                                ReadData(inner.Offset2, inner.Kind, out aBufContent);
                                objMem = new MemoryStream(aBufContent);
                                objRdr = new BinaryReader(objMem);
                                if (ReadBlockHeader(objRdr, ref first, ref bTypeScalarData, ref bTypeList))
                                {
                                    break;
                                }
                                iCounter++;
                            }
                        }
                        // No child has a valid header, so the reader is rebuilt over the root
                        // segment and the parse starts again from offset zero. Otherwise the reader
                        // stays on the buffer of the child whose header is valid.
                        if(iCounter>0 && iCounter == objNodeInfo.Children.Count)
                        {
                            // Get Appropriate content of root node
                            if (objRdr != null)
                            {
                                objRdr.Close();
                                objRdr = null;
                            }
                            if (objMem != null)
                            {
                                objMem.Close();
                                objMem = null;
                            }
                            aBufContent = null;
                            ReadData(objBTreeSegment.Offset2, objBTreeSegment.Kind, out aBufContent);
                            objMem = new MemoryStream(aBufContent);
                            objRdr = new BinaryReader(objMem);
                            objMem.Position = 0;
                        }

                        // Two header shapes are accepted, and both need the list value to be zero.
                        // Kind 0x0102 with a count from 1 to 0x1FE goes to the block-index loader.
                        // Kind 0x02 with a count from 1 to 0x153 goes to the descriptor loader.
                        // Any other header returns false.
                        if (0x0102 == first && 0 == bTypeList && (bTypeScalarData > 0 && bTypeScalarData < 0x1FF))
							LoadBlockIndexFromReader(ref objRdr, ref objEmailItem);
						else if (0x02 == first && 0 == bTypeList && (bTypeScalarData > 0 && bTypeScalarData < 0x154))
							LoadDescriptorsFromReader(ref objRdr, ref objEmailItem);
						else
							return false;

						// The loaders have consumed the buffer, and nothing below reads from it,
						// so the reader and stream are released here.
						if (objRdr != null)
						{
							objRdr.Close();
							objRdr = null;
						}

						if (objMem != null)
						{
							objMem.Close();
							objMem = null;
						}

						#region Attachment Layout extraction

						// The entry type is the low five bits of End; for example, 0x8025 & 0x1F
						// is 0x05. Only the entry whose full End equals p_iAttachmentIndex is
						// used. Each branch breaks on its match, so at most one entry is taken.
						int iMask = 0;
						PstFileIndex objTable = null;
						if (objEmailItem.Notes != null)
						{
							foreach (LongQuad objEntry in objEmailItem.Notes)
							{
								iMask = 0;
								iMask = (int)objEntry.End & 0x1F;
								if (iMask == 0x04)
								{
									if (p_iAttachmentIndex == objEntry.End)
									{
										// A tag 0x04 entry becomes a descriptor directly: End is
										// its key, Step becomes FirstId and Limit becomes LastId.
										ExtendedBlockHeader objSingNodeDesc = new ExtendedBlockHeader();
										objSingNodeDesc.Checksum = objEntry.End;
										objSingNodeDesc.FirstId = objEntry.Step;
										objSingNodeDesc.LastId = objEntry.Limit;
										if (objEmailItem.BlockIndex == null)
											objEmailItem.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();
										objEmailItem.BlockIndex.Add(objSingNodeDesc.Checksum, objSingNodeDesc);
                                        break;
									}
								}
								else if (iMask == 0x05)
								{
									if (p_iAttachmentIndex == objEntry.End)
									{
										int iClient_sig = 0x01;

										// The signature takes the item's Checksum only when it is
										// 0, 1, 2, 8, 9 or 0xA, and stays 0x01 otherwise. For
										// example, a Checksum of 8 gives 8 and a Checksum of 5
										// gives 1.
										if (!((objEmailItem.Checksum !=0) && (objEmailItem.Checksum != 0x01) && (objEmailItem.Checksum!=0x02) && (objEmailItem.Checksum!=0x8) && (objEmailItem.Checksum!=0x9)) || (objEmailItem.Checksum == 0xA))
													iClient_sig = objEmailItem.Checksum;


										// The temporary index inherits the parent's FilterOptions
										// before ResolveNodeEntry fills its BlockIndex.
										objTable = new PstFileIndex();
										objTable.FilterOptions = objEmailItem.FilterOptions;

										ResolveNodeEntry(iClient_sig, ref objEmailItem, objEntry, ref objTable);

										if (objTable != null)
											if (objTable.BlockIndex != null)
												if (objTable.BlockIndex.Count > 0)
												{
													if (objEmailItem.BlockIndex == null)
														objEmailItem.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();

													// Descriptors are merged only under keys not already
													// present, so an entry that is already in the
													// parent's BlockIndex wins over one from the
													// resolved table.
													foreach (KeyValuePair<long, ExtendedBlockHeader> objPair in objTable.BlockIndex)
													{
														ExtendedBlockHeader objNodeDesc = null;
														if (objEmailItem.BlockIndex.TryGetValue(objPair.Key, out objNodeDesc) != true)
															objEmailItem.BlockIndex.Add(objPair.Key, objPair.Value);
													}
												}

                                        break;

									}
								}
							}
						}

						#endregion

						#region Attachment Record extraction into DataTable

						// The table is created only when absent; its columns grow as new property
						// keys are met below.
						if (objEmailItem.AttachmentTable == null)
							objEmailItem.AttachmentTable = new DataTable();

						if (objEmailItem.OwnedBlobIndex != null)
						{
							foreach (KeyValuePair<long, PstFileIndex.OwnedBlob> objAllItem in objEmailItem.OwnedBlobIndex)
							{
								PstFileIndex.OwnedBlob objEachItem = objAllItem.Value;

								// Only owned-blob keys whose low five bits are 0x05 or 0x09
								// produce rows. Each such key yields one row, built from the
								// property records of its Owner.
								if (((objAllItem.Key & 0x1F) == 0x05) || ((objAllItem.Key & 0x1F) == 0x09))
								{
									PstFileIndex attachItems = objEachItem.Owner;

									string colName = string.Empty;
									string sVal = string.Empty;
									object attachValue = new object();
									DataRow dr = objEmailItem.AttachmentTable.NewRow();
									DataColumn dc = new DataColumn();
									PstFileIndex.RecordLayout objHexRecordEntry = new PstFileIndex.RecordLayout();

									dc = new DataColumn();
									dr = objEmailItem.AttachmentTable.NewRow();

									string columnName = string.Empty;

									// Each record in Tasks fills at most one cell of the row.
									foreach (object objSingle in attachItems.Tasks)
									{
										// A failure on one property is swallowed here, so the row
										// still keeps the cells already filled.
										try
										{
											colName = string.Empty;
											sVal = string.Empty;
											objHexRecordEntry = (PstFileIndex.RecordLayout)objSingle;
											// The column name is Height and Depth in hex joined by
											// an underscore. For example, Height 0x3701 with Depth
											// 0x102 gives "3701_102".
											columnName = objHexRecordEntry.Height.ToString("X") + "_" + objHexRecordEntry.Depth.ToString("X");
											// A column's type is fixed when it is first added:
											// Depth 0x0D and 0x0102 give byte[], and any other
											// Depth gives String. A later record with the same
											// name reuses the existing column.
											if ((objEmailItem.AttachmentTable.Columns.IndexOf(columnName) == -1) && objHexRecordEntry.Depth == 0x0D)
											{
												objEmailItem.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
											}
											else if (objEmailItem.AttachmentTable.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth != 0x0102)
											{
												objEmailItem.AttachmentTable.Columns.Add(columnName, typeof(String));
											}
											else if (objEmailItem.AttachmentTable.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth == 0x0102)
											{
												objEmailItem.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
											}


											if (objEmailItem.AttachmentTable.Columns.IndexOf(columnName) != -1)
											{
												if (objHexRecordEntry.Depth == 0x0102)
												{
													// For Depth 0x0102 the record's Offset is used as a
													// node id.
													int iRecordNID = objHexRecordEntry.Offset;
													if (1 == scanMode)
														SearchRecord(iRecordNID, attachmentTree);
													PstFileIndex.OwnedBlob objVal = null;

													// A value already loaded in the owner's
													// OwnedBlobIndex is used first. If its Data is null,
													// the cell stays DBNull.
													if (attachItems.OwnedBlobIndex != null && attachItems.OwnedBlobIndex.TryGetValue(iRecordNID, out objVal))
													{
														if (objVal.Data != null)
															dr[columnName] = objVal.Data;
													}
													else
													{
														// Without a loaded blob, getItemValue reads the
														// value. A result that is not a byte[] makes the
														// cast throw, and the inner catch then leaves the
														// cell empty.
														getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
														byte[] array = (byte[])attachValue;
														dr[columnName] = array;
													}
												}
												else
												{
													// Every other Depth is read through getItemValue and
													// stored as a string.
													getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
													sVal = (string)attachValue;
													dr[columnName] = sVal;
												}
											}
										}
										catch (Exception ex)
										{
										}
									}
									// The row is added even if every cell failed, so the row count
									// matches the number of qualifying blob keys.
									objEmailItem.AttachmentTable.Rows.Add(dr);
								}
							}
						}
						#endregion

						// Attachment Fill in
						if (objEmailItem.BlockIndex != null && objEmailItem.BlockIndex.Count > 0)
						{
							// Detail filling runs only when at least one descriptor was collected.
							// It receives the table by reference together with the whole item.
							generateDetailedInfoOfAttachments(ref objEmailItem.AttachmentTable, objEmailItem, null);
						}

						if (objEmailItem.AttachmentTable != null && objEmailItem.AttachmentTable.Rows.Count > 0)
						{
							// The last row of the table is mapped into p_objAttach.
							DataRow objAttachRow = objEmailItem.AttachmentTable.Rows[objEmailItem.AttachmentTable.Rows.Count - 1];
							SysMessagingAttachmentMapper objMapper = new SysMessagingAttachmentMapper(ref p_objAttach, objAttachRow);

							// Release memory
							objEmailItem.AttachmentTable.Rows.Clear();
							objEmailItem.AttachmentTable = null;
							bSuccess = true;
						}
					}
			}
			catch (Exception ex)
			{
				// Any exception is logged with its message and stack trace and turns the result
				// into false.
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
				bSuccess = false;
			}
			finally
			{
				// Release Memory
				if (objRdr != null)
				{
					objRdr.Close();
					objRdr = null;
				}
				if (objMem != null)
				{
					objMem.Close();
					objMem = null;
				}
				aBufContent = null;
			}
			return (bSuccess);
		}

		/// <summary>
		/// Parses a whole attachment-table block into objAttach. It uses the same header fallback
		/// over children and the same header test as GetAttachment. It then walks every Notes entry
		/// rather than one matching id, and adds a NID column holding each row's owned-blob key. It
		/// returns true unless the header is rejected or an exception escapes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool BuildAttachmentTable(ref int par, ref ExtendedRecord objBTSeg, ref PstFileIndex objAttach)
		{
			byte[] aBufObj = null;
			MemoryStream objMem = null;
			BinaryReader objRdr = null;

			bool bSuccess = false;

			int iFirst = 0;
			int uiRecordCount = 0;
			int iBinfo = 0;


			try
			{
				// The root segment is read first; its children are consulted only if its header
				// does not parse.
				ReadData(objBTSeg.Offset2, objBTSeg.Kind, out aBufObj);
				objMem = new MemoryStream(aBufObj);
				objRdr = new BinaryReader(objMem);

				// Update Node Dictionary
				objAttach.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                int iCounter = 0;
                if (!ReadBlockHeader(objRdr, ref iFirst, ref uiRecordCount, ref iBinfo)
                    && objBTSeg.Children != null && objBTSeg.Children.Count > 0)
                {
                    while (iCounter < objBTSeg.Children.Count)
                    {
                        if (objRdr != null)
                        {
                            objRdr.Close();
                            objRdr = null;
                        }
                        if (objMem != null)
                        {
                            objMem.Close();
                            objMem = null;
                        }
                        // Children are cast directly to ExtendedRecord and read with their own
                        // offset and size.
                        ExtendedRecord inner = (ExtendedRecord)objBTSeg.Children[iCounter];
                        ReadData(inner.Offset2, inner.Kind, out aBufObj);
                        objMem = new MemoryStream(aBufObj);
                        objRdr = new BinaryReader(objMem);
                        if (ReadBlockHeader(objRdr, ref iFirst, ref uiRecordCount, ref iBinfo))
                        {
                            break;
                        }
                        iCounter++;
                    }
                }
                // Only the reader is closed here, because the loaders below work on the byte
                // array. aBufObj holds whichever block was read last, and the stream is released
                // in finally.
                if (objRdr != null)
				{
					objRdr.Close();
					objRdr = null;
				}
				// Get Appropriate content of root node
				if (0x0102 == iFirst && 0 == iBinfo && (uiRecordCount > 0 && uiRecordCount < 0x1ff))
					LoadBlockIndexFromBuffer(ref aBufObj, ref objAttach);
				else if (0x02 == iFirst && 0 == iBinfo && (uiRecordCount > 0 && uiRecordCount < 0x154))
					LoadDescriptorsFromBuffer(ref aBufObj, ref objAttach);
				else
					return false;
				// Sub lAyer 
				int iMask = 0;
				// The FolderTable and MessageTable null checks mean only the first tag 17 entry
				// and the first tag 18 entry are read. par is passed through unchanged to
				// TryReadTable.
				if (objAttach.Notes != null)
				{
					foreach (LongQuad objEntry in objAttach.Notes)
					{
						iMask = 0;
						iMask = (int)objEntry.End & 0x1F;
						if ((iMask == 17) && (objAttach.FolderTable == null))
						{
							// Attachment
							TryReadTable(par, objEntry, out objAttach.FolderTable);
						}
						else if ((iMask == 18) && (objAttach.MessageTable == null))
						{
							// Attachment table
							TryReadTable(par, objEntry, out objAttach.MessageTable);
						}
						else if (iMask == 0x04)
						{
							// A tag 0x04 entry becomes a descriptor, stored under
							// objAttach.TotalBytes.
							ExtendedBlockHeader objSingNodeDesc = new ExtendedBlockHeader();
							objSingNodeDesc.Checksum = objEntry.End;
							objSingNodeDesc.FirstId = objEntry.Step;
							objSingNodeDesc.LastId = objEntry.Limit;
							if (objAttach.BlockIndex == null)
								objAttach.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();
							objAttach.BlockIndex.Add(objAttach.TotalBytes, objSingNodeDesc);
						}
						else if (iMask == 0x05)
						{
							// The signature follows the same rule as in GetAttachment: the item's
							// Checksum for 0, 1, 2, 8, 9 or 0xA, and otherwise 0x01.
							int iClient_sig = 0x01;

                            if (!((objAttach.Checksum !=0) && (objAttach.Checksum != 0x01) && (objAttach.Checksum !=0x02) && (objAttach.Checksum !=0x8) && (objAttach.Checksum !=0x9)) || (objAttach.Checksum == 0xA))
							{
                                iClient_sig = objAttach.Checksum;
							}

                            PstFileIndex objTable = null;
							objTable = new PstFileIndex();
							objTable.FilterOptions = objAttach.FilterOptions;

							ResolveNodeEntry(iClient_sig, ref objAttach, objEntry, ref objTable);

							if (objTable != null)
							{
								if (objTable.BlockIndex != null)
								{
									if (objTable.BlockIndex.Count > 0)
									{
										if (objAttach.BlockIndex == null)
											objAttach.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();

										// New keys from the resolved table are added, and existing
										// descriptors are kept.
										foreach (KeyValuePair<long, ExtendedBlockHeader> objPair in objTable.BlockIndex)
										{
											ExtendedBlockHeader objNodeDesc = null;
											if (objAttach.BlockIndex.TryGetValue(objPair.Key, out objNodeDesc) != true)
												objAttach.BlockIndex.Add(objPair.Key, objPair.Value);
										}
									}
								}
							}
						}
						else if ((iMask == 31) || (iMask == 9 ))
						{
							// Tags 31 and 9 have their content read into objAttach by
							// ReadNodeContent. Those reads can add entries to OwnedBlobIndex
							// before the rows are built below.
							ReadNodeContent(ref objAttach, objEntry);
						}
					}


					// Table entries

					if (objAttach.AttachmentTable == null)
						objAttach.AttachmentTable = new DataTable();

					// The rows are built only inside the Notes check, so when Notes is null no
					// table is created, yet the method still reports success.
					if (objAttach.OwnedBlobIndex != null)
					{
						foreach (KeyValuePair<long, PstFileIndex.OwnedBlob> objAllItem in objAttach.OwnedBlobIndex)
						{
							PstFileIndex.OwnedBlob objEachItem = objAllItem.Value;

							// Besides the 0x05 or 0x09 tag, a row here also needs a non-null
							// Owner.
							if 
	                        (
	                            (((objAllItem.Key & 0x1F) == 0x05) ||
	                            ((objAllItem.Key & 0x1F) == 0x09)) && objEachItem.Owner != null
	                        )
							{
								// Recursion Level 0
								PstFileIndex attachItems = objEachItem.Owner;


								string colName = string.Empty;
								string sVal = string.Empty;
								object attachValue = new object();
								DataRow dr = objAttach.AttachmentTable.NewRow();
								DataColumn dc = new DataColumn();
								PstFileIndex.RecordLayout objHexRecordEntry = new PstFileIndex.RecordLayout();

								dc = new DataColumn();
								dr = objAttach.AttachmentTable.NewRow();

								string columnName = string.Empty;
								// When Tasks is null, the row carries only its NID value.
								if (attachItems.Tasks != null) // BTH Check
								{

									foreach (object objSingle in attachItems.Tasks)
									{
										try
										{
											colName = string.Empty;
											sVal = string.Empty;
											objHexRecordEntry = (PstFileIndex.RecordLayout)objSingle;
											// The column naming and typing rules are the same as
											// in GetAttachment, so rows from both readers share
											// column names.
											columnName = objHexRecordEntry.Height.ToString("X") + "_" + objHexRecordEntry.Depth.ToString("X");
											if ((objAttach.AttachmentTable.Columns.IndexOf(columnName) == -1) && objHexRecordEntry.Depth == 0x0D)
											{
												objAttach.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
											}
											else if (objAttach.AttachmentTable.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth != 0x0102)
											{
												objAttach.AttachmentTable.Columns.Add(columnName, typeof(String));
											}
											else if (objAttach.AttachmentTable.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth == 0x0102)
											{
												objAttach.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
											}

											if (objAttach.AttachmentTable.Columns.IndexOf(columnName) != -1)
											{
												if (objHexRecordEntry.Depth == 0x0102)
												{
													// For Depth 0x0102 the record's Offset is used as
													// the node id, and scan mode 1 records it before the
													// lookup.
													int iNID = objHexRecordEntry.Offset;
													if (1 == scanMode)
														SearchRecord(iNID, attachmentTree);
													PstFileIndex.OwnedBlob objVal = null;

													if (attachItems.OwnedBlobIndex != null && attachItems.OwnedBlobIndex.TryGetValue(iNID, out objVal))
													{
														if (objVal.Data != null)
															dr[columnName] = objVal.Data;
													}
													else
													{
														getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
														byte[] array = (byte[])attachValue;
														dr[columnName] = array;
													}
												}
												else
												{
													getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
													sVal = (string)attachValue;
													dr[columnName] = sVal;
												}
											}
										}
										catch (Exception ex)
										{
										}
									}
								}
	                            // The NID column is added once as Int64, and each row stores its
	                            // owned-blob key so that callers can tie a row back to its node.
	                            string strNIDColumnValue = "NID";
	                            if (!objAttach.AttachmentTable.Columns.Contains(strNIDColumnValue))
	                                objAttach.AttachmentTable.Columns.Add(strNIDColumnValue, typeof(System.Int64));
	                            dr[strNIDColumnValue] = objAllItem.Key;
	                            objAttach.AttachmentTable.Rows.Add(dr);
							}
						}
					}
				}
				// Reaching here means the header was accepted and nothing threw. Per-property
				// failures were already swallowed above.
				bSuccess = true;
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
				bSuccess = false;
			}
			finally
			{
				// Release Memory
				if (objRdr != null)
				{
					objRdr.Close();
					objRdr = null;
				}
				if (objMem != null)
				{
					objMem.Close();
					objMem = null;
				}
				aBufObj = null;
			}
			return (bSuccess);
		}

		/// <summary>
		/// Works like BuildAttachmentTable but reads only the eight-byte header itself and lets the
		/// loaders fetch the segment by position. There is no fallback to children, so a root
		/// header that does not parse returns false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool BuildAttachmentTableFromStream(ref int par, ref ExtendedRecord objBTSeg, ref PstFileIndex objAttach)
		{
			// Declaration
			int iFirst = 0;
			int uiRecordCount = 0;
			int iBinfo = 0;
			byte[] aBufObj = null;
			MemoryStream objMem = null;
			BinaryReader objRdr = null;

			try
			{
				objAttach.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
				// When SourceStream is set, it is moved to the segment offset and sourceReader
				// reads the header. The position of SourceStream is therefore changed by this
				// call.
				if (SourceStream != null)
				{
					SourceStream.Seek(objBTSeg.Offset2, SeekOrigin.Begin);
					// The header is a 16-bit kind, a 16-bit count and a 32-bit value that must be
					// zero for either loader to be chosen.
					iFirst = (int)(sourceReader.ReadUInt16() & 0xffff);
					uiRecordCount = (int)(sourceReader.ReadUInt16() & 0xffff);
					iBinfo = (int)(sourceReader.ReadInt32());
				}
				else
				{
					// Without a source stream, the segment is read into a buffer and the same
					// three values come from its start.
					ReadData(objBTSeg.Offset2, objBTSeg.Kind, out aBufObj);
					objMem = new MemoryStream(aBufObj);
					objRdr = new BinaryReader(objMem);
					iFirst = (int)(objRdr.ReadUInt16() & 0xffff);
					uiRecordCount = (int)(objRdr.ReadUInt16() & 0xffff);
					iBinfo = (int)(objRdr.ReadInt32());
				}

				// The accepted shapes and count ranges match the other two readers. The loaders
				// take the segment record rather than a reader or buffer.
				if (iFirst == 0x0102 && iBinfo == 0 && (uiRecordCount > 0 && uiRecordCount < 0x1ff))
				{
					LoadBlockIndexAt(ref objBTSeg, ref objAttach);
				}
				else if (iFirst == 2 && iBinfo == 0 && (uiRecordCount > 0 && uiRecordCount < 0x154))
				{
					LoadDescriptorsAt(ref objBTSeg, ref objAttach);
				}
				else
				{
					return false;
				}

				int iMask = 0;
				DataTable dtMessage;

				// The Notes handling matches BuildAttachmentTable, except that a tag 0x04
				// descriptor is stored under its End value.
				if (objAttach.Notes != null)
				{
					foreach (LongQuad objEntry in objAttach.Notes)
					{
						iMask = 0;
						iMask = (int)objEntry.End & 0x1F;
						if ((iMask == 17) && (objAttach.FolderTable == null))
						{
							// Attachment
							TryReadTable(par, objEntry, out objAttach.FolderTable);
						}
						else if ((iMask == 18) && (objAttach.MessageTable == null))
						{
							// Attachment table
							TryReadTable(par, objEntry, out objAttach.MessageTable);
						}
						else if (iMask == 0x04)
						{
							ExtendedBlockHeader objSingNodeDesc = new ExtendedBlockHeader();
							objSingNodeDesc.Checksum = objEntry.End;
							objSingNodeDesc.FirstId = objEntry.Step;
							objSingNodeDesc.LastId = objEntry.Limit;
							if (objAttach.BlockIndex == null)
								objAttach.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();
							objAttach.BlockIndex.Add(objSingNodeDesc.Checksum, objSingNodeDesc);
						}
						else if (iMask == 0x05)
						{
							int iClient_sig = 0x01;

							// The signature is the item's Checksum when it is 0, 1, 2, 8, 9 or
							// 0xA, and otherwise 0x01.
							if (!((objAttach.Checksum !=0) && (objAttach.Checksum != 0x01) && (objAttach.Checksum !=0x02) && (objAttach.Checksum !=0x8) && (objAttach.Checksum !=0x9)) || (objAttach.Checksum == 0xA))
								iClient_sig = objAttach.Checksum;


							PstFileIndex objTable = null;
							objTable = new PstFileIndex();
							objTable.FilterOptions = objAttach.FilterOptions;

							ResolveNodeEntry(iClient_sig, ref objAttach, objEntry, ref objTable);

							if (objTable != null)
							{
								if (objTable.BlockIndex != null)
								{
									if (objTable.BlockIndex.Count > 0)
									{
										if (objAttach.BlockIndex == null)
											objAttach.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();

										foreach (KeyValuePair<long, ExtendedBlockHeader> objPair in objTable.BlockIndex)
										{
											ExtendedBlockHeader objNodeDesc = null;
											if (objAttach.BlockIndex.TryGetValue(objPair.Key, out objNodeDesc) != true)
												objAttach.BlockIndex.Add(objPair.Key, objPair.Value);
										}
									}
								}
							}
						}
						else if ((iMask == 31) || (iMask == 9))
						{
							ReadNodeContent(ref objAttach, objEntry);
						}
					}
				}

				// Table entries
				if (objAttach.AttachmentTable == null)
					objAttach.AttachmentTable = new DataTable();

				// dtMessage and objAttach.AttachmentTable are the same object, so columns added
				// through either name land in one table.
				dtMessage = objAttach.AttachmentTable;

				if (objAttach.OwnedBlobIndex != null)
				{
					foreach (KeyValuePair<long, PstFileIndex.OwnedBlob> objAllItem in objAttach.OwnedBlobIndex)
					{
						PstFileIndex.OwnedBlob objEachItem = objAllItem.Value;
						// Rows are built even when Notes was null; unlike BuildAttachmentTable, no
						// NID column is added.
						if ((((objAllItem.Key & 0x1F) == 0x05) || ((objAllItem.Key & 0x1F) == 0x09)))
						{


							// Recursion Level 0 
							PstFileIndex attachItems = objEachItem.Owner;

							string colName = string.Empty;
							string sVal = string.Empty;
							object attachValue = new object();
							DataRow dr = dtMessage.NewRow();
							DataColumn dc = new DataColumn();
							PstFileIndex.RecordLayout objHexRecordEntry = new PstFileIndex.RecordLayout();

							dc = new DataColumn();
							dr = dtMessage.NewRow();

							string columnName = string.Empty;

							foreach (object objSingle in attachItems.Tasks)
							{
								try
								{
									colName = string.Empty;
									sVal = string.Empty;
									objHexRecordEntry = (PstFileIndex.RecordLayout)objSingle;
									columnName = objHexRecordEntry.Height.ToString("X") + "_" + objHexRecordEntry.Depth.ToString("X");
									if ((objAttach.AttachmentTable.Columns.IndexOf(columnName) == -1) && objHexRecordEntry.Depth == 0x0D)
									{
										objAttach.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
									}
									else if (dtMessage.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth != 0x0102)
									{
										dtMessage.Columns.Add(columnName, typeof(String));
									}
									else if (dtMessage.Columns.IndexOf(columnName) == -1 && objHexRecordEntry.Depth == 0x0102)
									{
										dtMessage.Columns.Add(columnName, typeof(byte[]));
									}

									if (dtMessage.Columns.IndexOf(columnName) != -1)
									{
										if (objHexRecordEntry.Depth == 0x0102)
										{
											// The scanMode record step is not done here. The
											// owned-blob lookup and the getItemValue fallback
											// otherwise match the other readers.
											int iNID = objHexRecordEntry.Offset;
											PstFileIndex.OwnedBlob objVal = null;

											if (attachItems.OwnedBlobIndex != null && attachItems.OwnedBlobIndex.TryGetValue(iNID, out objVal))
											{
												if (objVal.Data != null)
													dr[columnName] = objVal.Data;
											}
											else
											{
												getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
												byte[] array = (byte[])attachValue;
												dr[columnName] = array;
											}
										}
										else
										{
											getItemValue(ref attachItems, ref objHexRecordEntry, ref attachValue);
											sVal = (string)attachValue;
											dr[columnName] = sVal;
										}
									}
								}
								catch (Exception ex)
								{
								}
							}
							// One row is added per qualifying blob key, whatever its cells hold.
							dtMessage.Rows.Add(dr);
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// Exceptions are logged and the method returns false.
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
				return false;
			}
		}


		#endregion DATA EXTRACTION HELPERS
	}
}
