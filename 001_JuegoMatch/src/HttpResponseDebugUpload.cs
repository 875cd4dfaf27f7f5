/*
 * Data shapes for a debug upload response: an id, a download url and a timestamp, plus metadata
 * giving the server, platform, uid and a list of payload strings.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

public class HttpResponseDebugUpload_Metadata
{
    public string server { get; set; }
    public string platform { get; set; }
    public string uid { get; set; }
    public List<string> payload { get; set; }
}

public class HttpResponseDebugUpload : BaseDto
{
    public string id { get; set; }
    public string download_url { get; set; }
    public string timestamp { get; set; }
    public HttpResponseDebugUpload_Metadata metadata { get; set; }
}
