using System.Drawing;
using System.Windows.Forms;

namespace AcObjectExtensions.StatusDialog
{
    /// <summary>
    /// Nicht-modaler Fortschrittsdialog: Liste der Schritte, Fortschrittsbalken,
    /// Schließen-Knopf (erst nach Finish aktiv).
    /// </summary>
    public class StatusWindow : Form
    {
        Label _lblTitle;
        ListView _lvItems;
        ProgressBar _pbProgress;
        Label _lblState;
        Button _cmdClose;
        /// <summary>
        /// Index des laufenden Eintrags und bereits gemachte Schritte darin
        /// </summary>
        int _current;
        int _stepsDone;
        bool _hadError;

        /// <param name="_DialogTitle">Formtitel</param>
        /// <param name="_Title">Überschrift im Dialog (leer = keine)</param>
        /// <param name="_TabTitle">Beschriftung der Registerkarte mit der Liste</param>
        public StatusWindow(string _DialogTitle, string _Title, string _TabTitle)
        {
            Text = _DialogTitle;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 340);
            Padding = new Padding(8);

            _lblTitle = new Label { Text = _Title, Dock = DockStyle.Top, AutoSize = true, Visible = !string.IsNullOrEmpty(_Title),
                Font = new Font(Font, FontStyle.Bold), Padding = new Padding(0, 0, 0, 6) };
            _lvItems = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            _lvItems.Columns.Add("Schritt", 290);
            _lvItems.Columns.Add("Status", 90);
            TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
            TabPage _page = new TabPage(_TabTitle);
            _page.Controls.Add(_lvItems);
            _tabs.TabPages.Add(_page);

            _pbProgress = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Minimum = 0, Maximum = 0 };
            _lblState = new Label { Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
            _cmdClose = new Button { Text = "Schließen", Dock = DockStyle.Right, Enabled = false };
            _cmdClose.Click += (s, e) => Close();
            Panel _bottom = new Panel { Dock = DockStyle.Bottom, Height = 32, Padding = new Padding(0, 6, 0, 0) };
            _bottom.Controls.Add(_lblState);
            _bottom.Controls.Add(_cmdClose);

            // Fill vorn in der Z-Reihenfolge, damit die Liste den Rest ausfüllt.
            Controls.AddRange(new Control[] { _tabs, _lblTitle, _pbProgress, _bottom });
        }

        /// <param name="_Title">Formtitel (Anwendungsname)</param>
        public StatusWindow(string _Title) : this(_Title, "", "Status")
        {
        }

        /// <summary>
        /// Schritt mit einem Arbeitsschritt anfügen
        /// </summary>
        public void AddItem(string _Item)
        {
            AddItem(_Item, 1);
        }

        /// <summary>
        /// Eintrag anfügen, der _Steps Aufrufe von PerformStep braucht (mindestens 1)
        /// </summary>
        public void AddItem(string _Item, int _Steps)
        {
            ListViewItem _lvi = new ListViewItem(new[] { _Item, "offen" }) { Tag = _Steps < 1 ? 1 : _Steps };
            _lvItems.Items.Add(_lvi);
            _pbProgress.Maximum += (int)_lvi.Tag;
            if (_lvItems.Items.Count - 1 == _current) MarkRunning();
            Refresh();
        }

        /// <summary>
        /// Einen Schritt des laufenden Eintrags ausführen; mit Fehler endet der Eintrag sofort.
        /// </summary>
        public void PerformStep(bool _EndWithError)
        {
            if (_current >= _lvItems.Items.Count) return;
            ListViewItem _lvi = _lvItems.Items[_current];
            int _steps = (int)_lvi.Tag;
            _stepsDone++;
            if (_EndWithError || _stepsDone >= _steps)
            {
                // Fehler: übrige Schritte des Eintrags gelten als erledigt für den Balken.
                _pbProgress.Value = _pbProgress.Value + (_steps - _stepsDone) + 1;
                _lvi.SubItems[1].Text = _EndWithError ? "Fehler" : "erledigt";
                _lvi.ForeColor = _EndWithError ? Color.Red : Color.DarkGreen;
                _hadError |= _EndWithError;
                _current++;
                _stepsDone = 0;
                if (_current < _lvItems.Items.Count) MarkRunning();
            }
            else
            {
                _pbProgress.Value++;
                _lvi.SubItems[1].Text = _stepsDone + "/" + _steps;
            }
            Refresh();
        }

        /// <summary>
        /// Lauf beenden: Ergebnis anzeigen, Schließen freigeben; der Dialog bleibt offen.
        /// </summary>
        public void Finish()
        {
            _lblState.Text = _hadError ? "Fertig, mit Fehlern" : "Fertig";
            _lblState.ForeColor = _hadError ? Color.Red : Color.DarkGreen;
            _cmdClose.Enabled = true;
            AcceptButton = _cmdClose;
            Refresh();
        }

        void MarkRunning()
        {
            ListViewItem _lvi = _lvItems.Items[_current];
            _lvi.SubItems[1].Text = "läuft";
            _lvi.EnsureVisible();
        }
    }
}
