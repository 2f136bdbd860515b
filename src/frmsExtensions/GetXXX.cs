using System;
using System.Drawing;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Basisdialog für eine Texteingabe: Prompt, Textfeld, OK/Abbrechen.
    /// Abgeleitete Klassen prüfen die Eingabe in checkInput.
    /// </summary>
    public class GetXXX : Form
    {
        protected Label lbl_Prompt;
        protected TextBox txt_Text;
        protected Button cmd_ok;
        protected Button cmd_cancel;
        protected ErrorProvider ep;

        /// <summary>
        /// Gültige Eingabe; null, solange nichts angenommen wurde.
        /// </summary>
        public string Result { get; protected set; }

        /// <summary>
        /// Dialog aufbauen
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        public GetXXX(string _Titel, string _Prompt, string _default)
        {
            Text = _Titel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 105);

            lbl_Prompt = new Label { Text = _Prompt, Location = new Point(12, 12), AutoSize = true };
            txt_Text = new TextBox { Text = _default ?? "", Location = new Point(12, 34), Width = 285 };
            cmd_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(141, 68) };
            cmd_cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(222, 68) };
            ep = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

            Controls.AddRange(new Control[] { lbl_Prompt, txt_Text, cmd_ok, cmd_cancel });
            AcceptButton = cmd_ok;
            CancelButton = cmd_cancel;

            // Erst nach dem Vorbelegen verbinden: der Basiskonstruktor ruft checkInput nicht auf,
            // das tun die abgeleiteten Konstruktoren mit ihren Parametern.
            txt_Text.TextChanged += (s, e) => checkInput(txt_Text.Text);
        }

        /// <summary>
        /// Prueft die Eingabe; die Basis nimmt jeden Text an.
        /// </summary>
        /// <param name="_val">Eingabe</param>
        public virtual void checkInput(string _val)
        {
            ep.SetError(txt_Text, "");
            Result = _val;
            cmd_ok.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ep.Dispose();
            base.Dispose(disposing);
        }
    }
}
