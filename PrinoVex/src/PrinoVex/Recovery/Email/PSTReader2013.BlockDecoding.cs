/*
 * Turns raw blocks of a PST-style file into decoded byte arrays and parses index pages out of
 * them. DetectBlockType reads a block's first eight bytes, or a strong-decoded four-byte probe, to
 * choose a numeric block type. ReadBlockData uses that type to pick plain, decompressed,
 * compressible-decoded or strong-decoded bytes, and AddBlockData appends the result to
 * fileIndex.DataBlocks for ReadHeapPage to parse. The leaf readers turn fixed-size index entries
 * into records, and the trailer scanners step back from a page end to check a trailer before
 * queuing a row. Caught exceptions make these methods return false, and most of them log the error
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Blocks.Extended;
using Pst.Index;
using PstBlocks;
using Records.Chunk;
using Records.FileBlock;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        #region Functions

        /// <summary>
        /// Parses one heap page from DataBlocks[index]: header of page-map offset, signature and user
        /// root, then the page map of allocation offsets. Returns true only when the map is
        /// self-consistent; the page range is appended to BlockMaps only on success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadHeapPage( int index, ref PstFileIndex fileIndex )
        {
int current = 0, previous = 0, pageMapOffset = 0, signature = 0, userRoot = 0, blockIndex = 0, itemIndex = 0, extraBlock = 0, extraItem = 0;
           byte[] data = null;
System.IO.Stream stream = null;
         System.IO.BinaryReader reader = null;
  try
{
// Checked before the cast so a bad index returns false instead of throwing.
var outOfRange = index < 0 || index >= fileIndex.DataBlocks.Count;
if( outOfRange )return false ;
data = (byte[])fileIndex.DataBlocks[ index ] ;
stream = new MemoryStream( data ) ;
reader = new BinaryReader( stream ) ;
// The header needs 8 bytes: two UInt16 values and one Int32. Null data never gets here, because
// the MemoryStream constructor throws first and the catch returns false.
bool tooShort = data != null && data.Length < 8;
if( tooShort )return false ;
PstFileIndex.NodeRange range ;
 range = new PstFileIndex.NodeRange() ;
// Casting the masked UInt16 to Int16 makes values of 0x8000 and above negative. For example,
// 0x8000 becomes -32768, and validStart then rejects it.
range.Right = ( Int16 )(reader.ReadUInt16() & 0xffff );
pageMapOffset = range.Right ;
signature = reader.ReadUInt16() & 0xffff ;
userRoot = reader.ReadInt32() ;
var validStart = range.Right >= 0 ;
// The count at Right must be readable. With a 100-byte page, Right may be at most 96.
var inBounds = validStart && range.Right < data.Length - 1 - 2 ;
if( inBounds )
{
stream.Seek( range.Right, SeekOrigin.Begin);
// Bottom is the count read at the page-map offset. The loop below reads Bottom + 1 offsets
// starting 4 bytes further on.
range.Bottom = ( Int16 )(reader.ReadInt16() & 0xffff );
}
			else{
return false ;
            }
range.Children = new System.Collections.ArrayList();
var hasRoom = range.Right + 4 < data.Length;
if( hasRoom )
{
stream.Seek( range.Right + 4, SeekOrigin.Begin );
  // The seeded 0 is the first boundary, so a complete map holds Bottom + 2 entries, which the
  // check after the loop requires.
  range.Children.Add(0); 
}
			else{
return false ;
            }
for( int position = 1 ; position < (range.Bottom + 2); position++ )
{
// Stops at the end of the page, leaving the map short. The count check then fails.
var atEnd = stream.Position + 2 > stream.Length;
if( atEnd )break ;
current = reader.ReadInt16() & 0xffff ;
var isFirst = position == 1;
if( isFirst )previous = current ;
var notPositive = current <= 0 ;
// An offset is kept only if it is positive, no larger than Right, and not below the previous one.
// The first offset is always kept. A skipped offset also makes the count check fail.
var pastEnd = notPositive || current > range.Right ;
var outOfOrder = pastEnd || previous > current ;
var accept = !outOfOrder || position == 1 ;
if( accept )
{
previous = current ;
range.Children.Add( current ) ;
}
}
var countMismatch = range.Children.Count != range.Bottom + 2 ;
if( countMismatch )return false ;
var notLast = range.Right != (int)range.Children[ range.Children.Count - 1 ] ;
// The last offset must equal Right or Right - 1. With Right = 200, a last offset of 200 or 199
// passes, and 198 fails.
var notAfterLast = notLast && range.Right != (int)range.Children[ range.Children.Count - 1 ] + 1 ;
if( notAfterLast )return false ;
// For this signature the user root is split into block and item parts. Only the block part is
// range-checked against DataBlocks. The 8-byte table header is read from this page at the item's
// map offset.
var isTable = signature == 0xbcec;
if( isTable )
{
fileIndex.HeaderSize = pageMapOffset;
fileIndex.RecordCount = signature;
fileIndex.PageSize = userRoot ;
SplitItemId( fileIndex.PageSize, ref blockIndex, ref itemIndex );
var blockValid = blockIndex >= 0 ;
var blockInRange = blockValid && blockIndex < fileIndex.DataBlocks.Count ;
if( blockInRange )
{
var itemValid = itemIndex >= 0 ;
var itemInRange = itemValid && itemIndex < range.Children.Count ;
if( itemInRange )
{
stream.Position = (int)range.Children[ itemIndex ];
fileIndex.PrimaryFlags.Type = reader.ReadByte() ;
fileIndex.PrimaryFlags.KeySize = reader.ReadByte() ;
fileIndex.PrimaryFlags.EntrySize = reader.ReadByte() ;
fileIndex.PrimaryFlags.IndexLevels = reader.ReadByte() ;
fileIndex.PrimaryFlags.RootId =  reader.ReadInt32() ;
}
}
// Checked even when the user root points outside DataBlocks or the map, so a header left unset from an
// earlier page decides the result in that case.
var badSignature = fileIndex.PrimaryFlags.Type != 0xB5 ;
// Only 0xB5 is accepted as the table header type. The RootId is then split into Depth and Level.
if( badSignature )return false ;
SplitItemId( fileIndex.PrimaryFlags.RootId, ref blockIndex, ref itemIndex );
fileIndex.Depth = blockIndex ;
fileIndex.Level = itemIndex ;
}
// The other table signature records the same header fields but reads no table header.
bool isNodeTable = signature == 0x7cec ;
if( isNodeTable )
{
fileIndex.HeaderSize = pageMapOffset ;
fileIndex.RecordCount = signature ;
fileIndex.PageSize = userRoot ;
extraBlock = 0 ;
extraItem = 0 ;
SplitItemId( userRoot , ref extraBlock, ref extraItem );
}
  // Only reached once every check above has passed.
  fileIndex.BlockMaps.Add( range );
return true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return false;
}
}

        /// <summary>
        /// Adds the block's bytes to DataBlocks only when ReadBlockData succeeds, so indexes into
        /// DataBlocks stay aligned with successfully read blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddBlockData( int blockType, ExtendedRecord record, ref PstFileIndex fileIndex )
        {
byte[] data = null ;
try
{
var failed = !ReadBlockData( blockType, record, ref data );
if( failed )return false ;
// ReadBlockData can succeed with an empty array when a size check fails, so an empty entry still
// takes a slot here.
fileIndex.DataBlocks.Add( data ) ;
return true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return false;
}
}

        /// <summary>
        /// Reads one block and decodes it according to blockType. Types 0 and 8 keep the plain
        /// bytes, 11 and 12 are decompressed, 1 and 9 go through compressible decoding, and 2 and
        /// 10 go through strong decoding. Any other type returns false without reading. After
        /// decoding, a length other than record.Kind gives an empty array, and the method still
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockData( int blockType, ExtendedRecord record, ref byte[ ] data )
        {
data = null ;
bool result = false ;
try
{
switch( blockType )
{
case 0 :
case 1 :
case 2 :
case 8 :
case 9 :
case 10 :
case 11 :
case 12 :
break;
default:
return result ;
}
// ReadData is given record.Offset2 and record.Kind. Every later branch works on the array it
// fills.
ReadData( record.Offset2, record.Kind, out data ) ;
var isPlain = blockType == 0;
var isTable = isPlain || blockType == 8;
if( isTable )
{
// When m_StrFileFormat is null or empty, none of these three cases apply and the plain bytes are
// kept as read.
var hasFormat = !string.IsNullOrEmpty( m_StrFileFormat ) ;
var otherFormat = hasFormat && !m_StrFileFormat.Equals( "March2012PST" );
var badSize = otherFormat && ( data == null || data.Length != record.Kind ) ;
var newFormat = hasFormat && m_StrFileFormat.Equals( "March2012PST" );
// 0x78 0x9C is the usual zlib stream header. Bytes that start with it are replaced by what
// ReadDecompressedBlock produces. Missing data in the March2012PST format is only logged.
var compressed = newFormat && ( data != null && data.Length > 2 && data[ 0 ] == 0x78 && data[ 1 ] == 0x9c );
var missing = newFormat && ( data == null || data.Length == 0 );
if( badSize )
{
data = new byte[ 0 ] ;
}
else if( compressed )
{
ReadDecompressedBlock( record, out data ) ;
}
else if( missing )
{
PSTReaderManager.Logger.Error( "BlockDATA block is null for offset" + record.Offset2.ToString( ) + " and size ->" + record.Kind.ToString( ) ) ;
}
}
var isPacked = blockType == 12;
var isDeflated = isPacked || blockType == 11;
if( isDeflated )
{
// For these types the bytes from ReadData are always replaced by the decompressed read.
ReadDecompressedBlock( record, out data ) ;
}
var isCompressible = blockType == 1;
var isCompressibleTable = isCompressible || blockType == 9;
if( isCompressibleTable )
{
// A failed decode returns false at once. A decoded block must be exactly record.Kind bytes long,
// or it becomes empty.
if( !DecryptCompressibleBlk( ref data, record.Kind ) )return false ;
var noData = data == null;
var wrongSize = noData || data.Length != record.Kind;
if( wrongSize )
{
data = new byte[ 0 ] ;
}
}
var isStrong = blockType == 2;
var isStrongTable = isStrong || blockType == 10;
if( isStrongTable )
{
// Strong decoding is keyed by record.BlockId. The same length rule applies afterwards.
if( !DecryptStrongBlk( record.BlockId, record.Kind, ref data ) )return false ;
var noData = data == null;
var wrongSize = noData || data.Length != record.Kind;
if( wrongSize )
{
data = new byte[ 0 ] ;
}
}
result = true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            result = false;
}
return result ;
}

        /// <summary>
        /// Reads record.Kind bytes (1 to 8192) straight from FilePath at record.Offset2 and decodes
        /// them in place with StrongTable. It returns a stream and reader over the result, and sets
        /// all three out values to null on failure. The file is opened for each call and closed in
        /// finally. If the file ends early, ReadBytes returns fewer bytes, indexing throws, and the
        /// catch returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadStrongBlock( ExtendedRecord record , out byte[] data, out System.IO.Stream stream, out System.IO.BinaryReader reader )
        {
System.IO.FileStream file = null ;
System.IO.BinaryReader fileReader = null ;
bool result = false ;
byte value ;
int position = 0 ;
int remaining = record.Kind ;
try
{
bool positive = remaining > 0;
bool withinLimit = positive && remaining <= 8192;
if( withinLimit )
{
file = new System.IO.FileStream( FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ) ;
fileReader = new System.IO.BinaryReader( file ) ;
file.Position = record.Offset2;
data = fileReader.ReadBytes( remaining ) ;
uint key = (uint)record.BlockId;
// The block id is cut to 32 bits and its high half is XORed into the low half. For example,
// 0x00010002 becomes 0x00010003.
key =  ( key ^ ( key >> 16 ) ) ;
// Each byte passes through three lookups at table offsets 0, 256 and 512, with the key's low and
// second bytes added or subtracted between them. The byte arithmetic wraps modulo 256, so each
// index stays within its 256-entry section.
while( ( remaining = remaining - 1 ) >= 0 )
{
value = data[position] ;
value += (byte) key;
value  = StrongTable[ value ] ;
value += (byte)( key >> 8 );
value  =  StrongTable[ value + 256 ] ;
value -= (byte) ( key >> 8 );
value  =  StrongTable[ value + 512 ] ;
value -= (byte) key;
data[position++] = value;
// The key advances by one for each byte, so the same input byte decodes differently at different
// positions.
++key;
}
stream = new System.IO.MemoryStream( data ) ;
reader = new System.IO.BinaryReader( stream ) ;
result = true ;
}
else
{
data = null ;
stream = null ;
reader = null ;
result = false ;
}
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            data = null;
            stream = null;
            reader = null;
            result = false;
}
finally
{
if( fileReader != null )fileReader.Close( ) ;
fileReader = null ;
if( file != null )file.Close( ) ;
file = null ;
}
return result ;
}

        /// <summary>
        /// Classifies a block by its first eight bytes: a UInt16 first, a UInt16 second and a
        /// UInt32 third. The tests run in a fixed order, and the first match wins. Data shorter
        /// than eight bytes throws on read, and the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DetectBlockType( ref int blockType, ref ExtendedRecord record )
        {
System.IO.FileStream file = null ;
System.IO.BinaryReader fileReader = null ;
int first = 0;
int second = 0;
uint third = 0;
System.IO.BinaryReader reader = null ;
System.IO.MemoryStream stream = null ;
byte[] data = null ;
bool found = false ;
try
{
ReadData( record.Offset2, record.Kind, out data ) ;
stream = new System.IO.MemoryStream( data ) ;
reader = new System.IO.BinaryReader( stream ) ;
first = reader.ReadUInt16( ) & 0xffff;
second = reader.ReadUInt16( ) & 0xffff;
third = reader.ReadUInt32( ) ;
// Type 4 needs first = 0x201, third in (8351780, 4292814920] and second in 1..0x202.
bool isExtended = 0x201 == first;
bool largeTotal = isExtended && third > 8351780u;
bool totalInRange = largeTotal && third <=  4292814920u ;
bool countInRange = totalInRange && ( second > 0 && second <= 0x202 ) ;
if( countInRange )
{
blockType = 4 ;
found = true ;
}
var notFound = !found;
// Type 3 needs first = 0x101, third in (0x2000, 8351780] and second in 1..0x3FD. The ranges for
// third do not overlap with those for type 4.
var isSimple = notFound && 0x101 == first ;
var simpleTotal = isSimple && third > 0x2000 ;
var simpleInRange = simpleTotal && third <=  8351780u ;
var simpleCount = simpleInRange && ( second > 0 && second <=  0x3FD ) ;
if( simpleCount )
{
blockType = 3 ;
found = true ;
}
var checkTable = !found;
// From here on the type is chosen only by matching the second word against fixed signatures. A
// block that matches one is never probed with strong decoding.
var isTable = checkTable && 0xbcec == second ;
if( isTable )
{
blockType = 0 ;
found = true ;
}
var checkCompressible = !found;
var isCompressible = checkCompressible && 0x93FF == second ;
if( isCompressible )
{
blockType = 1 ;
found = true ;
}
var checkNodeTable = !found;
var isNodeTable = checkNodeTable && 0x7cec == second ;
if( isNodeTable )
{
blockType = 8 ;
found = true ;
}
var checkCompressibleTable = !found;
var isCompressibleTable = checkCompressibleTable && 0x1CFF == second ;
if( isCompressibleTable )
{
blockType = 9 ;
found = true ;
}
var checkStrong = !found;
if( checkStrong )
{
   ExtendedRecord probe = new ExtendedRecord( ) ;
System.IO.Stream probeStream = null ;
System.IO.BinaryReader probeReader = null ;
byte[] probeData = null ;
probe.BlockId = record.BlockId ;
probe.Offset2 = record.Offset2 ;
// At most four bytes are decoded, which is enough to test the signature in bytes 2 and 3.
probe.Kind = record.Kind > 4 ? (ushort)4 : record.Kind ;
var decrypted = ReadStrongBlock( probe, out probeData, out probeStream, out probeReader );
var strongSignature = decrypted && 0xEC == probeData[ 2 ] ;
var isStrongTable = strongSignature && 0xBC == probeData[ 3 ] ;
if( isStrongTable )
{
blockType = 2 ;
found = true ;
}
var checkStrongNode = decrypted && !found;
var strongNodeSignature = checkStrongNode && 0xEC == probeData[ 2 ] ;
var isStrongNode = strongNodeSignature && 0x7c == probeData[ 3 ] ;
if( isStrongNode )
{
blockType = 10 ;
found = true ;
}
// Any block whose four-byte probe decodes but matches no signature becomes type 7, so this method
// returns true for it.
var isOther = decrypted && !found;
if( isOther )
{
blockType = 7 ;
                                    found = true;
}
}
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return found;
}
finally
{
if( fileReader != null )fileReader.Close( ) ;
fileReader = null ;
if( file != null )file.Close( ) ;
file = null ;
}
return found ;
}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckHeapPage()
        {
 return true ;
}

        /// <summary>
        /// Reads record.Kind bytes (1 to 8192) from FilePath at record.Offset2 and replaces each
        /// byte b with CompressibleTable[b]. The 4096-byte outer steps only split the walk over the
        /// whole array. Bounding by data.Length keeps a short read from overrunning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadCompressibleBlock( ExtendedRecord record , out byte[] data, out System.IO.Stream stream, out System.IO.BinaryReader reader )
        {
System.IO.FileStream file = null ;
System.IO.BinaryReader fileReader = null ;
bool result = false ;
int size = record.Kind ;
try
{
bool positive = size > 0;
bool withinLimit = positive && size <= 8192;
if( withinLimit )
{
file = new System.IO.FileStream( FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ) ;
fileReader = new System.IO.BinaryReader( file ) ;
file.Position = record.Offset2;
data = fileReader.ReadBytes( size ) ;
for( int pageStart = 0 ; pageStart < size  ; pageStart += 4096 )
{
for( int offset = 0 ; offset < 4096 && pageStart + offset < size && pageStart + offset < data.Length ; offset++ )
{
// A byte is never above 255, so the modulo leaves it unchanged.
int tableIndex = data[pageStart+offset] % 4096;
data[pageStart + offset] = CompressibleTable[tableIndex];
}
}
stream = new System.IO.MemoryStream( data ) ;
reader = new System.IO.BinaryReader( stream ) ;
result = true ;
}
else
{
data = null ;
stream = null ;
reader = null ;
result = false ;
}
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            data = null;
            stream = null;
            reader = null;
            result = false;
}
finally
{
if( fileReader != null )fileReader.Close( ) ;
fileReader = null ;
if( file != null )file.Close( ) ;
file = null ;
}
return result ;
}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckBlockPage()
        {
return true ;
}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckNodePage()
        {
return true ;
}

        /// <summary>
        /// Always reads 126 entries of 32 bytes each (4032 bytes) from the reader's current
        /// position, whatever p_DNode.Length is. Length is only checked to be within 0..126. If the
        /// stream ends early, the method returns false, but entries already stored stay stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool readDescLeafNode( BlockHeader p_DNode, System.IO.BinaryReader p_binReader )
        {
 ExtendedBlockHeader entry ;
bool hasReader = p_binReader != null;
var positive = hasReader && p_DNode.Length >= 0 ;
bool valid = positive && p_DNode.Length <= 126;
if( !valid )
{
PSTReaderManager.Logger.Fatal( "some error in readDescLeafNode"  ) ;
return false ;
}
try
{
for( int i = 0 ; i < 126 ; i++ )
{
 entry = new ExtendedBlockHeader( ) ;
entry.Checksum = p_binReader.ReadInt64( ) ;
entry.FirstId = p_binReader.ReadInt64( ) ;
entry.LastId = p_binReader.ReadInt64( ) ;
entry.Version = p_binReader.ReadInt32( ) ;
p_binReader.BaseStream.Position += 4;
entry.Items = null ;
// The mask clears the sign bit and the lowest bit. For example, an id ending in 0x07 becomes one
// ending in 0x06.
entry.FirstId = entry.FirstId & 0x7FFFFFFFFFFFFFFE ;
entry.LastId = entry.LastId & 0x7FFFFFFFFFFFFFFE ;
// Entries failing these minimums are skipped without stopping the loop. Their 32 bytes have
// already been read, so the next entry stays aligned.
var validChecksum = entry.Checksum >= 33;
var validFirst = validChecksum && entry.FirstId >= 4 ;
var validLast = validFirst && entry.LastId >= 0 ;
bool validEntry = validLast && entry.Version >= 0;
if( !validEntry )continue ;
// Kept entries are keyed by Checksum.
StoreRecord( entry.Checksum, entry ) ;
}
return true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return false;
}
}

        /// <summary>
        /// Works like the reader-based overload, but reads exactly p_DNode.Length entries from
        /// p_DNode.Data. shRecCnt must be positive, and only that is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool readDescLeafNode( BlockHeader p_DNode, int shRecCnt )
        {
 ExtendedBlockHeader entry ;
System.IO.MemoryStream stream = null ;
System.IO.BinaryReader reader = null ;
bool hasRecords = shRecCnt > 0;
var positive = hasRecords && p_DNode.Length >= 0 ;
var withinLimit = positive && p_DNode.Length <= 126 ;
var hasData = withinLimit && p_DNode.Data != null ;
bool valid = hasData && p_DNode.Data.Length > 0;
if( !valid )
{
PSTReaderManager.Logger.Fatal( "some error in readDescLeafNode"  ) ;
return false ;
}
try
{
stream = new System.IO.MemoryStream( p_DNode.Data) ;
reader = new System.IO.BinaryReader( stream ) ;
for( int i = 0 ; i < p_DNode.Length ; i++ )
{
 entry = new ExtendedBlockHeader( ) ;
entry.Checksum = reader.ReadInt64( ) ;
entry.FirstId = reader.ReadInt64( ) ;
entry.LastId = reader.ReadInt64( ) ;
entry.Version = reader.ReadInt32( ) ;
reader.BaseStream.Position += 4;
entry.Items = null ;
entry.FirstId = entry.FirstId & 0x7FFFFFFFFFFFFFFE ;
entry.LastId = entry.LastId & 0x7FFFFFFFFFFFFFFE ;
var validChecksum = entry.Checksum >= 33;
var validFirst = validChecksum && entry.FirstId >= 4 ;
var validLast = validFirst && entry.LastId >= 0 ;
bool validEntry = validLast && entry.Version >= 0;
if( !validEntry )continue ;
StoreRecord( entry.Checksum, entry ) ;
}
return true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return false;
}
}

        /// <summary>
        /// Reads up to page.EntryCount entries (0 to 20) of 18 bytes each: BlockId, Offset2 and a
        /// UInt16 size. The reader must already be positioned at the first entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockLeafNode( Dictionary< long, ExtendedRecord> records, ChunkHeader page, System.IO.BinaryReader reader )
        {
ExtendedRecord  record;
bool hasRecords = records != null;
var hasReader = hasRecords && reader != null;
var positive = hasReader && page.EntryCount >= 0;
bool valid = positive && page.EntryCount <=  20;
if( !valid )
{
PSTReaderManager.Logger.Fatal( "some error in readBlkBTLeafNode"  ) ;
return false ;
}
try
{
for( int i = 0 ; i < 20; i++ )
{
var done = !( i < page.EntryCount );
if( done )
{
break;
}
 record = new ExtendedRecord( ) ;
record.BlockId = reader.ReadInt64( ) ;
record.Offset2 = reader.ReadInt64( ) ;
record.Kind = reader.ReadUInt16( ) ;
record.Children = null ;
// A skipped entry has already been read in full, so the following entries stay aligned.
var pastEnd = !( record.Offset2 < fileSize );
if( pastEnd )
continue ;
// Kept entries need BlockId >= 4, Offset2 >= 18432 and a size from 4 to 8192.
var validId = record.BlockId >= 4;
var validOffset = validId && record.Offset2 >= 18432 ;
var minSize = validOffset && record.Kind >= 4 ;
var validSize = minSize && record.Kind <= 8192;
if( !validSize )continue;
ExtendedRecord existing;
bool known = records.TryGetValue( record.BlockId, out existing );
// The first record seen for a BlockId stays in the dictionary. Later locations for the same id go
// into its Children list unless that offset and size are already present there or on the record
// itself.
if( known)
{
bool duplicate = false ;
if( existing.Offset2 == record.Offset2 && existing.Kind == record.Kind )
{
duplicate = true ;
}
var checkChildren = !duplicate && existing.Children != null ;
if( checkChildren)
{
foreach(ExtendedRecord child in existing.Children )
{
if( child.Offset2 == record.Offset2 && child.Kind == record.Kind )
{
duplicate = true ;
break ;
}
}
}
var isNew = !duplicate;
if( isNew )
{
var noChildren = existing.Children == null;
if( noChildren )existing.Children = new System.Collections.ArrayList( ) ;
existing.Children.Add( record ) ;
}
}
else
{
records.Add( record.BlockId, record ) ;
}
}
return true ;
}
catch( Exception x )
{
            PSTReaderManager.Logger.Fatal( x.Message);
            PSTReaderManager.Logger.Fatal(x.StackTrace);
            return false;
}
}

        /// <summary>
        /// Steps back 18 bytes and reads a 10-byte trailer: a count of 1 to 126, a maximum of
        /// exactly 126, an entry size of 0x20, a level of 0 and a zero Int32. Only when scanMode is
        /// 0 does it queue the page through AddPendingPage. The reader's position is restored
        /// afterwards, unless an exception skips the restore.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanDescLeafTrailer( ref System.IO.BinaryReader reader, long pageOffset )
        {
 bool result = false ;
bool noReader = reader == null;
if( noReader)return result ;
long savedPosition = reader.BaseStream.Position ;
try
{
 short dt = 0, lt = 0, padtyp = 0, padsz = 0;
 int unk = 0;
 short bCryptt = 126;
 short indt = 0x20;
reader.BaseStream.Position -= 18;
dt = reader.ReadInt16( ) ;
var positive = dt > 0 ;
var withinMax = positive && dt <= bCryptt ;
if( withinMax)
{
lt = reader.ReadInt16( ) ;
var isMax = lt == bCryptt;
if( isMax )
{
padtyp = reader.ReadByte( ) ;
var isEntrySize = padtyp == indt;
if( isEntrySize )
{
padsz = reader.ReadByte( ) ;
var isLeaf = padsz == 0;
if( isLeaf )
{
unk = reader.ReadInt32( ) ;
var noPadding = unk == 0;
if( noPadding )
{
var fullScan = scanMode == 0;
// After the trailer the reader is 8 bytes before the saved position. The further 4066-byte step in
// AddPendingPage puts the first id 4074 bytes before it.
if( fullScan )AddPendingPage( reader, pageOffset, dt, padtyp, padsz,  4066 ) ;
}
}
}
else
{
 result = false ;
}
}
else
{
 result = false ;
}
}
else
{
 result = false ;
}
reader.BaseStream.Position = savedPosition;
}
catch( Exception x )
{
}
return result ;
}

        /// <summary>
        /// Steps back 4074 bytes, copies the next 4096 bytes into their own stream, and parses them
        /// with the reader-based readDescLeafNode. That overload reads 126 entries regardless of
        /// the count set in the header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadDescLeafPage( System.IO.BinaryReader reader, long pageOffset, int count, int entrySize, int flags )
{
bool result = false;
try
{
long back = (long)4090 - 16;
reader.BaseStream.Position -= back;
byte[] page = reader.ReadBytes( 4096 );
System.IO.MemoryStream pageStream = new  System.IO.MemoryStream( page );
System.IO.BinaryReader pageReader = new System.IO.BinaryReader( pageStream );
BlockHeader header;
 header = new BlockHeader( );
header.Flags = flags;
header.Length = count;
header.Entries = new System.Collections.ArrayList( );
result = readDescLeafNode(header, pageReader );
}
catch( Exception x )
{
}
return result ;
}

        /// <summary>
        /// Moves the shared reader back by trailerOffset, reads the first id there, and queues a
        /// row for the page that starts 4072 bytes before pageOffset. The reader is left after that
        /// Int64.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddPendingPage( System.IO.BinaryReader reader, long pageOffset, int count, int entrySize, int level, int trailerOffset )
{
 bool result = false;
try
{
long back = trailerOffset;
reader.BaseStream.Position -= back;
long firstId = reader.ReadInt64( );
long pageStart = pageOffset - 4072;
result = AddPendingRow( pageStart, firstId, (short)count );
}
catch(Exception x)
{
}
return result ;
}

        /// <summary>
        /// Steps back 18 bytes and reads a count, a maximum, an entry size and a level. It accepts
        /// a leaf page with a count of 1 to 169, a maximum of 169 and 24-byte entries. From it, the
        /// method takes the first and last ids and passes them to AddLeafRow when they are positive
        /// and ordered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanBlockLeafTrailer( ref System.IO.BinaryReader reader, long pageOffset )
{
 bool result = false ;
bool noReader = reader == null;
if(noReader)
 return result ;
 long savedPosition = reader.BaseStream.Position ;
try
{
short  dt;
short  lt;
short  maxt;
short  psz = 24 ;
short  bHeadt;
short  rgtbl ;
short  padsz;
short  padtyp;
dt = 4062;
lt = 0 ;
maxt = 0 ;
bHeadt = 0;
padtyp = 0;
padsz = 0;
rgtbl = 169 ;
reader.BaseStream.Position -= 18;
lt = reader.ReadInt16( ) ;
maxt = reader.ReadInt16( ) ;
padsz = reader.ReadByte( ) ;
padtyp = reader.ReadByte( ) ;
var positive = lt > 0;
var withinMax = positive && lt <= rgtbl ;
var isMax = withinMax && maxt == rgtbl ;
var isEntrySize = isMax && padsz == psz ;
var isLeaf = isEntrySize && padtyp == 0 ;
bool valid = isLeaf && bHeadt == 0 ;
if( valid)
{
// The 6 bytes read leave the reader 12 bytes before the saved position. Stepping back 4062 more
// reaches the first entry, or position 0 if the stream is shorter.
var beforeStart = dt > reader.BaseStream.Position;
if( beforeStart )
reader.BaseStream.Position = 0 ;
else
reader.BaseStream.Position -= dt ;
long firstId = reader.ReadInt64( ) ;
// After the 8-byte first id this skips to the start of the last entry, 24 × (count - 1) bytes from
// the first. With count 3 the last id is read 48 bytes past the first entry.
reader.BaseStream.Position += padsz * lt - ( padsz + 8 );
long lastId = reader.ReadInt64( );
long pageStart = pageOffset - 4072;
var positiveId = firstId > 0;
var ordered = positiveId && firstId <= lastId ;
if( ordered )AddLeafRow( pageStart, firstId, lastId, lt ) ;
}
reader.BaseStream.Position = savedPosition;
}
catch( Exception x )
{
PSTReaderManager.Logger.Fatal(x.Message);
PSTReaderManager.Logger.Fatal(x.StackTrace);
}
return result ;
}
        #endregion Functions
    }
}
