/*
 * Carries the outcome of a server check in settable properties; a new instance reports the server
 * as unavailable, with empty status text, zero codes and no exception.
 */
using System;
using System.Net;

public class ServerResponse
{
    public ServerResponse()
    {
        IsServerAvailable = false;
        StatusDescription = string.Empty;
        // Zero is not a named HttpStatusCode, so it marks that no HTTP status has been set.
        StatusCode = (HttpStatusCode) 0;
        StatusCodeNumber = 0;
        StatusException = WebExceptionStatus.Success;
        Exception = null;
    }
    public bool IsServerAvailable
    {
        get;
        set;
    }
    public HttpStatusCode StatusCode
    {
        get;
        set;
    }
    public WebExceptionStatus StatusException
    {
        get;
        set;
    }
    public int StatusCodeNumber
    {
        get;
        set;
    }
    public string StatusDescription
    {
        get;
        set;
    }
    public Exception Exception
    {
        get;
        set;
    }
}
