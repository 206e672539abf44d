  /// <summary>
  /// Carries a URL, a timeout in milliseconds, a retry count and a limit as public fields; the
  /// parameterless constructor fills in 5000 ms, two retries and NoLimit.
  /// </summary>
  public class ValidatorSettings
  {
    public string Url;
    public int TimeoutMs;
    public int Retries;
    public int Limit;
    private const string DefaultUrl = "https://203.0.113.10/verifyReceipt";
    private const int NoLimit = -1;

    public ValidatorSettings(
      string url,
      int timeoutMs,
      int retries,
      int limit)
    {
      Url = url;
      TimeoutMs = timeoutMs;
      Retries = retries;
      Limit = limit;
    }

    public ValidatorSettings()
    {
      Url = DefaultUrl;
      TimeoutMs = 5000;
      Retries = 2;
      Limit = NoLimit;
    }
  }
