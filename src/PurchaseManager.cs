/*
 * Keeps purchase records in two static lists, pending and completed, and moves PaymentInfo entries
 * between them while updating their status. Initialize must run first: it stores the persister
 * that every Add, Fail, Verify, Complete and Confirm method notifies with onIAPCompleted(true),
 * and it creates the store controller. ProcessPendingPayments passes each pending record to
 * DiagnosticsReporter for confirmation or verification, and FailPayment, CompletePayment and
 * ConfirmPayment then move a record from pending to completed.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

public static class PurchaseManager
  {
    /// <summary>
    /// Null until Initialize runs; every method that calls onIAPCompleted would throw a
    /// NullReferenceException before then.
    /// </summary>
    private static IStatePersister persister;

    public static IStoreController StoreController { get; private set; }

    /// <summary>
    /// Calling this again replaces the persister and creates a new controller, but the payment
    /// lists are kept, not cleared.
    /// </summary>
    public static void Initialize(IStatePersister statePersister, IStoreConfigurer configurer, ProductDefinition[] definitions, Dictionary<string, object> extensionInfo = null)
    {
      PurchaseManager.persister = statePersister;
      PurchaseManager.StoreController = new StoreControllerImpl(definitions, extensionInfo);
      DiagnosticsReporter.Initialize(configurer);
    }

    /// <summary>
    /// Created when the type is first used, so both lists exist even before Initialize.
    /// </summary>
    public static List<PaymentInfo> PendingPayments { get; private set; } = new List<PaymentInfo>();

    public static List<PaymentInfo> CompletedPayments { get; private set; } = new List<PaymentInfo>();

    /// <summary>
    /// True once any completed record is Verified; pending records are not checked, and Failed or
    /// NotVerified entries are skipped.
    /// </summary>
    public static bool HasVerifiedPurchase
    {
      get
      {
        if (PurchaseManager.CompletedPayments.Count == 0)
          return false;
        foreach (PaymentInfo paymentInfo in PurchaseManager.CompletedPayments)
        {
          if (paymentInfo.IsVerified)
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Reads StoreController, so it throws if Initialize has not run.
    /// </summary>
    public static bool HasStoreExtension => PurchaseManager.StoreController.HasExtension<EmulatorStore>();

    /// <summary>
    /// Pending records start NotVerified and unconfirmed, so ProcessPendingPayments sends them to
    /// VerifyPurchase until VerifyPayment marks them.
    /// </summary>
    public static PaymentInfo AddPendingPayment(string productID, string transactionID, string inAppReceipt, string gpa_order)
    {
      PaymentInfo paymentInfo = PaymentInfo.CreateUnconfirmedPayment(productID, transactionID, inAppReceipt, gpa_order);
      PurchaseManager.PendingPayments.Add(paymentInfo);
      PurchaseManager.persister.onIAPCompleted(true);
      return paymentInfo;
    }

    public static PaymentInfo AddUnverifiedPayment(string productID, string transactionID, string inAppReceipt, string gpa_order)
    {
      PaymentInfo paymentInfo = PaymentInfo.CreateUnverified(productID, transactionID, inAppReceipt, gpa_order);
      PurchaseManager.CompletedPayments.Add(paymentInfo);
      PurchaseManager.persister.onIAPCompleted(true);
      return paymentInfo;
    }

    /// <summary>
    /// The sign argument is stored as the record's verification data.
    /// </summary>
    public static PaymentInfo AddVerifiedPayment(
      string productID,
      string transactionID,
      string inAppReceipt,
      string gpa_order,
      string sign)
    {
      PaymentInfo paymentInfo = PaymentInfo.CreateVerified(productID, transactionID, inAppReceipt, gpa_order, sign);
      PurchaseManager.CompletedPayments.Add(paymentInfo);
      PurchaseManager.persister.onIAPCompleted(true);
      return paymentInfo;
    }

    /// <summary>
    /// The record is created Failed; isCheat only sets the extra flag.
    /// </summary>
    public static PaymentInfo AddFlaggedPayment(
      string productID,
      string transactionID,
      string inAppReceipt,
      string gpa_order,
      bool isCheat)
    {
      PaymentInfo paymentInfo = PaymentInfo.CreateFailed(productID, transactionID, inAppReceipt, gpa_order);
      paymentInfo.IsCheating = isCheat;
      PurchaseManager.CompletedPayments.Add(paymentInfo);
      PurchaseManager.persister.onIAPCompleted(true);
      return paymentInfo;
    }

    public static void ProcessPendingPayments()
    {
      // Walking from the end means a removal from PendingPayments at the current index during a
      // reporter call cannot skip the entries still to visit.
      for (int index = PurchaseManager.PendingPayments.Count - 1; index >= 0; --index)
      {
        if (PurchaseManager.PendingPayments[index].IsVerified)
          DiagnosticsReporter.ConfirmPurchase(PurchaseManager.PendingPayments[index]);
        else
          DiagnosticsReporter.VerifyPurchase(PurchaseManager.PendingPayments[index]);
      }
    }

    /// <summary>
    /// If cInfo is not pending, Remove does nothing and it is still appended; Add does not check
    /// for duplicates, so a record already completed would appear twice.
    /// </summary>
    public static void FailPayment(PaymentInfo cInfo)
    {
      PurchaseManager.PendingPayments.Remove(cInfo);
      cInfo.MarkFailed();
      PurchaseManager.CompletedPayments.Add(cInfo);
      PurchaseManager.persister.onIAPCompleted(true);
    }

    /// <summary>
    /// Only status changes and confirmation is cleared; the record stays in whichever list holds
    /// it.
    /// </summary>
    public static void VerifyPayment(PaymentInfo cInfo)
    {
      cInfo.MarkVerified();
      PurchaseManager.persister.onIAPCompleted(true);
    }

    /// <summary>
    /// Moves the record without touching its status or confirmation.
    /// </summary>
    public static void CompletePayment(PaymentInfo cInfo)
    {
      PurchaseManager.PendingPayments.Remove(cInfo);
      PurchaseManager.CompletedPayments.Add(cInfo);
      PurchaseManager.persister.onIAPCompleted(true);
    }

    /// <summary>
    /// Same move as CompletePayment, plus setting the confirmed flag.
    /// </summary>
    public static void ConfirmPayment(PaymentInfo cInfo)
    {
      PurchaseManager.PendingPayments.Remove(cInfo);
      cInfo.Confirm();
      PurchaseManager.CompletedPayments.Add(cInfo);
      PurchaseManager.persister.onIAPCompleted(true);
    }

    /// <summary>
    /// Compares only against pending records by PaymentId; a record already in CompletedPayments
    /// still counts as new. Two null transaction IDs compare equal.
    /// </summary>
    public static bool IsNewPayment(PaymentInfo cInfo)
    {
      for (int index = 0; index < PurchaseManager.PendingPayments.Count; ++index)
      {
        if (PurchaseManager.PendingPayments[index].PaymentId == cInfo.PaymentId)
          return false;
      }
      return true;
    }

    /// <summary>
    /// A null transctionID matches any transaction: HasPendingPayment("gems") is true for any
    /// pending "gems" record, while passing "T1" needs that exact PaymentId as well.
    /// </summary>
    public static bool HasPendingPayment(string productID, string transctionID = null)
    {
      foreach (PaymentInfo paymentInfo in PurchaseManager.PendingPayments)
      {
        if (paymentInfo.ProductId == productID && (transctionID == null || paymentInfo.PaymentId == transctionID))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Same matching rule as HasPendingPayment, applied to completed records regardless of their
    /// status.
    /// </summary>
    public static bool HasCompletedPayment(string productID, string transctionID = null)
    {
      foreach (PaymentInfo paymentInfo in PurchaseManager.CompletedPayments)
      {
        if (paymentInfo.ProductId == productID && (transctionID == null || paymentInfo.PaymentId == transctionID))
          return true;
      }
      return false;
    }
  }
