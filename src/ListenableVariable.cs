/*
 * Holds a value and calls every listener with the new value on each SetValue, even when the value
 * is unchanged; Destroy drops the listeners but keeps the value.
 */
using System;
using Norbevex.Foundation.Base;

public class ListenableVariable<T> : Destroyable
{
    private T value;
    /// <summary>
    /// Starts with a no-op handler, so invoking it never meets a null delegate.
    /// </summary>
    private event Action<T> onValueChanged = a => { };

    public ListenableVariable(T initialValue)
    {
        value = initialValue;
    }
    
    public T Value()
    {
        return value;
    }

    public void SetValue(T value)
    {
        this.value = value;
        onValueChanged(value);
    }

    public void AddListener(Action<T> callback)
    {
        onValueChanged += callback;
    }

    public void Destroy()
    {
        onValueChanged = a => { };
    }
}
