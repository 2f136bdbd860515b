/*
 * Bundles the data needed to register one command: the command string, a display name, a
 * description, a ribbon-button flag and icon bytes. Constructors without a separate name or
 * description copy the command string into those fields. Every icon, whether supplied or the
 * shared default, is stored as BMP-encoded bytes rather than as a Bitmap.
 */
using System.Drawing;
using System.IO;

using FlurBoundary.Properties;

namespace FlurBoundary.ToolMain
{
    internal class CommandInfo
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Command;
        public string Command
        {
            get { return _Command; }
            set { _Command = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Built on each read from the current description and command. For example, description
        /// Draw and command DRW give -&gt; Draw: "DRW".
        /// </summary>
        public string LoadMessage
        {
            get { return "-> " + _Description + ": \"" + _Command + "\""; }
        }

        private bool _CreateRibbonButton;
        public bool CreateRibbonButton
        {
            get { return _CreateRibbonButton; }
            set { _CreateRibbonButton = value; }
        }

        private byte[] _ImageData;
        public byte[] ImageData
        {
            get { return _ImageData; }
            set { _ImageData = value; }
        }

        /// <summary>
        /// This is the only constructor that stores no image, so ImageData stays null. The other
        /// constructors that take no bitmap store the default icon instead.
        /// </summary>
        public CommandInfo(string _cmd, bool _CreateButton)
        {
            _Command = _cmd;
            _Description = _cmd;
            _Name = _cmd;
            _CreateRibbonButton = _CreateButton;
        }

        /// <summary>
        /// The bitmap is re-encoded as BMP whatever its source format. A null image throws on Save
        /// before ImageData is set.
        /// </summary>
        public CommandInfo(string _cmd, bool _CreateButton, Bitmap _img)
        {
            _Command = _cmd;
            _Description = _cmd;
            _Name = _cmd;
            _CreateRibbonButton = _CreateButton;
            using (MemoryStream ms = new MemoryStream())
            {
                _img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                // ToArray copies the written bytes, so the array stays valid after the stream is
                // disposed.
                _ImageData = ms.ToArray();
            }
        }

        /// <summary>
        /// Name and Command both receive the command string. With no bitmap given, the shared
        /// default icon is stored.
        /// </summary>
        public CommandInfo(string _cmd, string _beschreibung, bool _CreateButton)
        {
            _Name = _cmd;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;
            
            SetEmptyImage();
        }

        public CommandInfo(string _cmd, string _beschreibung, bool _CreateButton, Bitmap _img)
        {
            _Name = _cmd;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;
            using (MemoryStream ms = new MemoryStream())
            {
                _img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                _ImageData = ms.ToArray();
            }
        }

        /// <summary>
        /// Only the constructors that take a _name argument let Name differ from Command.
        /// </summary>
        public CommandInfo(string _cmd, string _beschreibung, string _name, bool _CreateButton)
        {
            _Name = _name;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;

            SetEmptyImage();
        }

        public CommandInfo(string _cmd, string _beschreibung, string _name, bool _CreateButton, Bitmap _img)
        {
            _Name = _name;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;
            using (MemoryStream ms = new MemoryStream())
            {
                _img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                _ImageData = ms.ToArray();
            }
        }


        /// <summary>
        /// Encodes the shared cmdIcon bitmap in the same BMP byte form as supplied images.
        /// ImageData therefore has one format in every case except the two-argument constructor.
        /// </summary>
        private void SetEmptyImage()
        {
            Bitmap bmpImage = AcObjectExtensions.AcObjectExtensions.cmdIcon;
            using (MemoryStream ms = new MemoryStream())
            {
                bmpImage.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                _ImageData = ms.ToArray();
            }
        }
    }
}
