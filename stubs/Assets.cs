// Plain stand-in of the asset library APIs named below (TextMesh Pro, AwesomeCharts, Battlehub UIControls) for building and testing without the engine.

// TextMesh Pro
namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}

// AwesomeCharts
namespace AwesomeCharts
{
    public class AxisLabelRendererExtry { }
    public class BarEntry { }
    public class LineEntry { }
}

// Battlehub UIControls
namespace Battlehub.UIControls
{
    public class ItemContainer { }
    public class PopupWindowArgs { }
}
