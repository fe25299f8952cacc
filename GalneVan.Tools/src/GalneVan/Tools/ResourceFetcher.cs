/*
 * Looks up named strings through one shared resource manager, in the language given by the
 * Language app setting.
 */
using System.Text;
namespace GalneVan.Tools
{
    class ResourseMapper
	{
	}


    public class ResourceFetcher
	{
		public static SYSLocalLibrary.ClassResourceManager LocalManager = new SYSLocalLibrary.ClassResourceManager("GalneVan.Tools.GalneVanUtils", typeof(ResourceFetcher).Assembly);
		public static string GetString(string p_name)
		{
			string l_Value = LocalManager.GetString(p_name, System.Configuration.ConfigurationManager.AppSettings["Language"].ToString());
			// When no entry is found, the requested name itself is returned in place of null.
			if (l_Value == null)
                return p_name;
            return l_Value;
		}
	}
}
