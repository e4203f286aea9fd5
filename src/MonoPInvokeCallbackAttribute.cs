/*
 * Attribute taking a Type argument that its empty constructor discards.
 */
using System;
public sealed class MonoPInvokeCallbackAttribute : Attribute {
    public MonoPInvokeCallbackAttribute(Type type) {}
}
