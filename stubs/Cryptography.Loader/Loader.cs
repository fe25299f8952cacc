// STAND-IN: the program hides its own strings and reads them through these two classes. This stand-in
// decodes nothing and holds no real text: each id gives the same opaque placeholder through both names,
// made with a part drawn at random once per process, so that no placeholder can be foreseen (or typed as a
// key) outside the running process.
using System.Security.Cryptography;

namespace Cryptography.Loader
{
    public static class CryptoLoader
    {
        // Letters only, none of them a numeric or date format character, since the program formats with some ids.
        private static readonly string s_strProcessPart = DrawProcessPart("ABCDGIJLNOPQRSTUVWXYZ", 20);

        public static string DecodeResourceString(int id)
        {
            return "HS" + s_strProcessPart + id;
        }

        private static string DrawProcessPart(string p_strLetters, int p_iLength)
        {
            byte[] random = new byte[p_iLength];
            using (var generator = RandomNumberGenerator.Create())
                generator.GetBytes(random);
            char[] part = new char[p_iLength];
            for (int i = 0; i < p_iLength; i++)
                part[i] = p_strLetters[random[i] % p_strLetters.Length];
            return new string(part);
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
