/*
 * Empty class with no members; it only declares a type.
 */
using UnityEngine;

public class HttpResponseBase {
}
