/*
 * Runs the licence check once against a local licence server process and once with no server, then
 * runs the FlurBoundary command. In both cases the licence must be invalid, and the command must
 * print a refusal and leave the drawing as it was. The server is started before initialisation and
 * killed in a finally block.
 */
using System.Diagnostics;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using FlurBoundary.ToolMain;
using Xunit;

namespace FlurBoundary.Tests
{
    public class LicenseTests
    {
        /// <summary>The stand-in licence server (stubs/LicenseServer), started at the setting's address.</summary>
        private static Process StartServer()
        {
            // The path is taken relative to the test output directory, five levels up to the
            // repository root.
            string exe = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/LicenseServer/bin/Debug/net48/LicenseServer.exe"));
            // The address from the settings is passed as the argument, so the server listens where
            // the client will connect.
            Process server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Properties.Settings.Default.LicenseServiceAddress)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // ReadLine blocks until the server's first line, so the client does not connect before
            // the server is listening.
            Assert.Contains("lauscht auf", server.StandardOutput.ReadLine());
            return server;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Load_ReportsRefused_AndFlurBoundaryLeavesTheDrawingUnchanged(bool serverRunning)
        {
            Process server = serverRunning ? StartServer() : null;
            try
            {
                StringWriter output = Host.NewDrawing("ALL\n\n");
                Database db = HostApplicationServices.WorkingDatabase;
                Host.Append(db, Host.Square(0, 100), new DBPoint(new Point3d(50, 50, 0)));

                new mInitialize().Initialize();
                LicenseWorker dialog = mInitialize._lwDialog;
                Assert.False(dialog.IsLicenseValid);
                // A running server sends an answer even though it refuses; without a server Answer
                // stays null.
                Assert.Equal(serverRunning, dialog.Answer != null);

                new mCommands().cmdFlurBoundary();
                // The square and the point stay the only two entities, so nothing was drawn.
                Assert.Equal(2, Host.ModelSpace(db).Count);
                Assert.Contains("Keine gültige Lizenz", output.ToString());
            }
            finally
            {
                // Killed in finally so the server does not outlive a failed assertion.
                if (server != null) server.Kill();
            }
        }
    }
}
