/*
 * Declares a marker attribute that has no members and may be applied only to properties.
 */
using System;

namespace CymeLio.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BindableAttribute : Attribute
    {
    }
}
