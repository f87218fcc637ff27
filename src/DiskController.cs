/*
 * Drives a ring of mode disks that the user spins by dragging vertically. Each step rotates the
 * ring 90 degrees and moves the selected mode one forward or back, wrapping at modeCount. Update
 * turns mouse input into a drag angle. MoveLeft and MoveRight start a step and refresh images
 * through SetMode and depth through SetDepth, and ChangeAngle animates the step frame by frame
 * through MoveDisk. Init must run first because SetMode calls the stored mode handler. The
 * 90-degree spacing and SetDepth's modulo 4 assume four disks.
 */
using UnityEngine;

public class DiskController : MonoBehaviour
{
    public tk2dUIScrollableArea scrollbarArea;
    public ModeDisk[] disks;
    public int modeCount;

    /// <summary>
    /// Base ring angle in degrees; it changes only by whole 90-degree steps when an animation ends.
    /// </summary>
    public float angle;
    /// <summary>
    /// Added to progress each frame, so one step lasts 13 frames (0.08 × 13 = 1.04, the first value
    /// at or above 1).
    /// </summary>
    private float moveSpeed = 0.08f;
    private float progress;
    private float dir;
    private float mouseAngle;

    private Vector3 downPos;
    private Vector3 clickPos;
    private bool isMove;
    
    /// <summary>
    /// diskIndex and modeIndex move in opposite directions on every step.
    /// </summary>
    private int diskIndex;
    private int modeIndex;
    private DelegateIndexHandler _OnModeHandler;

    private void SetFristJoin(bool isFristJoin)
    {
        PlayerPrefs.SetInt("FristJoin", 1);
    }

    public void Init(int index, DelegateIndexHandler OnModeHandler)
    {
        modeIndex = index;
        _OnModeHandler = OnModeHandler;
        
        SetMode();
        MoveDisk(0);
    }
    
    public void SetMode()
    {
        // Because disks and modes step in opposite directions, the disk after the current one
        // holds the previous mode's image and the disk before it holds the next mode's, both
        // grayed; only the current disk is lit.
        int prevModeIndex = Defines.GetPrevAddress(3, modeIndex);
        int prevDiskIndex = Defines.GetPrevAddress(disks, diskIndex);
        int nextModeIndex = Defines.GetNextAddress(3, modeIndex);
        int nextDiskIndex = Defines.GetNextAddress(disks, diskIndex);

        string prevDiskImage = MyGameInfo.I.GetDiscData(prevModeIndex, 1).disk_img;

        string currDiskImage = MyGameInfo.I.GetDiscData(modeIndex, 1).disk_img;

        string nextDiskImage = MyGameInfo.I.GetDiscData(nextModeIndex, 1).disk_img;

        disks[nextDiskIndex].Hide(prevDiskImage);
        disks[diskIndex].View(currDiskImage);
        disks[prevDiskIndex].Hide(nextDiskImage);

        _OnModeHandler(modeIndex);
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            
            // The press must hit this collider, and a second ray that stops 5 units short of that
            // hit must find nothing, so any collider in front swallows the press.
            if (GetComponent<Collider>().Raycast(ray, out hit, 100000000.0F))
            {
                if (Physics.Raycast(ray, hit.distance - 5F)) 
                        return;
                clickPos = Input.mousePosition;

                // A press during an animation records clickPos but starts no drag.
                if (isMove) return;
                downPos = Input.mousePosition;
            }
            
        }
        
        if (Input.GetMouseButtonUp(0))
        {
            // mouseAngle is the vertical drag in pixels divided by 20, so a drag under 100 pixels
            // snaps back; a release with no drag also resets the ring here.
            if (Mathf.Abs(mouseAngle) < 5)
            {
                downPos = Vector3.zero;
                mouseAngle = 0;
                
                MoveDisk(angle);
                
                return;
            }
            
            EffectSound.Instance.PlayEffectSound(SOUND_INDEX.TITLE_DISK_MOVE);
            // Dragging up gives a positive angle and steps left; dragging down steps right.
            if (mouseAngle > 0)
                MoveLeft();
            else MoveRight();
            
            downPos = Vector3.zero;
        }

        // A zero downPos means no drag is active.
        if (downPos != Vector3.zero)
        {
            mouseAngle = (Input.mousePosition.y - downPos.y) / 20;
            MoveDisk(angle + mouseAngle);
        }

        ChangeAngle();
    }

    private void MoveRight()
    {
        if (isMove) return;
        
        dir = -1;
        isMove = true;

        diskIndex++;
        modeIndex--;
        
        if (diskIndex == disks.Length) diskIndex = 0;
        if (modeIndex < 0) modeIndex = modeCount - 1;
        
        SetMode();
        SetDepth();
    }

    private void MoveLeft()
    {
        if (isMove) return;
        
        dir = 1;
        isMove = true;

        diskIndex--;
        modeIndex++;
        
        if (diskIndex < 0) diskIndex = disks.Length - 1;
        if (modeIndex == modeCount) modeIndex = 0;
        
        SetMode();
        SetDepth();
    }
    
    void ChangeAngle()
    {
        if (!isMove) return;

        // The step starts where the drag left the ring and covers the rest of 90 degrees. For
        // example, with mouseAngle 30 and dir 1, the ring goes from angle+30 toward angle+30+60,
        // which is angle+90.
        float newAngle = angle + mouseAngle + Mathf.Lerp(0, 90 - Mathf.Abs(mouseAngle), progress) * dir;
        progress += moveSpeed;
        
        MoveDisk(newAngle);

        // On completion the base angle takes the step and the ring snaps to it exactly.
        if (progress >= 1)
        {
            angle += 90f * dir;
            progress = 0;
            mouseAngle = 0;
            
            MoveDisk(angle);

            isMove = false;
        }
    }

    void MoveDisk(float angle)
    {
        Vector3[] pos = new Vector3[disks.Length];
        
        for (int i = 0; i < disks.Length; i++)
        {
            // Disk i sits at angle + i×90 on an ellipse with x radius 110 and y radius 138; z is
            // kept so the ordering from SetDepth survives.
            pos[i].x = 110 * Mathf.Cos(MyGameInfo.I.GetRandian(angle + i * 90));
            pos[i].y = 138 * Mathf.Sin(MyGameInfo.I.GetRandian(angle + i * 90));
            pos[i].z = disks[i].transform.localPosition.z;
            
            disks[i].transform.localPosition = pos[i];
        }
    }

    void SetDepth()
    {
        for (int i = 0; i < disks.Length; i++)
        {
            Vector3 v = disks[i].transform.localPosition;
            v.z = -1;
            
            // The selected disk is nearest (z -2), the opposite disk farthest (z 0), and the other
            // two sit between; e.g. diskIndex 3 puts disk 1 at z 0.
            if (i == diskIndex) 
                v.z = -2;
            else if (i == (diskIndex + 2) % 4)
                v.z = 0;
            
            disks[i].transform.localPosition = v;
        }
    }
}
