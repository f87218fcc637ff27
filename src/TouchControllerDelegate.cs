/*
 * Callback for a key index switching between pressed and released states.
 */
using UnityEngine;

public interface TouchControllerDelegate
{
    void ChangedKey(int index, bool isDown);



}
