/*
 * Callback type that receives a line entry and its data set's index.
 */
using UnityEngine;

namespace AwesomeCharts
{
    public delegate void LineChartAction(LineEntry entry, int dataSetIndex);
}
