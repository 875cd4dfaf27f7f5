/*
 * BaseDto subclass that holds a byte array and a name.
 */
using UnityEngine;
using FOX3api;

public class HttpResponseBinary : BaseDto
{
    public byte[] bytes;
    public string name;
}
