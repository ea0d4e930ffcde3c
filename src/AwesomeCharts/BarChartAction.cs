/*
 * Callback type that receives a bar entry and its data set's index.
 */
using UnityEngine;

namespace AwesomeCharts
{
    public delegate void BarChartAction(BarEntry entry, int dataSetIndex);
}
