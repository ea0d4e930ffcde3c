/*
 * Contract for a converter that turns a regex match string into an object of its Type.
 */
using System;
using UnityEngine;

namespace RTC.Interface
{
    public interface ITypeConverter
    {
        Type Type { get; }
        string Regex { get; }
        object ConvertFrom(string regexMatch);
    }
}
