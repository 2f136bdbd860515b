// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        private static readonly Dictionary<string, object> SystemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "TRUSTEDPATHS", "" },
            { "CTAB", "Model" },
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event EventHandler Idle;

        // Stand-in only: the host console calls this when it is idle.
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);

        public static object GetSystemVariable(string name) =>
            SystemVariables.TryGetValue(name, out object value) ? value : null;

        public static void SetSystemVariable(string name, object value) => SystemVariables[name] = value;

        public static void ShowModelessDialog(Form formToShow) => formToShow.Show();

        public static DialogResult ShowModalDialog(Form formToShow) => formToShow.ShowDialog();

        public static void ShowAlertDialog(string message) =>
            DocumentManager.MdiActiveDocument.Editor.Output.Write("\n" + message);
    }

    public partial class DocumentCollection
    {
        internal DocumentCollection() { }

        // The setter is stand-in only; the host starts with a document on a new drawing, null is no drawing.
        public Document MdiActiveDocument { get; set; } = new Document(new Database(true, true));
    }

    public partial class Document
    {
        // Stand-in only: a document on the given drawing.
        public Document(Database database)
        {
            Database = database ?? throw new ArgumentNullException(nameof(database));
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }

        // Stand-in only: what SendStringToExecute queued, for the host to run.
        public Queue<string> QueuedCommands { get; } = new Queue<string>();

        public DocumentLock LockDocument() => new DocumentLock();

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) =>
            QueuedCommands.Enqueue(command);
    }

    public sealed partial class DocumentLock : IDisposable
    {
        internal DocumentLock() { }

        public void Dispose() { }
    }
}
