/*
 * Lists the two directions an axis can run: vertical or horizontal.
 */
using UnityEngine;

namespace AwesomeCharts
{
    public enum AxisOrientation
    {
        VERTICAL,
        HORIZONTAL,
    }
}
