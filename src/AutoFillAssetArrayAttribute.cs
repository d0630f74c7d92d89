/*
 * Unity property attribute storing a single property name, fixed once the attribute is
 * constructed.
 */
using System;
using UnityEngine;

public class AutoFillAssetArrayAttribute : PropertyAttribute
{
    public readonly string propertyName;
    public AutoFillAssetArrayAttribute(String propertyName)
    {
        this.propertyName = propertyName;
    }
}
