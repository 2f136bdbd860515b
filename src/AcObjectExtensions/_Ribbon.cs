using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;

namespace AcObjectExtensions
{
    /// <summary>
    /// AutoCAD - Ribbon Extensions
    /// </summary>
    internal static class _Ribbon
    {
        /// <summary>
        /// Fügt einen Button in Register und Gruppe ein (beide werden bei Bedarf angelegt)
        /// </summary>
        /// <param name="_asm">aufrufende Assembly</param>
        /// <param name="_TabName">Registerkarte</param>
        /// <param name="_PanelName">Gruppe</param>
        /// <param name="_Name">Beschriftung</param>
        /// <param name="_Command">auszuführender Befehl</param>
        /// <param name="_Description">Tooltip</param>
        /// <param name="_Image">Symbol als BMP-Bytes</param>
        internal static void dtAddRibbonButton(Assembly _asm, string _TabName, string _PanelName, string _Name, string _Command, string _Description, byte[] _Image)
        {
            RibbonControl _ribbon = ComponentManager.Ribbon;
            RibbonTab _tab = _ribbon.Tabs.FirstOrDefault(t => t.Id == _TabName);
            if (_tab == null)
            {
                _tab = new RibbonTab { Title = _TabName, Id = _TabName };
                _ribbon.Tabs.Add(_tab);
            }
            RibbonPanel _panel = _tab.Panels.FirstOrDefault(p => p.Source.Title == _PanelName);
            if (_panel == null)
            {
                _panel = new RibbonPanel { Source = new RibbonPanelSource { Title = _PanelName } };
                _tab.Panels.Add(_panel);
            }
            RibbonButton _button = new RibbonButton
            {
                Text = _Name,
                ShowText = true,
                ShowImage = true,
                ToolTip = _Description,
                Image = Image.FromStream(new MemoryStream(_Image)),
                // Das Leerzeichen schließt den Befehl in der Befehlszeile ab.
                CommandParameter = _Command + " ",
                CommandHandler = new RibbonCommandHandler()
            };
            _panel.Source.Items.Add(_button);
        }

        /// <summary>
        /// Sendet den Befehl eines Buttons an die aktive Zeichnung
        /// </summary>
        private class RibbonCommandHandler : ICommand
        {
            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                RibbonButton _button = parameter as RibbonButton;
                if (_button != null)
                {
                    Application.DocumentManager.MdiActiveDocument.SendStringToExecute((string)_button.CommandParameter, true, false, true);
                }
            }
        }
    }
}
