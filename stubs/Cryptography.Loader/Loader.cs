// STAND-IN: the program hides its own strings and reads them through these two classes. This stand-in
// decodes nothing and holds no real text: each id gives the same opaque placeholder through both names.
namespace Cryptography.Loader
{
    public static class CryptoLoader
    {
        public static string DecodeResourceString(int id)
        {
            return "HS" + id;
        }
    }

    public static class StringLookup
    {
        public static string DecodeResourceString(int id)
        {
            return CryptoLoader.DecodeResourceString(id);
        }
    }
}
