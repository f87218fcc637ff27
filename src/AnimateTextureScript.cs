/*
 * Scrolls the first material's main texture vertically every frame from playTuneCount and
 * playSpeed, and shows or hides three overlay lines by setting the tint alpha of materials 2 to 4.
 */
using UnityEngine;

public class AnimateTextureScript : MonoBehaviour
{
	public const int BOARD_ROW = 5;
	
	public float playTuneCount {set; get;}
	public float playSpeed {set; get;}
	
    private int columns = 1;

    void Start()
    {
		playTuneCount = 0;
    }
    void Update()
    {
		updateBoard();
    }
	
	void updateBoard()
	{
		Material[] mats = renderer.materials;
		if(mats.Length > 0)
		{
			// Example: playTuneCount 2 and playSpeed 0.5 give an offset of 1 + 4 = 5.
			float scroll = playTuneCount * playSpeed + BOARD_ROW - 1.0F;
			mats[0].SetTextureOffset("_MainTex", new Vector2(0, scroll));
		}
	}

	void refreshTextureScale()
    {
        Material[] mats = renderer.materials;
        if (mats.Length >= 1)
            mats[0].SetTextureScale("_MainTex", new Vector2(columns, BOARD_ROW));
    }
	
	public void EnableLine(int lineIndex, bool enable)
	{
		if(lineIndex > 2)
			return;
		
		Color enableColor;
		if(enable == true)
			enableColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		else
			enableColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		
		Material[] mats = renderer.materials;
		if (mats.Length >= 5)
		{
			// Line indexes 0 to 2 map to materials 2 to 4.
			mats[lineIndex + 2].SetColor("_TintColor", enableColor);
		}
	}
}
