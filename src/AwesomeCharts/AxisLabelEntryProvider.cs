/*
 * Lets a type supply the label render entries drawn along an axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeCharts
{
    public interface AxisLabelEntryProvider
    {
        List<AxisLabelRendererExtry> getLabelRendererEntries();
    }

}
