using Xunit;

namespace MailExaminer.Tests.Shared
{
    public class LocalisationTests
    {
        [Fact]
        public void ShortcutKeysComeFromTheResources()
        {
            var keys = GalneVan.Tools.ResourceFetcher.LocalManager.m_dictShortcutKeys;
            Assert.Equal("up", keys[(int)System.Windows.Forms.Keys.Up]);
            Assert.Equal("checkall", keys[(int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)]);
            Assert.Null(GalneVan.Tools.ResourceFetcher.LocalManager.GetString("NoSuchKey", "en"));
        }
    }
}
