using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Auswahl eines Eintrags aus einer Liste (z. B. Layername).
    /// </summary>
    public class SelectListItemDialog : Form
    {
        ListBox _lstItems;

        /// <summary>
        /// Gewählter Eintrag; wird nur mit OK gesetzt, nach Abbrechen bleibt er null.
        /// </summary>
        public string _StyleName { get; private set; }

        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Message">Hinweistext über der Liste</param>
        /// <param name="_Items">Einträge</param>
        public SelectListItemDialog(string _Titel, string _Message, List<string> _Items)
        {
            Text = _Titel;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 320);
            Padding = new Padding(8);

            _lstItems = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            foreach (string _s in _Items) _lstItems.Items.Add(_s);
            if (_lstItems.Items.Count > 0) _lstItems.SelectedIndex = 0;
            _lstItems.DoubleClick += (s, e) => { if (TakeResult()) DialogResult = DialogResult.OK; };

            Label _lblMessage = new Label { Text = _Message, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(0, 0, 0, 6) };
            FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            Button _cmdCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            Button _cmdOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            _cmdOk.Click += (s, e) => { if (!TakeResult()) DialogResult = DialogResult.None; };
            _buttons.Controls.Add(_cmdCancel);
            _buttons.Controls.Add(_cmdOk);

            // Fill zuerst (vorn in der Z-Reihenfolge), damit er den Rest ausfüllt.
            Controls.AddRange(new Control[] { _lstItems, _lblMessage, _buttons });
            AcceptButton = _cmdOk;
            CancelButton = _cmdCancel;
        }

        /// <summary>
        /// Übernimmt die Auswahl; false, wenn nichts gewählt ist.
        /// </summary>
        bool TakeResult()
        {
            if (_lstItems.SelectedItem == null) return false;
            _StyleName = (string)_lstItems.SelectedItem;
            return true;
        }
    }
}
