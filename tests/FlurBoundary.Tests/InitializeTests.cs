using System.Globalization;
using System.IO;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using FlurBoundary.ToolMain;
using Microsoft.Win32;
using Xunit;

namespace FlurBoundary.Tests
{
    public class InitializeTests
    {
        internal static string ApplicationKey =>
            HostApplicationServices.Current.UserRegistryProductRootKey + @"\Applications\FlurBoundary";

        [Fact]
        public void Initialize_WritesDemandLoadingEntries_Banner_AndTrustedPath()
        {
            StringWriter output = Host.NewDrawing();
            Registry.CurrentUser.DeleteSubKeyTree(ApplicationKey, false);
            Application.SetSystemVariable("TRUSTEDPATHS", "");

            new mInitialize().Initialize();

            string dll = typeof(mInitialize).Assembly.Location;
            using (RegistryKey app = Registry.CurrentUser.OpenSubKey(ApplicationKey))
            {
                Assert.Equal(dll, app.GetValue("LOADER"));
                Assert.Equal(2, app.GetValue("LOADCTRLS"));
                Assert.Equal(1, app.GetValue("MANAGED"));
                Assert.Equal("FLURBOUNDARY", app.OpenSubKey("Commands").GetValue("FLURBOUNDARY"));
                Assert.Equal("FLURBOUNDARYUNREGISTER", app.OpenSubKey("Commands").GetValue("FLURBOUNDARYUNREGISTER"));
                Assert.Contains("FlurBoundary", app.OpenSubKey("Groups").GetValueNames());
            }
            string banner = output.ToString();
            Assert.Contains("\nCAD on demand GmbH", banner);
            Assert.Contains(": \"FLURBOUNDARY\"", banner);
            Assert.Contains(": \"LizenzInfo-FlurBoundary\"", banner);
            Assert.Contains(": \"FLURBOUNDARYUNREGISTER\"", banner);
            Assert.Contains(Path.GetDirectoryName(dll), (string)Application.GetSystemVariable("TRUSTEDPATHS"));
        }

        [Fact]
        public void Initialize_LeavesTrustedPaths_WhenTheFolderIsListedInOtherCase()
        {
            Host.NewDrawing();
            string folder = Path.GetDirectoryName(typeof(mInitialize).Assembly.Location);
            string listed = @"C:\ANDERE;" + folder.ToLower() + Path.DirectorySeparatorChar;
            Application.SetSystemVariable("TRUSTEDPATHS", listed);

            new mInitialize().Initialize();

            Assert.Equal(listed, Application.GetSystemVariable("TRUSTEDPATHS"));
        }

        [Fact]
        public void Initialize_AtStartupWithoutDrawing_StillAddsTheTrustedPath()
        {
            Application.DocumentManager.MdiActiveDocument = null;
            Application.SetSystemVariable("TRUSTEDPATHS", "");
            try
            {
                new mInitialize().Initialize();
            }
            finally
            {
                Host.NewDrawing();
            }

            string folder = Path.GetDirectoryName(typeof(mInitialize).Assembly.Location);
            Assert.Contains(folder, (string)Application.GetSystemVariable("TRUSTEDPATHS"));
        }

        [Fact]
        public void Unregister_RemovesTheEntriesThatLoadingWrote()
        {
            StringWriter output = Host.NewDrawing();
            new mInitialize().Initialize();
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(ApplicationKey));

            new mCommands().cmdFlurBoundaryUnregister();

            Assert.Null(Registry.CurrentUser.OpenSubKey(ApplicationKey));
            Assert.Contains("entfernt: HKEY_CURRENT_USER\\" + ApplicationKey, output.ToString());
        }

        [Theory]
        [InlineData("de-AT", "de-DE")]
        [InlineData("fr-FR", "en-US")]
        public void Language_FollowsTheProductLcid(string product, string expected)
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(product);
            try
            {
                LanguageHandling.SetCurrentLanguageRessources();
                Assert.Equal(expected, Resources.Res.Culture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
