/*
 * Plain data holders for a host and port, and for a patch list under one base URL that names
 * resource files, each with an integer version.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class ServerInfo
{
    public string _strHost;
    public int _iPort;
}

public class PatchInfo
{
    public string os;
    public string base_url;
    public List<Resource> resources;
}

public class Resource
{
    public string file;
    public int ver;
}
