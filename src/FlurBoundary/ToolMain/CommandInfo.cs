/*
 * Holds the ribbon data for one command: the command string, a display name, a description,
 * whether a ribbon button is wanted, and an icon stored as BMP bytes. Where no description or name
 * is passed, the command string fills them in. Constructors given a bitmap encode that bitmap.
 * Those with a description but no bitmap fall back to the embedded cmdIcon resource. Only the
 * command-and-flag overload leaves ImageData null.
 */
using System;
using System.Windows.Media;

using System.IO;
using System.Drawing.Imaging;
using System.ServiceModel.Description;


namespace FlurBoundary.ToolMain
{
    class CommandInfo
    {
        //Klasse speichert die RibbonCommands für den Startup ab

        string _Name;
        string _Command;
        string _Description;

        bool _CreateRibbonButton=false;


        private byte[] _ImageData;

        public string Name { get { return _Name; } set { _Name = value; } }
        public string Command { get { return _Command; } set { _Command = value; } }
        public string Description { get { return _Description; } set { _Description = value; } }
        /// <summary>
        /// Built on each read; for example, command FLB with description Flur gives -&gt; Flur:
        /// "FLB".
        /// </summary>
        public string LoadMessage { get { return "-> " + _Description + ": \"" + _Command + "\""; } }
        public bool CreateRibbonButton { get { return _CreateRibbonButton; } set { _CreateRibbonButton = value; } }
        /// <summary>
        /// The array is returned as stored, so a caller's changes to it show up in this instance.
        /// </summary>
        public System.Byte[] ImageData { get { return _ImageData; } set { _ImageData = value; } }

        public CommandInfo(string _cmd, bool _CreateButton)
        {
            _Command = _cmd;
            _Description = _cmd;
            _Name = _cmd;
            _CreateRibbonButton = _CreateButton;

        }


        public CommandInfo(string _cmd, bool _CreateButton, System.Drawing.Bitmap _img)
        {
            _Command = _cmd;
            _Description = _cmd;
            _Name = _cmd;
            _CreateRibbonButton = _CreateButton;

            // The bitmap is written to memory as BMP, and ToArray copies the bytes out. After
            // that, ImageData no longer depends on the stream or the source bitmap.
            System.IO.MemoryStream _bm = new System.IO.MemoryStream();
            _img.Save(_bm, System.Drawing.Imaging.ImageFormat.Bmp);

            _ImageData = _bm.ToArray();
        }

        /// <summary>
        /// Name and command take the same string here; only the description is set separately.
        /// </summary>
        public CommandInfo(string _cmd, string _beschreibung, bool _CreateButton)
        {
            _Name = _cmd;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;

            SetEmptyImage();
        }
        public CommandInfo(string _cmd, string _beschreibung, bool _CreateButton, System.Drawing.Bitmap _img)
        {
            _Name = _cmd;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;

            System.IO.MemoryStream _bm = new System.IO.MemoryStream();
            _img.Save(_bm, System.Drawing.Imaging.ImageFormat.Bmp);

            _ImageData = _bm.ToArray();
        }
        /// <summary>
        /// This overload and the next are the only ones where the display name can differ from the
        /// command string.
        /// </summary>
        public CommandInfo(string _cmd, string _beschreibung, string _name, bool _CreateButton)
        {
            _Name = _name;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;

            SetEmptyImage();
        }
        public CommandInfo(string _cmd, string _beschreibung, string _name, bool _CreateButton, System.Drawing.Bitmap _img)
        {
            _Name = _name;
            _Command = _cmd;
            _Description = _beschreibung;
            _CreateRibbonButton = _CreateButton;

            System.IO.MemoryStream _bm = new System.IO.MemoryStream();
            _img.Save(_bm, System.Drawing.Imaging.ImageFormat.Bmp);

            _ImageData = _bm.ToArray();
        }
        /// <summary>
        /// Loads the cmdIcon resource into ImageData using the same BMP encoding as a passed-in
        /// bitmap, so consumers always see one image format.
        /// </summary>
        void SetEmptyImage()
        {
            System.Drawing.Bitmap _thisImageIco = FlurBoundary.Properties.Resources.cmdIcon;
            System.IO.MemoryStream _bm = new System.IO.MemoryStream();
            _thisImageIco.Save(_bm, System.Drawing.Imaging.ImageFormat.Bmp);

            _ImageData = _bm.ToArray();
        }

    }
}
