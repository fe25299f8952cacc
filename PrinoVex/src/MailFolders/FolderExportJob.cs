/*
 * Bundles one export request: a folder, whether its subfolders are included, the GetParams to use
 * and an item limit, plus an event for signalling completion.
 */
using System.Runtime.CompilerServices;

namespace MailFolders
{
    class FolderExportJob
    {
        internal PrinoVex.Recovery.Email.Folder Folder;
        internal bool IncludeSubfolders;
        internal TORTEZA.MailExaminerCommon.GetParams Params;
        internal int MaxItems;

        /// <summary>
        /// Neither constructor sets this, so whoever creates the job must assign it before anyone
        /// waits on it.
        /// </summary>
        internal System.Threading.ManualResetEvent CompletionSignal;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderExportJob()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderExportJob(PrinoVex.Recovery.Email.Folder folder, bool includeSubfolders, TORTEZA.MailExaminerCommon.GetParams parameters, int maxItems)
        {
            Folder = folder;
            IncludeSubfolders = includeSubfolders;
            Params = parameters;
            MaxItems = maxItems;
        }
    }
}
