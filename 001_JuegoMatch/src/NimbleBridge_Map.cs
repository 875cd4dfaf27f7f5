/*
 * Sequential-layout interop struct holding an entry count plus pointers to the keys and the
 * values.
 */
using System;
using System.Runtime.InteropServices;

using Map_K = System.IntPtr; // Object*
using Map_V = System.IntPtr; // Object*

[StructLayout(LayoutKind.Sequential)]
internal struct NimbleBridge_Map {
    public int length;
    public Map_K keys;
    public Map_V values;
}
