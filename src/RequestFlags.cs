/// <summary>The HTTP method of a request (HTTPRequest.MethodNames holds the first six in this order).</summary>
public enum RequestFlags
{
    Get,
    Head,
    Post,
    Put,
    Delete,
    Patch,
    Merge,
    Options,
    None,
    Binary
}
