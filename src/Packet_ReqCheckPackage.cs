/*
 * Request packet that asks whether a package was bought. Invoke sets _strURL to the package-check
 * path on the current server base and returns the identity fields plus package_id for SendPacket
 * to post as a form.
 */
using System.Collections.Generic;
using UnityEngine;

public class Packet_ReqCheckPackage : Packet
{
    public string os_type = string.Empty;
    public string player_id = string.Empty;
    public int account_uid = 0;
    public int package_id = 0;


    public override Dictionary<string, object> Invoke()
    {
        _strURL = string.Format("{0}{1}", CNetwork.I.GetURL_SERVER(), "/obrorel/api/purchase/packagecheck");

        var form = new Dictionary<string, object>();
        form.Clear();

        form.Add("os_type", os_type);
        form.Add("player_id", player_id);
        form.Add("account_uid", account_uid);
        form.Add("package_id", package_id);
        
        return form;
    }
}
