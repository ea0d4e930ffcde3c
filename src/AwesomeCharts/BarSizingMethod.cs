/*
 * Lists the two ways bars can be sized: STANDARD or SIZE_TO_FIT.
 */
using UnityEngine;

namespace AwesomeCharts
{
    public enum BarSizingMethod
    {
        STANDARD, //default behaviour
        SIZE_TO_FIT,
    }

}
