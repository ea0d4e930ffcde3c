/*
 * Contract for a provider that returns an array of types.
 */
using System;

namespace RTC.Interface
{
    public interface ITypesProvider
    {
        Type[] GetTypes();
    }
}
