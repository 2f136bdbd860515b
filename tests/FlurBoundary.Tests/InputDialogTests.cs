/*
 * Drives the GetReal and GetString dialogs only through their controls, without showing them. Each
 * test builds a dialog, writes into its single text box and then reads three results: the OK
 * button's Enabled state, the dialog's Result, and the error text that the dialog's protected
 * ErrorProvider attaches to that text box. The tests rely on setting Text alone to run the
 * dialog's validation.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using frmsExtensions;
using Xunit;

namespace FlurBoundary.Tests
{
    /// <summary>
    /// Eingabeprüfung von GetReal und GetString über die Steuerelemente des Dialogs.
    /// </summary>
    public class InputDialogTests
    {
        /// <summary>
        /// Single throws if the dialog has no text box or more than one, so a layout change fails
        /// the tests instead of checking the wrong control.
        /// </summary>
        static TextBox Input(Form f) => f.Controls.OfType<TextBox>().Single();
        static Button Ok(Form f) => f.Controls.OfType<Button>().Single(b => b.Text == "OK");

        /// <summary>ep ist protected; gelesen per Reflection, ohne die Klasse zu ändern.</summary>
        static string Error(Form f)
        {
            // The field is looked up on GetXXX, so this assumes both dialogs derive from it;
            // GetValue then reads the instance's provider.
            var ep = (ErrorProvider)typeof(GetXXX)
                .GetField("ep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            // GetError returns an empty string when no error is set, which is what the accepting
            // tests compare against.
            return ep.GetError(Input(f));
        }

        [Fact]
        public void GetReal_AcceptsValueInRange()
        {
            using (var dlg = new GetReal("Zahl", "Wert:", "5", false, false, false, 1, 10))
            {
                // The comma separator is parsed with the current culture, and the expected Result
                // is formatted the same way, so 7,5 reads as 7.5 within the range 1 to 10 under a
                // comma-decimal culture.
                Input(dlg).Text = "7,5";
                Assert.True(Ok(dlg).Enabled);
                Assert.Equal(7.5.ToString(), dlg.Result);
                Assert.Equal("", Error(dlg));
            }
        }

        [Fact]
        public void GetReal_RejectsValueOutOfRange()
        {
            using (var dlg = new GetReal("Zahl", "Wert:", "5", false, false, false, 1, 10))
            {
                // 20 lies above the upper bound 10, so OK is disabled and an error is shown.
                Input(dlg).Text = "20";
                Assert.False(Ok(dlg).Enabled);
                Assert.NotEmpty(Error(dlg));
            }
        }

        [Fact]
        public void GetString_AcceptsTextAsLongAsTheLimit()
        {
            using (var dlg = new GetString("Text", "Name:", "", 5))
            {
                // Five characters exactly meet the limit of 5, so the limit itself is accepted.
                Input(dlg).Text = "abcde";
                Assert.True(Ok(dlg).Enabled);
                Assert.Equal("abcde", dlg.Result);
                Assert.Equal("", Error(dlg));
            }
        }

        [Fact]
        public void GetString_RejectsTextOverTheLimit()
        {
            using (var dlg = new GetString("Text", "Name:", "", 5))
            {
                Input(dlg).Text = "abcdef";
                Assert.False(Ok(dlg).Enabled);
                // Six characters exceed the limit, and Result keeps its initial empty value, so
                // rejected text never reaches Result.
                Assert.Equal("", dlg.Result);
                Assert.NotEmpty(Error(dlg));
            }
        }
    }
}
