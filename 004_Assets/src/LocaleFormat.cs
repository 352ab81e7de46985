/*
 * Lets a format string name a public property of the wrapped object, so {0:Title} yields
 * manager.Title as text.
 */
using System;


public class LocaleFormat : IFormattable
{
    private object _manager = null;

    public LocaleFormat(object manager)
    {
        _manager = manager;
    }

    public string ToString(string format, IFormatProvider provider)
    {
        return _manager.GetType().GetProperty(format).GetValue(_manager, null).ToString();
    }
}
