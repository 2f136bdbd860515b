/*
 * Entry point of the extension application: the host calls Initialize when the assembly loads.
 * Initialize writes demand-loading registry entries, shows a licence dialog, builds the command
 * list and prints a banner when a document is active. It then adds the assembly folder to
 * TRUSTEDPATHS and subscribes to Idle. The idle handler creates ribbon buttons and unsubscribes
 * itself once its loop finishes without an exception. The static _db, _doc and _ed fields are
 * shared with subclasses such as acMain, which refresh them; Initialize uses local copies and
 * leaves the statics unchanged.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using System.Collections.Generic;
using acMain;
using Licensing;
using csExtensions;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
namespace FlurBoundary.ToolMain
{
    public class mInitialize : IExtensionApplication 
    {
        #region Licensing
        protected const string _AuthorId = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Passed to the LicenseWorker constructor together with _LocalExpirationTime.
        /// </summary>
        protected const int _TestDuration = 10;
        protected const int _LocalExpirationTime = 72;
        protected const string _Company = "CAD on demand GmbH";
        /// <summary>
        /// Printed in the startup banner and used as the title of the status windows that
        /// StatusDialogByLisp builds from entry lists.
        /// </summary>
        protected const string _ApplicationNameDisplayed = "FlurBoundary - ... ";
        /// <summary>
        /// die vollständige Kennung des Programms (keine Sonderzeichen)
        /// </summary>
        public const string _ToolName = "FlurBoundary";

        // ***************************************
        /// <summary>
        /// Programm frei oder nicht
        /// </summary>
        public const bool IsFreeware = false;
        /// <summary>
        /// interne Programmversionsinformation
        /// </summary>
        public const string _ToolVersion = "0";

        // ***************************************
        public const bool _ShowTestLizenzDialogs = true;

        #endregion

        #region Ribbon
        /// <summary>
        /// Tab and panel that receive the ribbon buttons created in Application_Idle.
        /// </summary>
        private const string _RibbonTabName = "FSP-Tools";
        private const string _RibbonPanelName = "ProgrammKategorie";
        #endregion

        #region Variabeln
        /// <summary>
        /// Filled in Initialize and read later by Application_Idle, so Initialize must run before
        /// the first idle event.
        /// </summary>
        private List<CommandInfo> _commands = new List<CommandInfo>();
        /// <summary>
        /// The delegate is kept so that the exact instance added to Idle can be removed again.
        /// </summary>
        private EventHandler _Application_Idle;
        #endregion
        internal static LicenseWorker _lwDialog;
        #region Allgemein

        // ***************************************

        protected static string ApplicationName = "";
        /// <summary>
        /// ApplicationLocation plus ApplicationFilenBaseName and ".dll" forms the assembly path
        /// registered for demand loading, and ApplicationLocation is also the folder added to
        /// TRUSTEDPATHS.
        /// </summary>
        protected static string ApplicationLocation = "";
        protected static string ApplicationFilenBaseName = "";
        /// <summary>
        /// Passed to CreateDemandLoadingEntries together with ApplicationName and the assembly
        /// path.
        /// </summary>
        protected static List<string> CommandsGlobal = new List<string>();
        protected static List<string> CommandsLocal = new List<string>();
        protected static List<string> CommandGroups = new List<string>();
        /// <summary>
        /// Liste der entsprechenden Initialisierungsbefehle
        /// </summary>
        private static List<string> _CommandsDisplayed = new List<string>();
        /// <summary>
        /// interne Lizenzinformation
        /// </summary>
        protected static volatile int _ToolLizenzId = 1;
        /// <summary>
        /// aktuelle AutoCAD-Version des Systems (Registry-Startpunkt für AutoCAD)
        /// </summary>
        public static volatile string _AutoCADVersion = "";
        /// <summary>
        /// aktuelle AutoCAD-Datenmenge
        /// </summary>
        protected static Database _db = null;
        /// <summary>
        /// aktueller AutoCAD-Datenbereich
        /// </summary>
        protected static Document _doc = null;
        /// <summary>
        /// aktueller AutoCAD-Editor
        /// </summary>
        protected static Editor _ed = null;

        #endregion

        #region IExtensionApplication Initialization
        public void Initialize()
        {
            // Defaults the version string only when it is still empty, so a value set earlier is
            // kept.
            if (_AutoCADVersion == "")
            {
                _AutoCADVersion = "R18.200";
            }
            Logger.Clear();

            // ***************************************
            LanguageHandling.SetCurrentLanguageRessources();

            #region Initialisierung Auto-CAD-Objekte

            // ***************************************
            AssemblyInfo.AssemblyInfo _Info = new FlurBoundary.AssemblyInfo.AssemblyInfo();

            // ***************************************
            #endregion
            RegistryUpdate.CreateDemandLoadingEntries(ApplicationName, ApplicationLocation + ApplicationFilenBaseName + ".dll", CommandsGlobal, CommandsLocal, CommandGroups, 2, true);
            #region Lizenzmanagement

            // Dem folgenden Entwickler-Lizenz-Rechner-Schlüssel keine Schutz-Funktionen hinzufügen
            if (Tools.GenerateMachineId() != "E9-F7-0E-E6-B3-F4-06-70-47-E9-8E-DB-A7-5E-3B-F1"
                &&
                Tools.GenerateMachineId() != "B4-8A-90-0E-32-35-ED-CF-9E-5F-82-95-FF-39-0B-96"
                )
            {
                // Built with the tool name, a version string, a product name, the author id, 0,
                // the test duration and the local expiration time; shown modeless, so loading goes
                // on without waiting for the dialog.
                _lwDialog = new LicenseWorker(_ToolName, "R18.200", "AutoCAD", _AuthorId, 0, _TestDuration, _LocalExpirationTime);
                Application.ShowModelessDialog(_lwDialog);
            }
            else
            {
                Application.ShowModelessDialog(_lwDialog);
            }
            #endregion
            #region Commands
            // ***************************************
            _commands = new List<CommandInfo>();
            // Only this first command has CreateRibbonButton set to true, so it is the only one
            // that gets a ribbon button; all three commands contribute their LoadMessage to the
            // banner.
            _commands.Add(new CommandInfo(commands.cmdFlurBoundary, commands.cmdFlurBoundary_Description, true, AcObjectExtensions.AcObjectExtensions.cmdIcon));
            _commands.Add(new CommandInfo("LizenzInfo-FlurBoundary", "Lizenzinformationen anzeigen", false));
            _commands.Add(new CommandInfo(commands.cmdFlurBoundaryUnregister, commands.cmdFlurBoundaryUnregister_Description, false));
            foreach (CommandInfo _info in _commands)
            {
                _CommandsDisplayed.Add(_info.LoadMessage);
            }
            #endregion
            #region Write Info

            // ***************************************
            _CommandsDisplayed.Add("-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
            Database _db = HostApplicationServices.WorkingDatabase;
            // Loaded at startup before a drawing is active, there is no document and so no banner.
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            Editor _ed = _doc?.Editor;
            _ed?.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
            _ed?.WriteMessage("\n" + _Company);
            _ed?.WriteMessage("\n" + _ApplicationNameDisplayed);
            // The banner prints a separator, the company, the displayed name, one line per command
            // load message and a closing separator.
            foreach (string _s in _CommandsDisplayed)
            {
                _ed?.WriteMessage("\n" + _s);

            }
            _ed?.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");

            // ***************************************
            #endregion

            #region Shift Trusted Paths
            try
            {
                // ***************************************
                if (Application.GetSystemVariable("TRUSTEDPATHS") != null)
                {
                    // A trailing backslash is appended when missing, so folder paths compare the
                    // same with or without it.
                    string _locPath = ApplicationLocation;

                    // ***************************************
                    _locPath = _locPath + (_locPath.EndsWith(@"\") ? "" : @"\");
                    // Both sides are compared in upper case with trailing backslashes, so
                    // "C:\Tools" in TRUSTEDPATHS matches a location of "c:\tools\".
                    string _TrustedPaths = Application.GetSystemVariable("TRUSTEDPATHS").ToString().ToUpper();
                    string[] _strPaths = _TrustedPaths.Split(';');
                    bool _PathIsTrusted = false;
                    foreach (string _prPath in _strPaths)
                    {
                        string _tPath = _prPath + (_prPath.EndsWith(@"\") ? "" : @"\");
                        if (_tPath == _locPath.ToUpper())
                        {
                            _PathIsTrusted = true;
                            break;
                        }
                    }
                    // ***************************************
                    if (!_PathIsTrusted)
                    {
                        // ***************************************
                        _TrustedPaths += (_TrustedPaths.EndsWith(";") ? "" : @";");
                        // A separator is added before the folder when needed; note that the whole
                        // list is written back in upper case.
                        _TrustedPaths += _locPath;
                        Application.SetSystemVariable("TRUSTEDPATHS", _TrustedPaths);
                    }
                }
            }
            catch
            {
                // ***************************************
            }
            #endregion

            // ***************************************
            _Application_Idle = new EventHandler(Application_Idle);
            // Ribbon creation is deferred to the first idle event after Initialize returns.
            Application.Idle += _Application_Idle;
        }

        #region neu OneClick
        /// <summary>
        /// Prints a separator, then adds one ribbon button for each command that asks for one and
        /// logs its name.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            Editor _ed = _doc?.Editor;
            _ed?.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
            Assembly _assembly = Assembly.GetExecutingAssembly();
            try
            {
                foreach (CommandInfo _info in _commands)
                {
                    if (_info.CreateRibbonButton)
                    {
                        AcObjectExtensions._Ribbon.dtAddRibbonButton(_assembly,_RibbonTabName, _RibbonPanelName, _info.Name, _info.Command,_info.Description,_info.ImageData);
                        _ed?.WriteMessage("\nRibbon-Button erzeugt für: " + _info.Name);
                    }
                }
                _ed?.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
                // Unsubscribes only after the loop completes; if an exception is thrown, the empty
                // catch leaves the handler subscribed, so it runs again on the next idle and
                // prints its lines again.
                Application.Idle -= _Application_Idle;
            }
            catch
            {
            }
        }
        #endregion

        #endregion

        #region IExtensionApplication Terminate
        /// <summary>
        /// Nothing is undone on unload: registry entries, trusted paths and ribbon buttons stay in
        /// place.
        /// </summary>
        public void Terminate()
        {
        }

        #endregion
    }
}
