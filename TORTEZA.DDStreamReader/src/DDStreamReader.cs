using System;
using System.IO;

namespace TORTEZA.DDStreamReader
{
    /// <summary>
    /// Reads a file that lies in a raw (.dd/.001) disk image: positions are taken from the
    /// file's start offset inside the image.
    /// </summary>
    public class DDStreamReader
    {
        private readonly FileStream m_objStream;
        private readonly long m_lBaseOffset;

        public DDStreamReader(string p_strImagePath, long p_lBaseOffset)
        {
            m_objStream = new FileStream(p_strImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            m_lBaseOffset = p_lBaseOffset;
        }

        /// <summary>Reads up to p_iCount bytes at p_lPosition (relative to the base offset); the buffer is cut to what was read.</summary>
        public void Read(out byte[] p_byData, long p_lPosition, int p_iCount)
        {
            p_byData = new byte[p_iCount];
            int l_iRead = 0;
            lock (m_objStream)
            {
                m_objStream.Seek(m_lBaseOffset + p_lPosition, SeekOrigin.Begin);
                int l_iLast;
                while (l_iRead < p_iCount && (l_iLast = m_objStream.Read(p_byData, l_iRead, p_iCount - l_iRead)) > 0)
                    l_iRead += l_iLast;
            }
            if (l_iRead < p_iCount)
                Array.Resize(ref p_byData, l_iRead);
        }
    }
}
