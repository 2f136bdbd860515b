using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;



namespace AcMain
{
    /// <summary>
    /// Allgemeine Errorhandling-Klasse
    /// </summary>
    static class ErrorHandler
    {
        /// <summary>
        /// Standard-Erroranzeige in der AC-Kommandozeile.
        /// Nach Moeglichkeit abefangen und im Befehl dieses benutzen.
        /// </summary>
        /// <param name="_error">Error</param>
        internal static void PrintError(System.Exception _error)
        {

            // Writes to the active document's command line; this needs an open document.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            ed.WriteMessage("\nABBRUCH: " + _error.Message);
        }
    }
}
