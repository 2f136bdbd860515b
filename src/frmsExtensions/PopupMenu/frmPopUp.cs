using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace frmsExtensions.PopupMenu
{
    /// <summary>
    /// Randloses Formular an der Mausposition, das die Einträge als Kontextmenü zeigt.
    /// Klick auf einen Eintrag: SelectedItem = Text, DialogResult.OK; sonst Cancel.
    /// </summary>
    public class frmPopUp : Form
    {
        ContextMenuStrip _menu;

        /// <summary>
        /// Text des geklickten Eintrags; null ohne Auswahl
        /// </summary>
        public string SelectedItem { get; private set; }

        /// <param name="_Items">Menüeinträge (auch Trennlinien, deaktivierte, markierte)</param>
        public frmPopUp(List<ToolStripItem> _Items)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = Cursor.Position;
            Size = new Size(1, 1);

            _menu = new ContextMenuStrip();
            _menu.Items.AddRange(_Items.ToArray());
            // Click der Einträge selbst (nicht ItemClicked des Menüs): kommt bei Mausklick und
            // PerformClick; Trennlinien und deaktivierte Einträge lösen ihn nicht aus.
            foreach (ToolStripItem _item in _Items)
                _item.Click += (s, e) =>
                {
                    SelectedItem = ((ToolStripItem)s).Text;
                    DialogResult = DialogResult.OK;
                    _menu.Close();
                };
            // Menü ohne Klick auf einen Eintrag geschlossen (Esc, Klick daneben): Abbruch.
            _menu.Closed += (s, e) =>
            {
                if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked && DialogResult != DialogResult.OK)
                    DialogResult = DialogResult.Cancel;
            };
            Shown += (s, e) => _menu.Show(this, Point.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _menu.Dispose();
            base.Dispose(disposing);
        }
    }
}
