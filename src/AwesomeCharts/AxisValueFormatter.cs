/*
 * Turns an axis value, with its index and range, into label text.
 */
namespace AwesomeCharts
{
    public interface AxisValueFormatter
    {
        string FormatAxisValue(int index, float value, float minValue, float maxValue);
    }

}
