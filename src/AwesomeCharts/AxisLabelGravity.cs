/*
 * Lists the two label gravity values for an axis: START or END.
 */
using UnityEngine;

namespace AwesomeCharts
{
    public enum AxisLabelGravity
    {
        START,
        END,

    }
}
