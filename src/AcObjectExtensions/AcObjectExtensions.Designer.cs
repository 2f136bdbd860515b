using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace AcObjectExtensions
{
    /// <summary>
    /// Ressourcenklasse für Symbole
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class AcObjectExtensions
    {
        static ResourceManager _resourceMan;
        static CultureInfo _resourceCulture;

        internal AcObjectExtensions()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(_resourceMan, null))
                {
                    _resourceMan = new ResourceManager("AcObjectExtensions",
                        typeof(AcObjectExtensions).Assembly);
                }
                return _resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return _resourceCulture; }
            set { _resourceCulture = value; }
        }

        internal static Bitmap cmdIcon
        {
            get
            {
                object _obj = ResourceManager.GetObject("cmdIcon", _resourceCulture);
                return (Bitmap)_obj;
            }
        }
    }
}
