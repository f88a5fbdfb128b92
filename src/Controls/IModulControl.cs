/*
 * Contract for a module's control: it raises Connect, Read, Write and Reset to its host and
 * receives forwarded keys through KeyPressed.
 */
using System;
using System.Windows.Input;

namespace CymeLio.Controls
{
    public interface IModulControl
    {
        event EventHandler Connect;
        event EventHandler Read;
        event EventHandler Write;
        event EventHandler Reset;
        void KeyPressed(Key key);
    }
}
