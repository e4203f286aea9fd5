/*
 * Field attribute holding a method name and a button width, both read by whichever property drawer
 * handles it.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Not readonly, so a new value affects only attributes created afterwards.
    /// </summary>
    public static float kDefaultButtonWidth = 150f;

    public readonly string MethodName;

    private float _buttonWidth = kDefaultButtonWidth;

    public InspectorButtonAttribute(string MethodName)
    {
        this.MethodName = MethodName;
    }

    public float ButtonWidth
    {
        get { return _buttonWidth; }
        set { _buttonWidth = value; }
    }
}
