/*
 * Minimal popup contract: anything implementing it exposes a single Close method.
 */
using UnityEngine;

public interface Popup
{
    void Close();

}
