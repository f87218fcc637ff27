/*
 * Declares two void callback types: one without arguments, one taking an int index.
 */
using UnityEngine;

#region UnityDelegate
public delegate void DelegateHandler ();
public delegate void DelegateIndexHandler (int index);
#endregion
