/*
 * Callbacks for skin loading progress and the loaded objects keyed by integer.
 */
using UnityEngine;
using System.Collections.Generic;

public interface SkinLoaderDeleagte
{
    void OnResultSkinLoader(Dictionary<int, Object> dicSkin);
    void OnProgressSkinLoader(float progress);
}
