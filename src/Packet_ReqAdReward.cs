/*
 * Request packet for the ad reward. Invoke points _strURL at the ad-play path on the current
 * server base and returns the OS type, player ID and account ID as form fields for SendPacket to
 * post.
 */
using System.Collections.Generic;
using UnityEngine;

public class Packet_ReqAdReward : Packet
{
    public string os_type = string.Empty;
    public string player_id = string.Empty;
    public int account_uid = 0;


    public override Dictionary<string, object> Invoke()
    {
        _strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/game/play/ad");

        var form = new Dictionary<string, object>();
        form.Clear();

        form.Add("os_type", os_type);
        form.Add("player_id", player_id);
        form.Add("account_uid", account_uid);

        return form;
    }
}
