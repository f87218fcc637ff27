/*
 * Shows one mode disk lit or dimmed. View sets a sprite at full color and plays its Animation. The
 * named Hide sets a grayed sprite with the animation stopped, and the parameterless Hide swaps to
 * "disk_dark" without touching color. isView records which was applied last.
 */
using UnityEngine;

public class ModeDisk : MonoBehaviour
{
    private bool isView;

    public void View(string spriteName)
    {
        tk2dSprite spr = GetComponent<tk2dSprite>();

        spr.SetSprite(spriteName);
        spr.color = Color.white;
        GetComponent<Animation>().Play();

        isView = true;
    }

    public void Hide(string spriteName)
    {
        tk2dSprite spr = GetComponent<tk2dSprite>();

        spr.SetSprite(spriteName);
        spr.color = Color.gray;
        GetComponent<Animation>().Stop();

        isView = false;
    }

    public void Hide()
    {
        GetComponent<tk2dSprite>().SetSprite("disk_dark");
        GetComponent<Animation>().Stop();

        isView = false;
    }
}
