/*
 * Groups a folder, a percentage-update flag, a GetParams object and a message count, so they can
 * be passed as a single argument.
 */
using TORTEZA.MailExaminerCommon;

namespace PrinoVex.Recovery.Email
{
    class ProcessItmParams
    {
        internal Folder m_objFolder;
        internal bool m_bUpdatePercentage;
        internal TORTEZA.MailExaminerCommon.GetParams m_oGetParams;
        internal int m_intMsgCnt;
        /// <summary>
        /// The constructor does not set this event; it stays null unless a caller assigns it.
        /// </summary>
        internal System.Threading.ManualResetEvent m_objDone;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal ProcessItmParams() { }

        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        internal ProcessItmParams(Folder p_objFolder, bool p_bUpdatePercentage, GetParams p_oGetParams, int p_intMsgCnt)
        {
            m_objFolder = p_objFolder;
            m_bUpdatePercentage = p_bUpdatePercentage;
            m_oGetParams = p_oGetParams;
            m_intMsgCnt = p_intMsgCnt;
        }
    } // class ProcessItmParams
} // namespace PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------
