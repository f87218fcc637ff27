/*
 * Switches a key-count indicator to 3, 4 or 5 keys by setting a sprite and the effect material's
 * texture, then reactivates the effect object.
 */
using UnityEngine;

public class KeyEffect : MonoBehaviour
{
    public Texture[] keyTextures;
    public tk2dSprite keySprite;
    public Material effectMat;
    public GameObject effectObj;

    public void Setkey(KEY_TYPE _eCurrKeyType)
    {
        // Turned off before the swap and on after, so its components are disabled and enabled
        // again with the new texture. Any other key type keeps the old texture and sprite but is
        // still toggled.
        effectObj.SetActive(false);

        if (_eCurrKeyType == KEY_TYPE._3KEY)
        {
            // keyTextures is indexed 0 to 2 for 3, 4 and 5 keys, so it needs three entries.
            effectMat.mainTexture = keyTextures[0];
            keySprite.SetSprite("3key");
        }else if (_eCurrKeyType == KEY_TYPE._4KEY)
        {
            effectMat.mainTexture = keyTextures[1];
            keySprite.SetSprite("4key");
        }else if (_eCurrKeyType == KEY_TYPE._5KEY)
        {
            effectMat.mainTexture = keyTextures[2];
            keySprite.SetSprite("5key");
        }
        
        effectObj.SetActive(true);
    }
}
