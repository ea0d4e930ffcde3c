/*
 * Registry contract that looks up, adds or replaces type converters by type.
 */
using System;

namespace RTC.Interface
{
    public interface ITypeConverterProvider
    {
        ITypeConverter Get(Type type);
        void Add(ITypeConverter converter);
        void Replace(ITypeConverter converter);
    }
}
