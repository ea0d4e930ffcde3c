/*
 * Lists the four extender border sides as an enum Unity can serialize.
 */
using UnityEngine;
using LivelyChatBubbles;
using System;

namespace LivelyChatBubbles
{
    [System.Serializable]
    public enum ExtenderBorderEnum
    {
        Bottom,
        Left,
        Right,
        Top,
    }
}
