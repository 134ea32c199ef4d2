/*
 * Plain data holder for one x-range on a chart, drawn as a fill or a border only, with optional
 * label text, colours and vertical text alignment.
 */
namespace QuantAnalyzer.Stats
{
    public class AreaFill
    {
        public string color = "#999";
        public string borderColor;
        public bool borderOnly;
        public int borderThickness = 1;
        public long xFrom;
        public long xTo;
        public string text = "";
        public string textColor = "black";
        public string verticalAlign = "top";
    }
}
