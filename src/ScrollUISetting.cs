/*
 * Sizes a tk2d scrollbar thumb and moves it to follow target_Object's horizontal offset in a
 * scrollable area. init must run before Update, so the start and travel values are set.
 */
using UnityEngine;

public class ScrollUISetting : MonoBehaviour {
	
	public tk2dSlicedSprite bar;
	public tk2dSlicedSprite bg;
	public tk2dUIScrollableArea scroll_area;
	public GameObject target_Object;
	private float barStartPosition;
	private float barEndPositon;
	private float barDefultSize = 50;
	
	public void init(){

		if (scroll_area.ContentLength <= 0 )
		{
			bar.dimensions = bg.dimensions;
		}
		else
		{
			float barWidth = ( ( bg.dimensions.x * gameObject.transform.position.x ) / scroll_area.ContentLength );
			
			if (barWidth <= 0 )
			{
				bar.dimensions = new Vector2(barDefultSize, bg.dimensions.y);
			}
			else
			{
				bar.dimensions = new Vector2(barWidth, bg.dimensions.y);
			}
		}



		// The thumb starts flush left and travels twice that distance. With bg 200 and bar 50, it
		// starts at -75, travels 150 and ends at +75.
		barStartPosition = -( bg.dimensions.x - bar.dimensions.x ) / 2;
		
		barEndPositon = barStartPosition * -1 * 2;
		
		bar.transform.localPosition = new Vector3(barStartPosition, 0 , -1 );
		
	}
	
	private void SetBarPosition(){
		
		float scrollX = target_Object.transform.localPosition.x;
		
		if( scrollX < 0 )
			scrollX *= -1;
		
		if( scroll_area.ContentLength == 0 ) return;
		
		float scrollRate = scrollX / scroll_area.ContentLength;
		
		bar.transform.localPosition = new Vector3(barStartPosition + barEndPositon * scrollRate, 0 , -1 );
		
	}
	
	void Update () {
		SetBarPosition();
	}
}
