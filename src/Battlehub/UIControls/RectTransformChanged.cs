/*
 * Callback type with no parameters, raised when a rect transform changes.
 */
using UnityEngine;

namespace Battlehub.UIControls
{
    public delegate void RectTransformChanged();
}
