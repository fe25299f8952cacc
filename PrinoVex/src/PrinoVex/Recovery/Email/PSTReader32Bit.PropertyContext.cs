/*
 * Reads table-shaped property data and single property values from the in-memory blocks of a
 * 32-bit PST index. LoadTableRows parses a header found through PageSize and collects column
 * descriptors into Attachments. It then finds the row data through Huffman.MaxCode and fills
 * Folders with one list of cells per row. LoadItemEntries reads the 8-byte entries at the block
 * slot chosen by Depth and Level into Tasks. getItemValue dispatches on an entry's type code to
 * readers that share ResolveItemLocation, which turns an entry's Offset into a block index
 * (Format), a byte start (Length), a size (Alignment) or an owned blob (Tag).
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using Microsoft.VisualBasic.CompilerServices;

using PrinoVex.Recovery.Email;

using Pst.Index;

namespace PrinoVex.Recovery.Email
{
	public partial class PSTReader32Bit : PSTReaderManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool LoadTableRows(ref PstFileIndex index)
		{
			int size = 0;
			int start = 0;
			int end = 0;
			int headerBlock = 0;
			int headerSlot = 0;
			int reference = 0;
			int refBlock = 0;
			int refSlot = 0;
			int rowCount = 0;
			int block = 0;
			int slot = 0;
			byte[] data = null;
			Stream stream = null;
			BinaryReader reader = null;
			Stream refStream = null;
			BinaryReader refReader = null;
			try
			{
				ArrayList rows;
				// Only this record count enables parsing. For any other value data stays null, and
				// the check after this block returns false.
				if (index.RecordCount == 31980)
				{
					block = 0;
					slot = 0;
					// PageSize is split into a block index and a slot index. The slot's entry in
					// that block's Children list is the byte offset of the header inside the
					// block's data.
					this.SplitHighLowBits(index.PageSize, ref block, ref slot);
					start = 0;
					end = 0;
					size = 0;
					if (block >= 0 && block < index.DataBlocks.Count && block < index.BlockMaps.Count)
					{
						if (slot >= 0 && slot < ((PstFileIndex.NodeRange)index.BlockMaps[block]).Children.Count)
						{
							data = (byte[])index.DataBlocks[block];
							stream = new MemoryStream(data);
							reader = new BinaryReader(stream);
							index.Huffman = new PstFileIndex.HuffmanTable();
							PstFileIndex.HuffmanTable header = index.Huffman;
							stream.Position = (long)((int)((PstFileIndex.NodeRange)index.BlockMaps[block]).Children[slot]);
							header.Kind = reader.ReadByte();
							header.Mode = reader.ReadByte();
							// Codes[2] limits which columns are kept, and Codes[3] is the row
							// width in bytes that cuts the row data into rows below.
							header.Codes = new short[]
							{
								reader.ReadInt16(),
								reader.ReadInt16(),
								reader.ReadInt16(),
								reader.ReadInt16()
							};
							header.Bits = reader.ReadInt32();
							header.MaxCode = reader.ReadInt32();
							header.MinCode = reader.ReadInt32();
							if (header.Kind != 124)
							{
								return false;
							}
							index.Attachments = new ArrayList();
							ArrayList columns = index.Attachments;
							// Mode is the column count. Each descriptor is 8 bytes: three Int16
							// values followed by two single bytes, read in that order.
							for (int i = 0; i < (int)header.Mode; i++)
							{
								PstFileIndex.GeometryRecord column;
								column = default(PstFileIndex.GeometryRecord);
								column.OriginX = reader.ReadInt16();
								column.OriginY = reader.ReadInt16();
								column.Scale = reader.ReadInt16();
								column.Opacity = reader.ReadByte();
								column.Shape = reader.ReadByte();
								// A column whose Scale, its byte offset inside a row, exceeds
								// Codes[2] is skipped and so produces no cells.
								if (column.Scale <= header.Codes[2])
								{
									columns.Add(column);
								}
							}
							// When Bits points outside the known blocks or slots, nothing is read
							// here, and the type check below sees PrimaryFlags as it already was.
							this.SplitHighLowBits(header.Bits, ref headerBlock, ref headerSlot);
							if (headerBlock >= 0 && headerBlock < index.DataBlocks.Count)
							{
								if (headerSlot >= 0 && headerSlot < ((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children.Count)
								{
									data = (byte[])index.DataBlocks[headerBlock];
									stream = new MemoryStream(data);
									reader = new BinaryReader(stream);
									stream.Position = (long)((int)((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children[headerSlot]);
									index.PrimaryFlags.Type = reader.ReadByte();
									index.PrimaryFlags.KeySize = reader.ReadByte();
									index.PrimaryFlags.EntrySize = reader.ReadByte();
									index.PrimaryFlags.IndexLevels = reader.ReadByte();
									index.PrimaryFlags.RootId = reader.ReadInt32();
								}
							}
							if (index.PrimaryFlags.Type != 181)
							{
								return false;
							}
							start = 0;
							end = 0;
							data = null;
							stream = null;
							reader = null;
							// A zero MaxCode means there is no row data. That counts as success,
							// and Folders is left as it was.
							if (index.Huffman.MaxCode == 0)
							{
								return true;
							}
							// The split writes straight into index.Depth and index.Level, so the
							// log message in the catch and LoadItemEntries both see this location.
							this.SplitHighLowBits(index.Huffman.MaxCode, ref index.Depth, ref index.Level);
							// An id with all five low bits set, such as 63 & 31 = 31, is looked up
							// in OwnedBlobIndex instead of the block maps. An id missing from that
							// index fails.
							if ((index.Huffman.MaxCode & 31) == 31)
							{
								PstFileIndex.OwnedBlob blob;
								if (index.OwnedBlobIndex.TryGetValue((long)index.Huffman.MaxCode, out blob))
								{
									data = blob.Data;
								}
								else
								{
									return false;
								}
							}
							else if (index.Depth >= 0 && index.Depth < index.DataBlocks.Count && index.Depth < index.BlockMaps.Count)
							{
								if (index.Level >= 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
								{
									size = 0;
									start = 0;
									end = 0;
									start = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
									// A slot's length is the distance to the next offset. For the
									// last slot, end stays 0, size goes negative and the method
									// returns false.
									if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
									{
										end = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];
									}
									size = end - start;
									if (size <= 0 || start + size > ((byte[])index.DataBlocks[index.Depth]).Length)
									{
										return false;
									}
									data = new byte[size];
									// The copy holds just this slot's bytes, so row offsets below
									// count from the start of the row data rather than from the
									// block.
									Array.Copy((Array)((byte[])index.DataBlocks[index.Depth]), start, (Array)data, 0, size);
								}
							}
							else
							{
								return false;
							}
						}
					}
				}
				if (data == null || data.Length == 0)
				{
					return false;
				}
				stream = new MemoryStream(data);
				reader = new BinaryReader(stream);
				// Integer division drops a trailing partial row: 130 bytes with a row width of 24
				// give 5 rows. A zero Codes[3] throws and is caught as false.
				rowCount = data.Length / (int)index.Huffman.Codes[3];
				index.Folders = new ArrayList();
				rows = index.Folders;
				for (int row = 0; row < rowCount; row++)
				{
					ArrayList cells = new ArrayList();
					foreach (PstFileIndex.GeometryRecord column in index.Attachments)
					{
						// Each cell is read at its column offset within the current row. For
						// example, Scale 8, row 2 and width 24 seek to byte 56.
						stream.Seek((long)((int)column.Scale + row * (int)index.Huffman.Codes[3]), SeekOrigin.Begin);
						PstFileIndex.BlockDescriptor cell;
						cell = default(PstFileIndex.BlockDescriptor);
						cell.Left = (int)column.OriginX;
						cell.Right = column.OriginY;
						cell.Payload = new byte[0];
						// A column with a zero size yields no cell, so a row can hold fewer cells
						// than there are columns.
						if (column.Opacity > 0)
						{
							// For these types, the cell's first 4 bytes are a reference. When it
							// resolves to a known block and slot, the payload is replaced by the
							// referenced bytes; otherwise the raw inline bytes stay.
							if (cell.Left == 13 || cell.Left == 30 || cell.Left == 31 || cell.Left == 72 || cell.Left == 258 || cell.Left == 4099 || cell.Left == 4102 || cell.Left == 4126 || cell.Left == 4354)
							{
								refBlock = 0;
								refSlot = 0;
								cell.Payload = reader.ReadBytes((int)column.Opacity);
								reference = BitConverter.ToInt32(cell.Payload, 0);
								this.SplitHighLowBits(reference, ref refBlock, ref refSlot);
								if (refBlock >= 0 && refBlock < index.DataBlocks.Count && refBlock < index.BlockMaps.Count)
								{
									refStream = new MemoryStream((byte[])index.DataBlocks[refBlock]);
									refReader = new BinaryReader(refStream);
									if (refSlot >= 0 && refSlot < ((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children.Count)
									{
										start = (int)((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children[refSlot];
										// Children holds the end offset after the last slot, so the
										// next offset exists for every slot of the block; only an id
										// past the last slot throws, through the catch below.
										end = (int)((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children[refSlot + 1];
										size = end - start;
										refStream.Seek((long)start, SeekOrigin.Begin);
										cell.Payload = refReader.ReadBytes(size);
									}
								}
							}
							else
							{
								if (cell.Left == 2 || cell.Left == 3 || cell.Left == 4 || cell.Left == 5 || cell.Left == 6 || cell.Left == 7 || cell.Left == 10 || cell.Left == 11 || cell.Left == 20 || cell.Left == 64)
								{
									cell.Payload = reader.ReadBytes((int)column.Opacity);
									// For these types, only a cell wider than 8 bytes is treated
									// as a reference. Cells of 8 bytes or fewer keep their inline
									// bytes as the payload.
									if (column.Opacity > 8)
									{
										refBlock = 0;
										refSlot = 0;
										reference = BitConverter.ToInt32(cell.Payload, 0);
										this.SplitHighLowBits(reference, ref refBlock, ref refSlot);
										if (refBlock >= 0 && refBlock < index.DataBlocks.Count && refBlock < index.BlockMaps.Count)
										{
											refStream = new MemoryStream((byte[])index.DataBlocks[refBlock]);
											refReader = new BinaryReader(refStream);
											if (refSlot >= 0 && refSlot < ((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children.Count)
											{
												start = (int)((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children[refSlot];
												end = (int)((PstFileIndex.NodeRange)index.BlockMaps[refBlock]).Children[refSlot + 1];
												size = end - start;
												refStream.Seek((long)start, SeekOrigin.Begin);
												cell.Payload = refReader.ReadBytes(size);
											}
										}
									}
								}
							}
							cells.Add(cell);
						}
					}
					rows.Add(cells);
				}
				return true;
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal("prop page btr index : " + index.Depth.ToString() + " type : " + index.Level.ToString() + " " + ex.Message);
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool LoadItemEntries(ref int itemType, ref PstFileIndex index)
		{
			int offset = 0;
			int entryCount = 0;
			int start = 0;
			int end = 0;
			byte[] array = null;
			Stream stream = null;
			BinaryReader binaryReader = null;
			bool result;
			try
			{
				if (index.Depth < 0 || index.Depth >= index.DataBlocks.Count || index.Depth >= index.BlockMaps.Count)
				{
					result = false;
				}
				else
				{
					if (index.Level > 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
					{
						array = (byte[])index.DataBlocks[index.Depth];
						stream = new MemoryStream(array);
						binaryReader = new BinaryReader(stream);
						entryCount = 0;
						start = 0;
						end = 0;
						stream.Position = (long)((int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level]);
						start = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
						// For the last slot, end stays 0, the count below goes negative and the
						// loop reads nothing.
						if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
						{
							end = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];
						}
						// For example, start 100 and end 164 give 64 bytes, which is 8 entries.
						entryCount = (end - start) / 8;
						index.Tasks = new ArrayList();
						itemType = 0;
						for (int i = 0; i < entryCount; i++)
						{
							start = 0;
							end = 0;
							PstFileIndex.RecordLayout value;
							value = default(PstFileIndex.RecordLayout);
							// Width records the entry's position in the list. The entry's bytes
							// are read as Int16 Height, Int16 Depth and Int32 Offset.
							value.Width = (short)(i & 65535);
							value.Height = (short)(binaryReader.ReadInt16() & 65535);
							value.Depth = (short)(binaryReader.ReadInt16() & 65535);
							// The mask widens the value to long and the cast returns the same 32
							// bits, so Offset is the raw Int32 as read.
							offset = (int)(binaryReader.ReadInt32() & 4294967295L);
							value.Offset = offset;
							index.Tasks.Add(value);
							if ((int)value.Height == 26)
							{
								this.ResolveItemType(ref itemType, ref index, ref value);
							}
						}
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal("prop page btr index : " + index.Depth.ToString() + " type : " + index.Level.ToString() + " " + ex.Message);
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void getItemValue(ref PstFileIndex p_contItemObj, ref PstFileIndex.RecordLayout p_data, ref object p_Value)
		{
			string valueText = string.Empty;
			p_Value = null;
			try
			{
				if ((int)p_data.Depth == 2)
				{
					p_Value = p_data.Offset.ToString();
				}
				else
				{
					if ((int)p_data.Depth == 3)
					{
						p_Value = p_data.Offset.ToString();
					}
					else
					{
						if ((int)p_data.Depth == 4)
						{
							this.ReadFloatValue(ref p_contItemObj, ref p_data, ref valueText);
							p_Value = valueText;
						}
						else
						{
							if ((int)p_data.Depth == 5)
							{
								this.ReadDoubleValue(ref p_contItemObj, ref p_data, ref valueText);
								p_Value = valueText;
							}
							else
							{
								if ((int)p_data.Depth == 6)
								{
									this.ReadInt64Value(ref p_contItemObj, ref p_data, ref valueText);
									p_Value = valueText;
								}
								else
								{
									if ((int)p_data.Depth == 7)
									{
										this.ReadDateTimeValue(ref p_contItemObj, ref p_data, ref valueText);
										p_Value = valueText;
									}
									else
									{
										if ((int)p_data.Depth == 10)
										{
											p_Value = p_data.Offset.ToString();
										}
										else
										{
											if ((int)p_data.Depth == 11)
											{
												// Only bit 0 counts: Offset 3 gives "true" and
												// Offset 2 gives "false".
												if ((p_data.Offset & 1) == 1)
												{
													valueText = "true";
												}
												else
												{
													valueText = "false";
												}
												p_Value = valueText;
											}
											else
											{
												if ((int)p_data.Depth == 20)
												{
													this.ReadUInt64Value(ref p_contItemObj, ref p_data, ref valueText);
													p_Value = valueText;
												}
												else
												{
													if ((int)p_data.Depth == 30)
													{
														this.ReadEncodedString(ref p_contItemObj, ref p_data, ref valueText);
														// TrimEnd with a one-element array of the default
														// char removes trailing NUL characters from the
														// string.
														valueText = valueText.TrimEnd(new char[1]);
														p_Value = valueText;
													}
													else
													{
														if ((int)p_data.Depth == 31)
														{
															this.ReadUnicodeString(ref p_contItemObj, ref p_data, ref valueText);
															valueText = valueText.TrimEnd(new char[1]);
															p_Value = valueText;
														}
														else
														{
															if ((int)p_data.Depth == 64)
															{
																this.GetDateTimeValue(ref p_contItemObj, ref p_data, ref valueText);
																p_Value = valueText;
															}
															else
															{
																if ((int)p_data.Depth == 72)
																{
																	this.ReadGuid(ref p_contItemObj, ref p_data, ref valueText);
																	p_Value = valueText;
																}
																else
																{
																	if ((int)p_data.Depth == 258 || (int)p_data.Depth == 13)
																	{
																		byte[] value = new byte[0];
																		this.ReadBytes(ref p_contItemObj, ref p_data, ref value);
																		p_Value = value;
																	}
																	else
																	{
																		if ((int)(p_data.Depth & 4096) == 4096)
																		{
																			this.GetMV(ref p_contItemObj, ref p_data, ref valueText);
																			valueText = valueText.TrimEnd(new char[1]);
																			p_Value = valueText;
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				string text = "Value of nodeIndex : " + p_data.Format.ToString();
				text = text + " dwsize : " + p_data.Length.ToString();
				text = text + " value : " + p_data.Offset.ToString("X16");
				PSTReaderManager.Logger.Fatal("In Catch block... getItemValue details : " + text + " " + ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
				p_Value = string.Empty;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResolveItemLocation(ref PstFileIndex index, ref PstFileIndex.RecordLayout property)
		{
			if ((property.Offset & 15) == 15)
			{
				PstFileIndex.OwnedBlob blob;
				blob = default(PstFileIndex.OwnedBlob);
				if (index.OwnedBlobIndex == null || !index.OwnedBlobIndex.TryGetValue((long)property.Offset, out blob))
				{
					return;
				}
				property.Alignment = 0;
				if (blob.Data != null)
				{
					property.Alignment = blob.Data.Length;
					property.Tag = blob.Data;
					return;
				}
			}
			else
			{
				if (property.Offset != 0L)
				{
					int block = -1;
					int slot = -1;
					int start = 0;
					int end = 0;
					this.SplitHighLowBits(property.Offset, ref block, ref slot);
					// When the block or slot is out of range, start and end stay 0, so Length and
					// Alignment both end up 0. Format is only set when the block index is valid.
					if (block >= 0 && block < index.BlockMaps.Count)
					{
						if (slot >= 0 && slot < ((PstFileIndex.NodeRange)index.BlockMaps[block]).Children.Count)
						{
							start = (int)((PstFileIndex.NodeRange)index.BlockMaps[block]).Children[slot];
							end = start;
							if (slot + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[block]).Children.Count)
							{
								end = (int)((PstFileIndex.NodeRange)index.BlockMaps[block]).Children[slot + 1];
							}
						}
						property.Format = (short)block;
					}
					property.Length = (long)start;
					if (end > start)
					{
						property.Alignment = end - start;
						return;
					}
					property.Alignment = 0;
					return;
				}
				else
				{
					property.Tag = null;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadFloatValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref string text)
		{
			try
			{
				float value = 0f;
				text = string.Empty;
				this.ResolveItemLocation(ref index, ref property);
				// The readers below share this check. A non-null Tag means the value sits in a
				// blob, so only untagged entries with a valid block and an offset that leaves room
				// for the value are read.
				if (property.Tag == null && (int)property.Format >= 0 && (int)property.Format < index.DataBlocks.Count && property.Length >= 0L && property.Length + 4L < (long)((byte[])index.DataBlocks[(int)property.Format]).Length)
				{
					value = BitConverter.ToSingle((byte[])index.DataBlocks[(int)property.Format], (int)property.Length);
				}
				text = value.ToString();
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadDoubleValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref string text)
		{
			try
			{
				double value = 0.0;
				text = string.Empty;
				this.ResolveItemLocation(ref index, ref property);
				if (property.Tag == null && (int)property.Format >= 0 && (int)property.Format < index.DataBlocks.Count && property.Length >= 0L && property.Length + 8L < (long)((byte[])index.DataBlocks[(int)property.Format]).Length)
				{
					value = BitConverter.ToDouble((byte[])index.DataBlocks[(int)property.Format], (int)property.Length);
				}
				text = value.ToString();
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadInt64Value(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref string text)
		{
			try
			{
				long number = 0L;
				this.ResolveItemLocation(ref index, ref property);
				if (property.Tag == null && (int)property.Format >= 0 && (int)property.Format < index.DataBlocks.Count && property.Length >= 0L && property.Length + 8L < (long)((byte[])index.DataBlocks[(int)property.Format]).Length)
				{
					number = BitConverter.ToInt64((byte[])index.DataBlocks[(int)property.Format], (int)property.Length);
				}
				text = number.ToString();
			}
			catch (Exception ex)
			{
				PSTReaderManager.Logger.Fatal(ex.Message);
				PSTReaderManager.Logger.Fatal(ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadDateTimeValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref string text)
		{
			long fileTime = 0L;
			this.ResolveItemLocation(ref index, ref property);
			if (property.Tag == null && (int)property.Format >= 0 && (int)property.Format < index.DataBlocks.Count && property.Length >= 0L && property.Length + 8L < (long)((byte[])index.DataBlocks[(int)property.Format]).Length)
			{
				fileTime = BitConverter.ToInt64((byte[])index.DataBlocks[(int)property.Format], (int)property.Length);
			}
			DateTime dateTime = DateTime.FromFileTime(fileTime);
			text = dateTime.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadUInt64Value(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref string text)
		{
			ulong number = 0uL;
			this.ResolveItemLocation(ref index, ref property);
			if (property.Tag == null && (int)property.Format >= 0 && (int)property.Format < index.DataBlocks.Count && property.Length >= 0L && property.Length + 8L < (long)((byte[])index.DataBlocks[(int)property.Format]).Length)
			{
				number = BitConverter.ToUInt64((byte[])index.DataBlocks[(int)property.Format], (int)property.Length);
			}
			text = number.ToString();
		}
	}
}
