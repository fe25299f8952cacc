// STAND-IN: the program hides its own strings and reads them through these two classes. This stand-in
// decodes nothing and holds no real text: each id gives the same opaque placeholder through both names,
// made with a part drawn at random once per process, so that no placeholder can be foreseen (or typed as a
// key) outside the running process.
using System.Linq;
using System.Security.Cryptography;

namespace Cryptography.Loader
{
    public static class CryptoLoader
    {
        private static readonly string s_strProcessPart = DrawProcessPart();

        public static string DecodeResourceString(int id)
        {
            return "HS" + s_strProcessPart + id;
        }

        // 20 letters, none of them a numeric or date format character, since the program formats with some ids.
        private static string DrawProcessPart()
        {
            const string l_strLetters = "ABCDGIJLNOPQRSTUVWXYZ";
            byte[] random = new byte[20];
            using (var generator = RandomNumberGenerator.Create())
                generator.GetBytes(random);
            return new string(random.Select(b => l_strLetters[b % l_strLetters.Length]).ToArray());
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
