/*
 * Sequential-layout interop struct passing a byte count with a pointer to the bytes.
 */
using System;
using System.Runtime.InteropServices;

using Byte = System.Byte;
using Data_B = System.IntPtr; // Byte*

[StructLayout(LayoutKind.Sequential)]
internal struct NimbleBridge_Data {
    public int length;
    public Data_B bytes;
}
