using PrinoVex.OutlookReader;
using System.Threading;
namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Groups the state for one chunk-scanning task, so it can be passed as a single object to a
    /// worker that takes one argument.
    /// </summary>
    internal class ProcessChnkParams
    {
        internal threadParam m_thParamObj = null;
        internal byte[] m_byTmpBuffer = null;
        internal int m_iStart = 0;
        internal int m_iIncreament = 0;
        internal long m_lBufFileOff = 0;
        /// <summary>
        /// The worker signals this when the chunk is done; the waiting thread blocks on it.
        /// </summary>
        internal ManualResetEvent m_objDone = null;
        internal ProcessChnkParams(threadParam p_thParamObj, byte[] p_byTmpBuffer, int p_iStart, int p_iIncreament, long p_lBufFileOff, ManualResetEvent p_objDone)
        {
            m_thParamObj = p_thParamObj;
            m_byTmpBuffer = p_byTmpBuffer;
            m_iIncreament = p_iIncreament;
            m_iStart = p_iStart;
            m_lBufFileOff = p_lBufFileOff;
            m_objDone = p_objDone;
        }
        /// <summary>
        /// Leaves m_thParamObj null, so any code reading it from an instance built this way must
        /// handle null.
        /// </summary>
        internal ProcessChnkParams(byte[] p_byTmpBuffer, int p_iStart, int p_iIncreament, long p_lBufFileOff, ManualResetEvent p_objDone)
        {
            m_byTmpBuffer = p_byTmpBuffer;
            m_iIncreament = p_iIncreament;
            m_iStart = p_iStart;
            m_lBufFileOff = p_lBufFileOff;
            m_objDone = p_objDone;
        }
    }
    internal class IndexCols
    {
        public IndexCols()
        {
        }
    }
}
