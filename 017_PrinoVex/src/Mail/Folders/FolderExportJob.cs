using System.Runtime.CompilerServices;

namespace Mail.Folders
{
    class FolderExportJob
    {
        internal PrinoVex.Recovery.Email.Folder Folder;
        internal bool IncludeSubfolders;
        internal ItemModel.MailExaminerCommon.GetParams Params;
        internal int MaxItems;

        internal System.Threading.ManualResetEvent CompletionSignal;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderExportJob()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderExportJob(PrinoVex.Recovery.Email.Folder folder, bool includeSubfolders, ItemModel.MailExaminerCommon.GetParams parameters, int maxItems)
        {
            Folder = folder;
            IncludeSubfolders = includeSubfolders;
            Params = parameters;
            MaxItems = maxItems;
        }
    }
}
