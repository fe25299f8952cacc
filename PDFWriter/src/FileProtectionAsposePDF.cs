// Stand-in for the check of the Aspose.Pdf licence file (Aspose.Pdf is a paid library, and no licence ships):
// the check stays in force and always answers no.
namespace PDFWriter
{
    public class FileProtectionAsposePDF
    {
        public bool IsValidAsposeLicense(string p_strLicensePath)
        {
            return false;
        }
    }
}
