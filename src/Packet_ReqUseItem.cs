/*
 * Request packet for in-game spending. Invoke sets _strURL to the in-game purchase path on the
 * current server base and returns the identity fields plus the use_items string, which is posted
 * as given.
 */
using System.Collections.Generic;
using UnityEngine;

public class Packet_ReqUseItem : Packet
{
    public string os_type = string.Empty;
    public string player_id = string.Empty;
    public int account_uid = 0;
    public string use_items = string.Empty;    

    public override Dictionary<string, object> Invoke()
    {
        _strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/purchase/ingame");

        var form = new Dictionary<string, object>();
        form.Clear();

        form.Add("os_type", os_type); 
        form.Add("player_id", player_id);
        form.Add("account_uid", account_uid);
        form.Add("use_items", use_items);       

        return form;
    }
}
