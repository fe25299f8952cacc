/*
 * Defines an exception that holds its own message text and numeric code, exposed through
 * WriterMessage and ErrorCode. The text comes either straight from the caller or from a
 * LANTAVIAErrorCode value mapped in the constructor.
 */
using System;

namespace ZalteNo
{
    class ZalteNoException : Exception
    {
        private string f_Message;
        private int f_ErrorCode;

        public string WriterMessage
        {
            get { return f_Message; }
        }

        public int ErrorCode
        {
            get { return f_ErrorCode; }
        }

        /// <summary>
        /// With only text given, ErrorCode stays at its default of 0.
        /// </summary>
        internal ZalteNoException(string p_Message)
        {
            f_Message = p_Message;
        }

        internal ZalteNoException(LANTAVIAErrorCode p_objErrorCode)
        {
            // Each listed value sets a fixed text and code; for example, PathNull gives code 1.
            // Any other value leaves the message null and the code 0.
            switch (p_objErrorCode)
            {
                case LANTAVIAErrorCode.ObjectNull:
                    f_Message = "Object is Null";
                    f_ErrorCode = 2;
                    break;

                case LANTAVIAErrorCode.FileNotSaved:
                    f_Message = "File Not Saved";
                    f_ErrorCode = 3;
                    break;
                
                case LANTAVIAErrorCode.PathNull:
                    f_Message = "Path is Null";
                    f_ErrorCode = 1;
                    break;
            }
        }
    }
}
