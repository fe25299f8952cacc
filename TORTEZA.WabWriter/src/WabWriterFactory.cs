namespace TORTEZA.WabWriter
{
    #region NameSpaces Included
    using System;
    using TORTEZA.SysMessagingItems;
    using Writer;
    using Writer.SysWriterCommon;
    #endregion //End Of Section

    #region WabWriterFactory WabWriter Factory Class
    /// <summary>
    /// WabWriterFactory Factory Class is responsible to create writer object for WAB
    /// </summary>
    class WabWriterFactory : IWriterFactory
    {
        #region CreateInstance [IWriterFactory Override Implementation]
        /// <summary>
        /// Overriden method implementation of CreateInstance
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        /// <returns></returns>
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            //method name
            String methodName = "CreateInstance";

            //Create Instance of WabWriter
            WabWriter objWriter = null;

            // Any error from the constructor is logged, and the method then returns null, so
            // callers have to check the result.
            try
            {
                //Pass destination path  
                objWriter = new WabWriter(p_objCreateParam.p_strPath);
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("WabWriterFactory->" + methodName + " :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            finally
            {
                //Release all references
                p_objCreateParam = null;
            }

            return objWriter;

        }//End Of CreateInstance() [IWriterFactory Override Implementation]

        #endregion//End of CreateInstance section

    }//End Of class WabWriterFactory
    #endregion//End Of class WabWriterFactory
}
