/*
 * Holds a service's base address, timeout and retry count, all set once by the constructor; each
 * getter method returns one of those three properties unchanged.
 */
using System;

 public class ServiceEndpoint
  {
    public string BaseUrl { get; private set; }

    public int Timeout { get; private set; }

    public int MaxRetries { get; private set; }

    public ServiceEndpoint(string baseUrl, int timeout, int maxRetries)
    {
      BaseUrl = baseUrl;
      Timeout = timeout;
      MaxRetries = maxRetries;
      // Adds a missing trailing slash, so "api" becomes "api/" for joining relative paths; a null
      // baseUrl throws here.
      if (BaseUrl.EndsWith("/"))
        return;
      string str = BaseUrl + "/";
      BaseUrl = str;
    }

    public string GetBaseUrl()
    {
      return BaseUrl;
    }

    public int GetTimeout()
    {
      return Timeout;
    }

    public string ReadBaseUrl()
    {
      return BaseUrl;
    }

    public int GetMaxRetries()
    {
      return MaxRetries;
    }

    public string FetchBaseUrl()
    {
      return BaseUrl;
    }

    public string LoadBaseUrl()
    {
      return BaseUrl;
    }

    public string ObtainBaseUrl()
    {
      return BaseUrl;
    }

    public int ReadTimeout()
    {
      return Timeout;
    }

    public int FetchTimeout()
    {
      return Timeout;
    }
  }
