/// <summary>How a request's form fields are sent.</summary>
public enum FormUsage
{
    Automatic,
    UrlEncoded,
    Multipart
}

/// <summary>What HttpManager.GetStatistics counts.</summary>
[System.Flags]
public enum StatisticsFlags
{
    Connections = 1,
    Cache = 2,
    Cookies = 4
}

/// <summary>The authentication scheme of a Notice (the credentials).</summary>
public enum AuthenticationType
{
    Unknown,
    Basic,
    Digest
}
