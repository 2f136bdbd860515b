/*
 * Checks that the first Idle after initialisation builds the ribbon tab, panel and button, that
 * the handler then unsubscribes, and that the button queues the FLURBOUNDARY command.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using FlurBoundary.ToolMain;
using Xunit;

namespace FlurBoundary.Tests
{
    public class RibbonTests
    {
        [Fact]
        public void FirstIdle_AddsTheButton_ThatQueuesItsCommand_AndUnsubscribes()
        {
            // Handlers left subscribed by other tests' loads run (and unhook) on this first Idle.
            ComponentManager.Ribbon = new RibbonControl();
            // This first Idle lets handlers left subscribed by earlier tests run and unhook.
            Application.RaiseIdle();
            Host.NewDrawing();
            // A fresh ribbon again, so tabs added by that flush are not counted.
            ComponentManager.Ribbon = new RibbonControl();

            new mInitialize().Initialize();
            Application.RaiseIdle();
            // A second Idle would add a second tab if the handler were still subscribed, which the
            // Single check below rules out.
            Application.RaiseIdle();

            RibbonTab tab = Assert.Single(ComponentManager.Ribbon.Tabs);
            Assert.Equal("FSP-Tools", tab.Title);
            RibbonPanel panel = Assert.Single(tab.Panels);
            Assert.Equal("ProgrammKategorie", panel.Source.Title);
            RibbonButton button = (RibbonButton)Assert.Single(panel.Source.Items);
            Assert.Equal("FLURBOUNDARY", button.Text);
            Assert.Equal(16, button.Image.Width);

            button.CommandHandler.Execute(button);
            // The trailing space ends the command input as Enter would.
            Assert.Equal("FLURBOUNDARY ", Application.DocumentManager.MdiActiveDocument.QueuedCommands.Dequeue());
        }
    }
}
