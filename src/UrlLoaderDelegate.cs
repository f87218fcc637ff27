/*
 * Callbacks for URL loads identified by integer id: progress, completion with WWW, or an error
 * string.
 */
using UnityEngine;

public interface UrlLoaderDelegate
{
    void OnProgressLoad(int id, WWW www);
    void OnCompleteLoad(int id, WWW www);
    void OnFailLoad(int id, string error);
}
