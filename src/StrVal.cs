/*
 * Attribute holding one string, set by its constructor and read through Value.
 */
using System;

public class StrVal : Attribute
{
    private string _value;

    public StrVal(string value)
    {
        _value = value;
    }

    public string Value { get { return _value; } }
}
