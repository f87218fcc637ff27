/*
 * Declares a single void callback type that takes no parameters.
 */
using UnityEngine;

public delegate void _nativedelegate();
