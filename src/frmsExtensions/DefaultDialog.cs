using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Allgemeiner Auswahldialog: Dateiliste, Werteliste (ComboBox) oder
    /// Schlüssel/Wert-Liste zum Bearbeiten. Ergebnis nur nach OK.
    /// </summary>
    public class DefaultDialog : Form
    {
        ListBox _lstFiles;
        ComboBox _cboValues;
        DataGridView _grid;
        Button _cmdOk;

        /// <summary>
        /// Gewählter Pfad (Dateiliste) bzw. gewählter Wert (Werteliste)
        /// </summary>
        public object ResultValue { get; private set; }

        /// <summary>
        /// Bearbeitete Schlüssel/Wert-Liste
        /// </summary>
        public Dictionary<string, object> ResultDic { get; private set; }

        /// <summary>
        /// Auswahl einer Datei aus einer Liste von Pfaden
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Paths">Dateipfade</param>
        public DefaultDialog(string _Titel, List<string> _Paths)
        {
            Init(_Titel, null, new Size(480, 300));
            _lstFiles = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
            foreach (string _p in _Paths) _lstFiles.Items.Add(_p);
            if (_lstFiles.Items.Count > 0) _lstFiles.SelectedIndex = 0;
            _lstFiles.DoubleClick += (s, e) => { if (_lstFiles.SelectedItem != null) { TakeResult(); DialogResult = DialogResult.OK; } };
            AddContent(_lstFiles);
        }

        /// <summary>
        /// Auswahl eines Wertes aus einer Liste
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_Values">Werte</param>
        /// <param name="_default">vorgewählter Wert (Textvergleich); sonst der erste</param>
        public DefaultDialog(string _Titel, string _Prompt, List<object> _Values, string _default)
        {
            Init(_Titel, _Prompt, new Size(330, 110));
            _cboValues = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (object _v in _Values) _cboValues.Items.Add(_v);
            int _i = _Values.FindIndex(v => Convert.ToString(v) == _default);
            if (_i < 0 && _Values.Count > 0) _i = 0;
            _cboValues.SelectedIndex = _i;
            AddContent(_cboValues);
        }

        /// <summary>
        /// Bearbeiten einer Schlüssel/Wert-Liste; die Schlüssel sind fest.
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_KeyValues">Schlüssel/Werte</param>
        public DefaultDialog(string _Titel, string _Prompt, Dictionary<string, object> _KeyValues)
        {
            Init(_Titel, _Prompt, new Size(420, 300));
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            _grid.Columns.Add("Key", "Eigenschaft");
            _grid.Columns.Add("Value", "Wert");
            _grid.Columns[0].ReadOnly = true;
            foreach (KeyValuePair<string, object> _kv in _KeyValues)
            {
                int _row = _grid.Rows.Add(_kv.Key, _kv.Value);
                // Der Typ des Ausgangswerts bleibt erhalten: Eingaben werden in diesen Typ umgewandelt.
                if (_kv.Value != null) _grid.Rows[_row].Cells[1].ValueType = _kv.Value.GetType();
            }
            _grid.DataError += (s, e) =>
            {
                _grid.Rows[e.RowIndex].ErrorText = "Ungültiger Wert";
                e.Cancel = true;
            };
            _grid.CellEndEdit += (s, e) => _grid.Rows[e.RowIndex].ErrorText = "";
            AddContent(_grid);
        }

        /// <summary>
        /// Gemeinsamer Aufbau: Titel, Prompt oben, OK/Abbrechen unten.
        /// </summary>
        void Init(string _Titel, string _Prompt, Size _size)
        {
            Text = _Titel;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = _size;
            Padding = new Padding(8);

            FlowLayoutPanel _buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true,
            };
            Button _cmdCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            _cmdOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            _cmdOk.Click += (s, e) => TakeResult();
            _buttons.Controls.Add(_cmdCancel);
            _buttons.Controls.Add(_cmdOk);
            Controls.Add(_buttons);
            AcceptButton = _cmdOk;
            CancelButton = _cmdCancel;

            if (!string.IsNullOrEmpty(_Prompt))
                Controls.Add(new Label { Text = _Prompt, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(0, 0, 0, 6) });
        }

        /// <summary>
        /// Inhalt einfügen; als erstes Element, damit Dock Fill/Top den Rest nimmt.
        /// </summary>
        void AddContent(Control _c)
        {
            Controls.Add(_c);
            _c.BringToFront();
        }

        /// <summary>
        /// Ergebnis aus dem jeweiligen Steuerelement übernehmen
        /// </summary>
        void TakeResult()
        {
            if (_lstFiles != null) ResultValue = _lstFiles.SelectedItem as string;
            if (_cboValues != null) ResultValue = _cboValues.SelectedItem;
            if (_grid != null)
            {
                // Ungültige laufende Eingabe: Dialog bleibt offen.
                if (!_grid.EndEdit()) { DialogResult = DialogResult.None; return; }
                ResultDic = _grid.Rows.Cast<DataGridViewRow>()
                    .ToDictionary(r => (string)r.Cells[0].Value, r => r.Cells[1].Value);
            }
        }
    }
}
