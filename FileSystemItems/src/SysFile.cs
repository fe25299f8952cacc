using System;
using System.Collections.Generic;

namespace FileSystemItems
{
    /// <summary>
    /// A file carved from a disk image: the image ranges (start offsets and sizes) that hold its
    /// data, and the stream the image is read through (a DDStreamReader for copy-on-write images).
    /// </summary>
    [Serializable]
    public class SysFile
    {
        public List<long> Offsets = new List<long>();
        public List<long> Sizes = new List<long>();
        public object ReaderStream;
    }
}
