/*
 * Builds PST/OST readers for four `CreateInstance` entry points, each of which packs its arguments
 * into a `GenerateInstanceParams` and passes it to `GenerateInstance`. `GenerateInstance` picks
 * one of three routes by which fields are filled. If source, type and destination are all present,
 * a fixed reader class is chosen by type. If only source and destination are present,
 * `PSTReaderManager.CreateReader` chooses the reader. Otherwise the reader is rebuilt from a
 * serialised file named in `DeSerialiseParams`, and only this route also stores it in the params'
 * `Reader` field, which the deserialising overloads read. Exceptions are logged as fatal through
 * the shared static logger and not rethrown, so callers may receive null.
 */
using Cryptography.Loader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using log4net;
using System;
using System.IO;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Implements `IReaderFactory2` by turning path, type and key arguments into a
    /// `PSTReaderManager`-based reader, while `IsEnabled` and one static logger are shared by all
    /// of its creation methods.
    /// </summary>
    public class OSTReaderFactory : TORTEZA.Reader.Reader2.IReaderFactory2
    {
        /// <summary>
        /// One logger shared by every instance, named from a resource string looked up by number;
        /// each catch block writes the exception message and then its stack trace to it at Fatal
        /// level.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger(CryptoLoader.DecodeResourceString(12824));
        /// <summary>
        /// Set to true by each entry point before `GenerateInstance` runs, and passed to
        /// `PSTReaderManager.CreateReader` on the detection route.
        /// </summary>
        internal bool IsEnabled;
        #region CreateInstanceFunctions

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="p_strPath">Source path from where the file needs to read</param>
        /// <param name="p_strFileType">Type of the file (.pst, .ost)</param>
        /// <param name="p_strDestFolderPath">Destination path where the temperary stroage happens</param>
        /// <param name="p_strkey">Licencing key</param>
        /// <returns> IReader </returns>
        public override TORTEZA.Reader.IReader CreateInstance(string p_strPath, string p_strFileType
                                                         , string p_strDestFolderPath, string p_strkey )
        {
            TORTEZA.Reader.IReader objIReader = null;
            IsEnabled = true;
            PSTReaderManager objReader = null;
            GenerateInstanceParams objParams = null;
            try
            {
                 // With source, type and destination all non-empty, `GenerateInstance` uses the
                 // explicit-type switch, so type "pst_6" yields a `PSTReader64Bit`. An empty type
                 // falls through to `CreateReader` detection instead.
                 objParams= new GenerateInstanceParams();
                objParams.SourcePath= p_strPath;
                objParams.FileType = p_strFileType;
                objParams.DestinationFolderPath = p_strDestFolderPath;
                objParams.Key = p_strkey;
                 objReader = GenerateInstance(ref objParams);

                objIReader = objReader;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so `objIReader` stays null and null is
                // returned.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            finally
            {
                // Clearing the locals does not affect `objIReader`, which already holds the reader
                // reference being returned.
                objReader = null;
                objParams = null;
            }

            return objIReader;
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="p_strPath">The source path from where the file needs to read.</param>
        /// <param name="p_strDestFolderPath">Destination path where the temperary storage stores.</param>
        /// <param name="p_strkey">Licencing key.</param>
        /// <returns> IReader </returns>
        public override TORTEZA.Reader.IReader CreateInstance(string p_strPath, string p_strDestFolderPath, string p_strkey)
        {
            TORTEZA.Reader.IReader objIReader = null;
            IsEnabled = true;
            PSTReaderManager objReader = null;
            GenerateInstanceParams objParams= null;
            try
            {
                // `FileType` keeps the empty default from the constructor, so with both paths set
                // `GenerateInstance` takes the `CreateReader` route. If either path is empty, it
                // reaches the deserialise route with no `DeSerialiseParams`; the resulting
                // exception is logged, and null is returned.
                objParams = new GenerateInstanceParams();
                objParams.SourcePath = p_strPath;
                objParams.DestinationFolderPath = p_strDestFolderPath;
                objParams.Key = p_strkey;
                objReader = GenerateInstance(ref objParams);

                objIReader = objReader;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            finally
            {
                objReader = null;
                objParams = null;
            }

            return objIReader;
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="p_objDeSerialiseParams">The p_obj de serialise parameters.</param>
        /// <param name="p_strkey">Licencing key.</param>
        /// <returns> IReader </returns>
        public override TORTEZA.Reader.IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strkey)
        {
            TORTEZA.Reader.IReader objIReader = null;
            PSTReaderManager objReader = null;
            GenerateInstanceParams objParams = null;

            IsEnabled = true;
            try
            {
                // `SourcePath` stays empty, which makes `GenerateInstance` skip both path-based
                // routes and rebuild the reader from `m_strDeserialiseFilePath`.
                objParams = new GenerateInstanceParams();
                objParams.m_objDeSerialiseParams = p_objDeSerialiseParams;
                objParams.DestinationFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
                objParams.Key = p_strkey;
                 objReader = GenerateInstance(ref objParams);

                // On the deserialise route the reader comes back through the `Reader` field, so
                // that field is read rather than the return value.
                objIReader = objParams.Reader;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            finally
            {
                objReader = null;
                objParams = null;
            }

            return objIReader;
        }

        public override TORTEZA.Reader.Reader2.IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            IReader2 objIReader=null;
            IsEnabled = true;
            GenerateInstanceParams objParams = null;
            PSTReaderManager objReader = null;

            try
            {
                objParams = new GenerateInstanceParams();
                objParams.Key = p_strkey;
                //if deserilisedpath is empty
                if(String.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
                {
                    // `CreateParams` is only consumed when `FileType` is empty and the
                    // `CreateReader` route is taken.
                    objParams.CreateParams = p_objCreateInstanceParams;
                    objParams.SourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    objParams.DestinationFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
                    objParams.FileType = p_objCreateInstanceParams.m_strFileType;

                   objReader = GenerateInstance(ref objParams);
                    objIReader = objReader;
                }
                else
                {
                    // The `objParams` path fields stay empty here, forcing the deserialise route.
                    // The reader's destination is then taken from
                    // `objDsParams.m_strDestinationPath`, because
                    // `objParams.DestinationFolderPath` is empty.
                    DeSerialiseParams objDsParams=new DeSerialiseParams();
                    objDsParams.m_strSourcePath =p_objCreateInstanceParams.m_strSourcePath;
                    objDsParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
                    objDsParams.m_strType = p_objCreateInstanceParams.m_strFileType;
                    objDsParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                    objParams.m_objDeSerialiseParams = objDsParams;
                     objReader = GenerateInstance(ref objParams);
                    objIReader = objParams.Reader;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            finally
            {
                objParams = null;
                objReader = null;
            }

            return objIReader;
        }

        public override object InitialiseSession()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Generates the instance.
        /// </summary>
        /// <param name="p_objParams">The p_obj parameters.</param>
        /// <returns>Returns the intance of reader.</returns>
        public PSTReaderManager GenerateInstance(ref GenerateInstanceParams p_objParams)
        {
            PSTReaderManager objPSTDecompression = null;
            IsEnabled = true;
            IReader2 objReader = null;
            try
            {
                //ccheck if path filetype ,folderpath given then 
                if (!String.IsNullOrEmpty(p_objParams.SourcePath) &&
                    !String.IsNullOrEmpty(p_objParams.FileType) &&
                    !String.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                {
                    // Maps "pst" to `PSTReader32Bit`, "pst_6" to `PSTReader64Bit` and "pst_9" to
                    // `PSTReader2013`. Any other type, "ost" included, matches no case and leaves
                    // the result null.
                    switch (p_objParams.FileType)
                    {
                        //pst
                        case "pst":
                            objPSTDecompression = new PSTReader32Bit(true, p_objParams.DestinationFolderPath, p_objParams.Key);

                            objPSTDecompression.FilePath = p_objParams.SourcePath;
                            // `FileInfo.Length` throws `FileNotFoundException` for a missing file.
                            // The catch below logs it, and the reader already constructed is still
                            // returned with `FilePath` set but no size.
                            objPSTDecompression.fileSize = new System.IO.FileInfo(p_objParams.SourcePath).Length;
                            break;
                        case "pst_6":
                            objPSTDecompression = new PSTReader64Bit(true, p_objParams.DestinationFolderPath, p_objParams.Key);
                            objPSTDecompression.FilePath = p_objParams.SourcePath;
                            objPSTDecompression.fileSize = new System.IO.FileInfo(p_objParams.SourcePath).Length;
                            break;
                        case "pst_9":
                            objPSTDecompression = new PSTReader2013(true, p_objParams.DestinationFolderPath, p_objParams.Key);
                            objPSTDecompression.FilePath = p_objParams.SourcePath;
                            objPSTDecompression.fileSize = new System.IO.FileInfo(p_objParams.SourcePath).Length;
                            break;
                    }
                }

                else if (!String.IsNullOrEmpty(p_objParams.SourcePath) && !String.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                {
                    // `FilePath` is assigned only when `CreateReader` reports success. Whatever it
                    // placed in the out variable is returned either way.
                    if (PSTReaderManager.CreateReader(p_objParams.SourcePath
                                                                 , out objPSTDecompression, IsEnabled
                                                                 , p_objParams.DestinationFolderPath, p_objParams.Key
                                                                 ,p_objParams.CreateParams))                                                                
                        objPSTDecompression.FilePath = p_objParams.SourcePath;

                }
                else
                {
                    // Passed as the first constructor argument to every reader built on the
                    // deserialise route, matching the literal true used in the first switch.
                    bool isOST = true;
                    // Nothing is built when no serialised file path is given, and the method
                    // returns null. A null `m_objDeSerialiseParams` throws here and is logged.
                    if (!String.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))
                    {
                        if (!String.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strDestinationPath)
                            && !String.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strSourcePath)
                            && !String.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strType))
                        {
                            string strFilePath = p_objParams.m_objDeSerialiseParams.m_strType;
                            string comPSTPath = p_objParams.m_objDeSerialiseParams.m_strDestinationPath;
                            // Here "ost" maps to `PSTReader64Bit` and "pst" to `PSTReader32Bit`,
                            // and the source path from `DeSerialiseParams` becomes `FilePath`.
                            switch (strFilePath)
                            {
                                case "pst":
                                    objPSTDecompression = new PSTReader32Bit(isOST, comPSTPath, p_objParams.Key);
                                    objPSTDecompression.FilePath = p_objParams.m_objDeSerialiseParams.m_strSourcePath;
                                    objReader = objPSTDecompression;
                                    break;
                                case "ost":
                                    objPSTDecompression = new PSTReader64Bit(isOST, comPSTPath, p_objParams.Key);
                                    objPSTDecompression.FilePath = p_objParams.m_objDeSerialiseParams.m_strSourcePath;

                                    objReader = objPSTDecompression;
                                    break;
                                case "pst_9":
                                    // This case receives `p_objParams.DestinationFolderPath`,
                                    // which is empty when the caller set only the
                                    // `DeSerialiseParams` destination. The destination is assigned
                                    // again after deserialising.
                                    objPSTDecompression = new PSTReader2013(isOST, p_objParams.DestinationFolderPath, p_objParams.Key);
                                    objPSTDecompression.FilePath = p_objParams.m_objDeSerialiseParams.m_strSourcePath;

                                    objReader = objPSTDecompression;
                                    break;
                            }

                        }
                        else if (!string.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strDeserialiseFilePath)
                                  && !string.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strType))
                        {
                            // Reached when the source or destination is missing but a type is
                            // given. "pst" and "ost" readers are built with the two-argument
                            // constructors, and `FilePath` is not assigned.
                            string strPstType = p_objParams.m_objDeSerialiseParams.m_strType;
                            switch (strPstType)
                            {
                                case "pst":
                                    objPSTDecompression = new PSTReader32Bit(isOST, p_objParams.Key);
                                    objReader = objPSTDecompression;
                                    break;
                                case "ost":
                                    objPSTDecompression = new PSTReader64Bit(isOST, p_objParams.Key);
                                    objReader = objPSTDecompression;
                                    break;
                                case "pst_9":
                                    objPSTDecompression = new PSTReader2013(isOST, p_objParams.DestinationFolderPath, p_objParams.Key);
                                    objReader = objPSTDecompression;
                                    break;
                            }
                        }
                        // `DeSerialize` restores the reader's state from the serialised file. It
                        // runs before the destination assignment below, so that assignment is
                        // applied after the restore.
                        if (objReader != null)
                            ((IReader)objReader).DeSerialize(p_objParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);
                        // The destination from `GenerateInstanceParams` takes precedence over the
                        // one inside `DeSerialiseParams`; the latter is used only when the former
                        // is empty.
                        if (!String.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            ((IReader)objReader).m_strDestFolderPath = p_objParams.DestinationFolderPath;
                        else if (!String.IsNullOrEmpty(p_objParams.m_objDeSerialiseParams.m_strDestinationPath))
                            ((IReader)objReader).m_strDestFolderPath = p_objParams.m_objDeSerialiseParams.m_strDestinationPath;
                        // The reader is published through the params object, which is how the
                        // deserialising `CreateInstance` overloads retrieve it.
                        p_objParams.Reader = objReader;
                        objReader = null;
                    }                   
                }
            
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }

            // This is null when no route produced a reader; on the deserialise route it is the
            // same object stored in `Reader`.
            return objPSTDecompression;
        }




        #endregion CreateInstanceFunctions
    }
    /// <summary>
    /// Carries the inputs of one `GenerateInstance` call and, for the deserialise route, its output
    /// reader.
    /// </summary>
    public class GenerateInstanceParams
    {
        internal string SourcePath;
        internal string FileType;
        internal string DestinationFolderPath;
        internal DeSerialiseParams m_objDeSerialiseParams;
        internal CreateParam CreateParams;
        /// <summary>
        /// Filled only on the deserialise route. Callers on the other routes use the return value.
        /// </summary>
        internal IReader2 Reader;
        internal string Key;
        /// <summary>
        /// Strings start empty rather than null so the `IsNullOrEmpty` route checks see unset
        /// fields as empty. `m_objDeSerialiseParams` is left null until a deserialising caller
        /// assigns it.
        /// </summary>
        internal GenerateInstanceParams()
        {
            SourcePath = string.Empty;
            FileType = string.Empty;
            DestinationFolderPath = string.Empty;
            CreateParams = null;
            Reader = null;
            Key = string.Empty;

        }


    }

}
