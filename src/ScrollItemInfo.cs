/*
 * Data for one scroll-list entry: its index, whether it is selected, and a name.
 */
using UnityEngine;

public class ScrollItemInfo
{
   
    public int _iIndex = 0;
    public bool _bSelected = false;
    public string _strName = string.Empty;

}
