/// <summary>
/// Holds one store purchase: product, transaction and receipt strings fixed at construction, plus a
/// verification status and a separate confirmed flag that change independently of each other. The
/// private constructor forces creation through the static factories, each of which picks one
/// status/confirmed pair and decides whether verification data is set; several factories produce
/// identical states. The Mark, Confirm and clear/reset/unset/revoke methods change the two flags
/// afterwards, and the Is properties read them back.
/// </summary>
public class PaymentInfo
{
  public int Tag;
  /// <summary>
  /// Defaults to Verified, the enum's first member, if left unset, but every factory here assigns
  /// it explicitly.
  /// </summary>
  private PaymentInfo.PaymentState status;
  /// <summary>
  /// Independent of status, so Verified with confirmed false and NotVerified with confirmed true
  /// are both reachable.
  /// </summary>
  private bool confirmed;
  private string productID;
  private string transactionID;
  private string inAppReceipt;
  private string verificationData;
  private string developerPayload;
  /// <summary>
  /// No factory sets this, so it stays false unless the IsCheating setter is used.
  /// </summary>
  private bool isCheating;

  public string ProductId => this.productID;

  /// <summary>
  /// Failed counts as neither unverified nor verified, so both this and IsVerified are false in
  /// that state.
  /// </summary>
  public bool IsUnverified => this.status == PaymentInfo.PaymentState.NotVerified;

  public override string ToString()
  {
    // IsVerified alone cannot tell NotVerified from Failed, which is why IsFailed is printed as
    // well.
    return string.Format("[PaymentInfo: IsConfirmed={0}, ProductID={1}, PaymentID={2}, IsVerified={3}, IsVerificationFailed={4}, IsCheating={5}]", (object) this.IsConfirmed, (object) this.productID, (object) this.PaymentId, (object) this.IsVerified, (object) this.IsFailed, (object) this.isCheating);
  }

  /// <summary>
  /// Failing also drops confirmation, so a failed record never reports IsConfirmed until Confirm or
  /// MarkConfirmed is called again.
  /// </summary>
  public void MarkFailed()
  {
    this.status = PaymentInfo.PaymentState.Failed;
    this.confirmed = false;
  }

  /// <summary>
  /// Factories without a verificationData parameter leave this null until it is assigned here.
  /// </summary>
  public string VerificationData
  {
    get => this.verificationData;
    set => this.verificationData = value;
  }

  /// <summary>
  /// Exposes the transaction ID; PurchaseManager matches and deduplicates records by this value.
  /// </summary>
  public string PaymentId => this.transactionID;

  /// <summary>
  /// Only the three identity strings are set here; the factories fill in payload, status and
  /// confirmation through object initializers.
  /// </summary>
  private PaymentInfo(string productID, string transactionID, string inAppReceipt)
  {
    this.productID = productID;
    this.transactionID = transactionID;
    this.inAppReceipt = inAppReceipt;
  }

  /// <summary>
  /// Sets only the confirmed flag; status is left as it was.
  /// </summary>
  public void Confirm()
  {
    this.MarkConfirmed();
  }

  /// <summary>
  /// Verified and confirmed, with verification data; produces the same state as
  /// CreateVerifiedConfirmed and CreateVerifiedWithData.
  /// </summary>
  public static PaymentInfo CreateVerified(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = true
    };
  }

  public bool IsVerified => this.status == PaymentInfo.PaymentState.Verified;

  public bool IsFailed => this.status == PaymentInfo.PaymentState.Failed;

  public void MarkConfirmed() => this.confirmed = true;

  /// <summary>
  /// NotVerified and unconfirmed with no verification data, the same state as
  /// CreateUnconfirmedPayment.
  /// </summary>
  public static PaymentInfo CreateUnverified(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = false
    };
  }

  /// <summary>
  /// Stores developerPayload but leaves verificationData null; Verified yet unconfirmed, the same
  /// state as CreateVerifiedNoConfirm.
  /// </summary>
  public static PaymentInfo CreateVerifiedNoPayload(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = false
    };
  }

  /// <summary>
  /// NotVerified but already confirmed, with no verification data; same state as
  /// CreateAwaitingConfirm.
  /// </summary>
  public static PaymentInfo CreateNotVerified(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = true
    };
  }

  /// <summary>
  /// PassThrough returns its argument, so this yields the stored receipt unchanged, including null.
  /// </summary>
  public string ProcessedReceipt => PaymentInfo.PassThrough(this.inAppReceipt);

  /// <summary>
  /// Verifying also clears confirmation, so a record that was confirmed becomes unconfirmed; the
  /// effect equals MarkVerifiedUnconfirmed.
  /// </summary>
  public void MarkVerified()
  {
    this.status = PaymentInfo.PaymentState.Verified;
    this.ClearConfirmed();
  }

  public string DeveloperPayload => this.developerPayload;

  public string Receipt => this.inAppReceipt;

  public bool IsConfirmed => this.confirmed;

  public bool IsCheating
  {
    get => this.isCheating;
    set => this.isCheating = value;
  }

  /// <summary>
  /// Failed and unconfirmed; IsCheating still starts false and must be set separately.
  /// </summary>
  public static PaymentInfo CreateFailed(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.Failed,
      confirmed = false
    };
  }

  public static string PassThrough(string receipt) => receipt;

  /// <summary>
  /// Verified has value 0, so a default PaymentState is Verified.
  /// </summary>
  private enum PaymentState
  {
    Verified,
    NotVerified,
    Failed,
  }

  /// <summary>
  /// ClearConfirmed, ResetConfirmation, UnsetConfirmed and RevokeConfirmation all do the same
  /// thing: set confirmed to false and leave status alone.
  /// </summary>
  public void ClearConfirmed() => this.confirmed = false;

  /// <summary>
  /// Returns its argument unchanged, exactly like PassThrough.
  /// </summary>
  public static string Echo(string receipt) => receipt;

  /// <summary>
  /// NotVerified but confirmed, with verification data; same state as CreateNotVerifiedConfirmed.
  /// </summary>
  public static PaymentInfo CreatePendingWithPayload(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = true
    };
  }

  public void ResetConfirmation() => this.confirmed = false;

  public static PaymentInfo CreateVerifiedConfirmed(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = true
    };
  }

  /// <summary>
  /// Verified with verification data but unconfirmed, the state MarkVerified also leaves behind.
  /// </summary>
  public static PaymentInfo CreateVerifiedUnconfirmed(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = false
    };
  }

  public static PaymentInfo CreateNotVerifiedConfirmed(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = true
    };
  }

  public static PaymentInfo CreateVerifiedNoConfirm(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = false
    };
  }

  /// <summary>
  /// Same two assignments as MarkVerified, written out directly instead of through ClearConfirmed.
  /// </summary>
  public void MarkVerifiedUnconfirmed()
  {
    this.status = PaymentInfo.PaymentState.Verified;
    this.confirmed = false;
  }

  public static PaymentInfo CreateAwaitingConfirm(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = true
    };
  }

  public static PaymentInfo CreateUnconfirmedPayment(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = false
    };
  }

  public void UnsetConfirmed() => this.confirmed = false;

  public static PaymentInfo CreateVerifiedWithData(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.Verified,
      confirmed = true
    };
  }

  /// <summary>
  /// Like CreateUnverified but also stores verification data.
  /// </summary>
  public static PaymentInfo CreateUnverifiedUnconfirmed(
    string productID,
    string transactionID,
    string inAppReceipt,
    string developerPayload,
    string verificationData)
  {
    return new PaymentInfo(productID, transactionID, inAppReceipt)
    {
      developerPayload = developerPayload,
      verificationData = verificationData,
      status = PaymentInfo.PaymentState.NotVerified,
      confirmed = false
    };
  }

  public void RevokeConfirmation() => this.confirmed = false;
}
