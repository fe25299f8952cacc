/*
 * Creates Printer writers for IWriterFactory; the parameter is ignored, and a constructor
 * exception returns null instead of propagating.
 */
using System;
using TORTEZA.Writer;

namespace PrinterWriter
{
    class PrinterWriterFactory:IWriterFactory
    {
        public override IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            Printer p_printer = null;

            try
            {
                p_printer = new Printer();
            }
            catch (Exception)
            {}
            return p_printer;
        }
    }
}
