/*
 * Creates TxtWriter instances for the writer framework, logging any constructor exception and
 * returning null in its place.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using System;


namespace TxtWriter
{
    public class TxtWriterFactory : IWriterFactory
    {
        public const string CLASS_NAME = "TxtWriterFactory";
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            const string METHOD_NAME = "CreateInstance";
            TxtWriter objmltoTxt = null;

            try
            {
                objmltoTxt = new TxtWriter(p_objCreateParam);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("TxtWriterFactory->" + METHOD_NAME + "::" + ex.Message);
                Message.m_objLogger.Error("TxtWriterFactory->" + METHOD_NAME + "::" + ex.StackTrace);
            }
            // Null here means construction failed, for example because the create params were
            // null; callers must check for it before use.
            return objmltoTxt;
        }
    }
}
