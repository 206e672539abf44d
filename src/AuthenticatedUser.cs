/// <summary>
/// Authenticates by attaching a fixed user name and role string as request headers, needing no
/// password; the start and prepare steps do nothing, so only PrepareRequest changes outgoing
/// requests.
/// </summary>
internal class AuthenticatedUser : AuthenticationBase
{
    public event AuthSucceededHandler AuthenticationSucceeded;

    public event AuthFailedHandler AuthenticationFailed;

    public string UserName { get; private set; }

    public string Roles { get; private set; }

    public bool RequiresPassword
    {
        get { return false; }
    }

    public AuthenticatedUser(string userName, string roles)
    {
        UserName = userName;
        Roles = roles;
    }

    /// <summary>
    /// Empty, so neither authentication event is raised by this class.
    /// </summary>
    public void StartAuthentication()
    {
    }

    public void PrepareAuthentication()
    {
    }

    public void PrepareRequest(HTTPRequest request, ConnectionMode mode)
    {
        request.SetHeader("username", UserName);
        request.SetHeader("roles", Roles);
    }
}
