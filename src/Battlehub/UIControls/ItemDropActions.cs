/*
 * Lists drop placements, with None as zero, and declares a callback that takes an item container
 * and its pointer event data.
 */
using UnityEngine.EventSystems;

namespace Battlehub.UIControls
{
    public enum ItemDropAction
    {
        None = 0,
        SetLastChild,
        SetPrevSibling,
        SetNextSibling,
    }

    public delegate void ItemEventHandler(ItemContainer sender, PointerEventData eventData);
}
