/*
 * Callback type that receives the arguments of a popup window action.
 */
namespace Battlehub.UIControls
{
    public delegate void PopupWindowAction(PopupWindowArgs args);
}
