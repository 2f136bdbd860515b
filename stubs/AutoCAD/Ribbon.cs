// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
// WPF does not run here: images are System.Drawing images and nothing is drawn.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        public static RibbonControl Ribbon { get; set; }
    }

    public partial class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    }

    public partial class RibbonTab
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public enum RibbonItemSize { Standard = 0, Large = 1 }

    public partial class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public object ToolTip { get; set; }
        public RibbonItemSize Size { get; set; }
    }

    public partial class RibbonButton : RibbonItem
    {
        public object CommandParameter { get; set; }
        public ICommand CommandHandler { get; set; }
        public Orientation Orientation { get; set; }
    }
}
