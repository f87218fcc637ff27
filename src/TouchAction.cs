/*
 * Turns keyboard keys and screen touches into a pressed state for each lane, and reports every
 * change to a delegate. Init sets the lane count and key bindings. UpdateTouch reads keys, then
 * touches, then reports changes. TouchStart takes touch points passed in as a string. Whichever
 * input kind came last, touch or key press, decides which state array drives the lanes.
 */
using UnityEngine;
using System;

public class TouchAction : MonoBehaviour
{
	const float DEFAULT_SCREEN_WIDTH = 1280;
	const float DEFAULT_SCREEN_HEIGHT = 720;

	const float TOUCH_WIDTH = 1200;
	const float TOUCH_HEIGHT = 300; // y만 (position.y of note)

	/// <summary>
	/// At the 1280-wide reference size the lanes span 1200 pixels starting 40 in, so they end at
	/// 1240, which matches endPos. All three values scale with Screen.width.
	/// </summary>
	const float TOUCH_WIDTH_RATE = (TOUCH_WIDTH / DEFAULT_SCREEN_WIDTH);
	const float TOUCH_HEIGHT_RATE = (TOUCH_HEIGHT / DEFAULT_SCREEN_HEIGHT);
	
	const float TOUCH_START = 40;
	const float TOUCH_START_RATE = TOUCH_START / DEFAULT_SCREEN_WIDTH;

	private TouchControllerDelegate _delegate;
	
	private bool isActive = false;

	private KeyCode[] arrayKeyCode;
	private bool[] arrayKeyStatus;
	private bool[] arrayKeyDown;
	//모바일 터치 이벤트
	private bool[] arrayTouchDown;
	
	private int mouseDownIndex = -1;
	
	private int keyCount = 0;

	private bool inputTouch = false;

	private float curTime;
	private int input_count;

	public bool IsActive
	{
		get { return isActive;}
	}

	public void Init( int _keyCount, TouchControllerDelegate __delegate)
	{
		_delegate = __delegate;
		
		keyCount = _keyCount;

		Debug.Log("setting key - " + keyCount);

		arrayKeyCode = new KeyCode[keyCount];
		arrayKeyStatus = new bool[keyCount];
		
		arrayKeyDown = new bool[keyCount];
		arrayTouchDown = new bool[keyCount];
		
		mouseDownIndex = -1;
		
		// Counts other than 3, 4, 5 and 7 only log a warning. The bindings stay at KeyCode.None,
		// yet the controller is still marked active.
		switch(keyCount)
		{
		case 3:
			arrayKeyCode[0] = KeyCode.D;
			arrayKeyCode[1] = KeyCode.J;
			arrayKeyCode[2] = KeyCode.K;
			break;
		case 4:
			arrayKeyCode[0] = KeyCode.S;
			arrayKeyCode[1] = KeyCode.D;
			arrayKeyCode[2] = KeyCode.J;
			arrayKeyCode[3] = KeyCode.K;
			break;
		case 5:
			arrayKeyCode[0] = KeyCode.S;
			arrayKeyCode[1] = KeyCode.D;
			arrayKeyCode[2] = KeyCode.J;
			arrayKeyCode[3] = KeyCode.K;
			arrayKeyCode[4] = KeyCode.L;
			break;
		case 7:
			arrayKeyCode[0] = KeyCode.S;
			arrayKeyCode[1] = KeyCode.D;
			arrayKeyCode[2] = KeyCode.F;
			arrayKeyCode[3] = KeyCode.Space;
			arrayKeyCode[4] = KeyCode.J;
			arrayKeyCode[5] = KeyCode.K;
			arrayKeyCode[6] = KeyCode.L;
			break;
		default:
			Debug.LogWarning("warning - the key count is not correct");
			break;
		}
		
		isActive = true;
	}
	
	public void TouchStart(string param)
	{
		if( _delegate == null )
			return;
		
		
		
		for( int i = 0; i < keyCount ; ++i )
		{
			arrayTouchDown[i] = false;
		}

		// Expects a count followed by that many "x|y" pairs, as in "2,100|50,600|80". Each y is
		// flipped against Screen.height before the lane lookup.
		string[] substring = param.Split(',');
		int count = int.Parse(substring[0]);
		
		for( int i = 0; i < count ; ++i )
		{
			string sub = substring[i+1];
			string[] pos = sub.Split('|');
			
			int index = GetLineIndex(new Vector2(float.Parse(pos[0]), Screen.height - float.Parse(pos[1])));
			
			if( index >= 0 && index < keyCount )
			{
				arrayTouchDown[index] = true;
				inputTouch = true;
			}
		}
		
		ChangeTouch();

		curTime = Time.time;
	}

	private void CheckTouchEnd ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		if (Input.touchCount == 0) {
			for(int i=0; i<keyCount; i++) {
				arrayTouchDown[i] = false;
			}
		}
	}
	
	//실제 키에 영향을 주는 부분은 여기...
	public void UpdateTouch() //건드리지 마세요...
	{
		if( !isActive )
			return;
		
		// Keys are read before touches, so a touch on a lane in the same frame switches the source
		// back to touch. ChangeTouch runs last to report the merged result.
		CheckKeyboard();
		CheckTouchEnd(); //터칭이 풀려도 계속 누르고 있는 문제 해결
		CheckTouch();
		ChangeTouch();
	}
	
	private void ChangeTouch()
	{
		for( int i = 0; i < keyCount ; ++i )
		{
			// inputTouch picks the source for every lane. ChangedKey fires only for lanes whose
			// state differs from the last reported one, so the delegate sees presses and releases,
			// not held states.
			if( inputTouch )
			{
				if( arrayTouchDown[i] != arrayKeyStatus[i] )
				{
					if( arrayTouchDown[i] != arrayKeyStatus[i] )
					{
						arrayKeyStatus[i] = arrayTouchDown[i];
					}
					
					if( _delegate != null )
					{
						_delegate.ChangedKey(i, arrayKeyStatus[i]);
					}
				}
			}
			else
			{
				if( arrayKeyDown[i] != arrayKeyStatus[i] )
				{
					if( arrayKeyDown[i] != arrayKeyStatus[i] )
					{
						arrayKeyStatus[i] = arrayKeyDown[i];
					}
					
					if( _delegate != null )
					{
						_delegate.ChangedKey(i, arrayKeyStatus[i]);
					}
				}	
			}
		}
	}
	
	private void CheckKeyboard()
	{
		for( int i = 0; i < keyCount ; ++i )
		{
			if( Input.GetKeyDown( arrayKeyCode[i] ) )
			{
				arrayKeyDown[i] = true;
				inputTouch = false;
			}
			
			if( Input.GetKeyUp( arrayKeyCode[i] ) )
			{
				arrayKeyDown[i] = false;
			}
		}
	}
	
	private void CheckTouch()
	{
		for( int i = 0; i < keyCount ; ++i )
		{
			// Touch state is rebuilt from scratch each frame, so a lane stays down only while a
			// finger is on it.
			arrayTouchDown[i] = false;
		}
		
		foreach( Touch t in Input.touches )
		{
			int[] index = GetLineIndexArr(t.position);

			for( int i = 0; i < index.Length ; ++i )
			{
				if( index[i] >= 0 && index[i] < keyCount )
				{
					arrayTouchDown[index[i]] = true;
					inputTouch = true;
				}
			}
		}
	}

	private int GetLineIndex( Vector3 position )
	{
		
		//블록 전체 넓이
		float width = Screen.width * TOUCH_WIDTH_RATE;
		float height = Screen.height * TOUCH_HEIGHT_RATE;

		float startPos = Screen.width * TOUCH_START_RATE;
		
		float endPos = Screen.width - startPos;

		//wide of block
		float area = width / keyCount;
		
		// Only the bottom band of the screen counts: its height is 300/720 of the screen, which is
		// 300 pixels on a 720-high screen.
		if( position.y < 0 || position.y > height)
		{
			return -1;
		}
		
		if( position.x < 0 || position.x > Screen.width)
		{
			return -1;
		}
		
		if( position.x <= startPos)
		{
			return 0;
		}
		
		if( position.x >= endPos )
		{
			return keyCount - 1;
		}
		
		float blockXPos = position.x - startPos;
		
		//numbering of block
		int index = Mathf.FloorToInt(blockXPos / area);

		return index;
	}
	
	//한 블록에 터치 두개 이상이면 체크해줘야 함
	private int[] GetLineIndexArr( Vector3 position )
	{
		int[] index = new int[2] {-1, -1};
		//블록 전체 넓이
		float width = Screen.width * TOUCH_WIDTH_RATE;		
		
		float startPos = Screen.width * TOUCH_START_RATE;
		
		float endPos = Screen.width - startPos;
		
		//wide of block
		float area = width / keyCount;	
		
		
		if( position.x <= startPos)
		{
			index[0] = 0;
			return index;
		}

		if( position.x >= endPos )
		{
			index[0] = keyCount - 1;
			return index;
		}

		float blockXPos = position.x - startPos;
		
		//numbering of block
		float numIndex = blockXPos / area;

		//zero
		index[0] = Mathf.FloorToInt(numIndex);


		//between
		if( ( numIndex % 1) > 0.9 )
		{
			index[1] = index[0] + 1;
		} 
		else if ( ( numIndex % 1 ) < 0.1 )
		{
			index[1] = index[0] - 1;
		} 
		else
		{
			index[1] = -1;
		}

		return index;
	}

	public bool IsTouched(int index)
	{
		// Indexes at or above keyCount give false.
		if( index < keyCount )
			return arrayKeyStatus[index];
		
		return false;
	}
}
