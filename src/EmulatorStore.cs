/*
 * Emulates a store controller inside Unity by answering purchase, restore and product-retrieval
 * requests locally. Requests either log and pass the product id to
 * DiagnosticsReporter.NOMACHGKHED, or log and call MJABMDHMPBO. Each request-handling method
 * either does that work at once or defers it. To defer, it wraps the work in a
 * DelayedCallIterator, which yields one WaitForSeconds(PurchaseDelay) and then invokes its
 * callback, and hands the iterator to a CoroutineManager instance. Per-product work is bound into
 * a PurchaseContext so the deferred callback needs no arguments. The choice between deferring and
 * acting at once comes only from comparing the shared static PurchaseDelay with a threshold
 * written into each method.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
/// <summary>
/// IStoreController acts as a base class here: the constructor chains to base(config), and
/// RestoreTransactions, InitiatePurchase, StartProductRetrieval and IsAvailable are overrides.
/// </summary>
public class EmulatorStore : IStoreController
{
	/// <summary>
	/// Seconds each DelayedCallIterator waits before its callback, and the value every deferring
	/// method compares with its threshold. At 2, only the comparisons with 0 are true.
	/// RestoreTransactions, InitiatePurchase and StartProductRetrieval therefore defer, while every
	/// other method takes its immediate branch (RunOnSchedule tests 2 &gt; 682, which is false).
	/// </summary>
	private static float PurchaseDelay = 2f;
	/// <summary>
	/// Only config reaches the base constructor; the products array is not kept by this class.
	/// </summary>
	public EmulatorStore( UnityEngine.Purchasing.ProductDefinition[] products, Dictionary< string, object > config ) :
		 base( config )
	{
		Debug.Log( "[Store_Emulator] Init" );
	}
	/// <summary>
	/// Builds a fresh DelayedCallIterator around callback. It has the same body as DelayedCall and
	/// the other lettered variants, so which variant a method picks changes nothing. The iterator's
	/// State starts at the int default 0, so its first step yields the wait rather than running the
	/// callback.
	/// </summary>
	private IEnumerator DelayedCallH( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	/// <summary>
	/// Ends in CPOONDNDKEC either way; the threshold only decides whether PurchaseDelay seconds
	/// pass first.
	/// </summary>
	public virtual void RunOnSchedule( string[] productIds )
	{
		if ( PurchaseDelay > 682f )
		{
			CoroutineManager.GetInstanceTimeout().StartTrackedE( DelayedCall( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	/// <summary>
	/// Report helpers share one shape. They append the product id to a fixed log text by string
	/// concatenation, then pass the id and two empty strings to DiagnosticsReporter.NOMACHGKHED.
	/// They are reached either directly or through a PurchaseContext callback.
	/// </summary>
	private void ReportLocation( string productId )
	{
		Debug.Log( "LocationResolution" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private IEnumerator DelayedCall( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	/// <summary>
	/// Fixed capability answers that never depend on state: validation is not skipped, retries are
	/// allowed.
	/// </summary>
	public virtual bool ShouldSkipValidation()
	{
		return false;
	}
	public virtual bool CanRetryPurchase()
	{
		return true;
	}
	/// <summary>
	/// Binds productId into a new PurchaseContext so a parameterless Action can use it later, logs,
	/// and calls ELIIDGBLJGF synchronously before any deferral. Above a delay of 649, the deferred
	/// callback QueueStateChangeReport reports through ReportStateChange. Otherwise
	/// ReportPaymentSuccess runs at once; with PurchaseDelay at 2, 2 &gt; 649 is false, so this
	/// branch runs.
	/// </summary>
	public virtual void HandleStoreInit( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "[Store_Emulator] Init", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 649f )
		{
			CoroutineManager.GetInstanceStream().StartTrackedF( DelayedCall( new Action( context.QueueStateChangeReport ) ) );
			return;
		}
		ReportPaymentSuccess( context.ProductId );
	}
	/// <summary>
	/// Same sequence as HandleStoreInit. The deferred branch (delay above 138) reports through
	/// ReportThinWall, and the immediate branch through ReportCom.
	/// </summary>
	public virtual void HandleRawEvent( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "{{", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 138f )
		{
			CoroutineManager.GetInstanceNewline().StartTrackedF( DelayedCall( new Action( context.QueueThinWallReport ) ) );
			return;
		}
		ReportCom( context.ProductId );
	}
	private IEnumerator DelayedCallB( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	/// <summary>
	/// Deferred branch (delay above 1084) reports through ReportDeflateError via RetryDeflateError;
	/// the immediate branch reports through ReportCom.
	/// </summary>
	public virtual void HandleFileRequest( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "*.xml", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 1084f )
		{
			CoroutineManager.GetInstanceTimeout().StartTrackedC( DelayedCallC( new Action( context.RetryDeflateError ) ) );
			return;
		}
		ReportCom( context.ProductId );
	}
	public virtual bool SupportsDeferredPayments()
	{
		return true;
	}
	public virtual bool AllowsCancellation()
	{
		return true;
	}
	private void ReportCom( string productId )
	{
		Debug.Log( "com.ee" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	/// <summary>
	/// Like every Run* method, this calls CPOONDNDKEC with no arguments; the productIds array is
	/// not passed on. The threshold of 1324 only decides whether CPOONDNDKEC waits first.
	/// </summary>
	public virtual void RunOnStart( string[] productIds )
	{
		if ( PurchaseDelay > 1324f )
		{
			CoroutineManager.GetInstanceState().StartRoutine( DelayedCall( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	/// <summary>
	/// Deferred branch (delay above 1454) reports through ReportDeflateError; the immediate branch
	/// reports through ReportStateChange.
	/// </summary>
	public virtual void HandleLocationChange( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "LocationResolution", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 1454f )
		{
			CoroutineManager.GetInstanceSpaced().StartTrackedCoroutine( DelayedCallH( new Action( context.CallDeflateErrorReport ) ) );
			return;
		}
		ReportStateChange( context.ProductId );
	}
	/// <summary>
	/// Above a delay of 815 this defers NotifyRestoreTransactions; otherwise it runs
	/// NotifySynchronousException at once. Both paths end in MJABMDHMPBO after a different log
	/// line.
	/// </summary>
	public virtual void ProcessSynchronousException()
	{
		if ( PurchaseDelay > 815f )
		{
			CoroutineManager.GetInstanceProduct().StartTrackedC( DelayedCallC( new Action( NotifyRestoreTransactions ) ) );
			return;
		}
		NotifySynchronousException();
	}
	/// <summary>
	/// Notify helpers log a fixed line, then call MJABMDHMPBO with no arguments; they differ only
	/// in the text logged.
	/// </summary>
	private void NotifyUnhandledPurchase()
	{
		Debug.Log( "\". Add an active IAPButton to process this purchase." );
		MJABMDHMPBO();
	}
	public virtual bool IsEmulated()
	{
		return true;
	}
	/// <summary>
	/// Deferred branch (delay above 1993) reports through ReportKeyValue; the immediate branch
	/// reports through ReportPaymentSuccess.
	/// </summary>
	public virtual void HandleCookieRequest( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "httponly", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 1993f )
		{
			CoroutineManager.GetInstanceNewline().StartTrackedCoroutine( DelayedCallD( new Action( context.QueueKeyValueReport ) ) );
			return;
		}
		ReportPaymentSuccess( context.ProductId );
	}
	/// <summary>
	/// Deferred branch (delay above 743) reports through ReportThinWall; the immediate branch
	/// reports through ReportStateChange.
	/// </summary>
	public virtual void HandlePropertyExpectation( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "Expected a property", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 743f )
		{
			CoroutineManager.GetInstanceFormat().StartTrackedE( DelayedCallE( new Action( context.CallThinWallReport ) ) );
			return;
		}
		ReportStateChange( context.ProductId );
	}
	public virtual void RunAfterDelay( string[] productIds )
	{
		if ( PurchaseDelay > 500f )
		{
			CoroutineManager.GetInstanceNewline().StartRoutine( DelayedCallB( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void ReportKeyValue( string productId )
	{
		Debug.Log( "\"{0}\": \"{1}\"" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	/// <summary>
	/// The threshold is 0, so any positive PurchaseDelay defers NotifyRestoreTransactions. With 2,
	/// the notification comes only after the iterator's WaitForSeconds(2) has been stepped through,
	/// never before this method returns. A delay of 0 or less notifies synchronously.
	/// </summary>
	public override void RestoreTransactions()
	{
		if ( PurchaseDelay > 0f )
		{
			CoroutineManager.Instance.StartRoutine( DelayedCall( new Action( NotifyRestoreTransactions ) ) );
			return;
		}
		NotifyRestoreTransactions();
	}
	/// <summary>
	/// Deferred branch (delay above 169) reports through ReportLocation; the immediate branch
	/// reports through ReportEncoding.
	/// </summary>
	public virtual void HandleTagDirective( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "While scanning a %TAG directive, did not find expected whitespace or line break.", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 169f )
		{
			CoroutineManager.Instance.StartRoutine( DelayedCallC( new Action( context.RetryLocationReport ) ) );
			return;
		}
		ReportEncoding( context.ProductId );
	}
	/// <summary>
	/// Above a delay of 634 this defers NotifyUnhandledPurchase; otherwise NotifyConditional runs
	/// at once.
	/// </summary>
	public virtual void DispatchUnknownResponse()
	{
		if ( PurchaseDelay > 634f )
		{
			CoroutineManager.Instance.StartTrackedF( DelayedCallE( new Action( NotifyUnhandledPurchase ) ) );
			return;
		}
		NotifyConditional();
	}
	private IEnumerator DelayedCallI( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	public virtual bool RequiresAuthentication()
	{
		return false;
	}
	public virtual void RunWhenReady( string[] productIds )
	{
		if ( PurchaseDelay > 1944f )
		{
			CoroutineManager.GetInstanceTimeout().StartTrackedD( DelayedCallF( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void ReportEncoding( string productId )
	{
		Debug.Log( "gzip, identity" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	public virtual void RunWhenIdle( string[] productIds )
	{
		if ( PurchaseDelay > 1223f )
		{
			CoroutineManager.GetInstanceFormat().StartTrackedB( DelayedCallE( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void NotifyConditional()
	{
		Debug.Log( "?:" );
		MJABMDHMPBO();
	}
	/// <summary>
	/// Above a delay of 728 this defers NotifyBooleanMismatch; otherwise NotifyUnhandledPurchase
	/// runs at once.
	/// </summary>
	public virtual void ProcessPurchaseNotice()
	{
		if ( PurchaseDelay > 728f )
		{
			CoroutineManager.GetInstanceFormat().StartTrackedF( DelayedCallE( new Action( NotifyBooleanMismatch ) ) );
			return;
		}
		NotifyUnhandledPurchase();
	}
	public virtual bool IsStoreAvailable()
	{
		return true;
	}
	private IEnumerator DelayedCallE( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	private void ReportStateChange( string productId )
	{
		Debug.Log( "[State Change] {0} => {1}" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private void NotifyBooleanMismatch()
	{
		Debug.Log( "JsonData instance doesn't hold a boolean" );
		MJABMDHMPBO();
	}
	/// <summary>
	/// Deferred branch (delay above 1179) reports through ReportLocation; the immediate branch
	/// reports through ReportAbort.
	/// </summary>
	public virtual void HandleRightStickInput( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "RightStick", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 1179f )
		{
			CoroutineManager.GetInstanceProduct().StartTrackedB( DelayedCallB( new Action( context.RetryLocationReport ) ) );
			return;
		}
		ReportAbort( context.ProductId );
	}
	private void ReportAbort( string productId )
	{
		Debug.Log( "Abort - Already in a state({0}) where no Abort required!" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private IEnumerator DelayedCallF( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	public virtual bool HasPendingTransactions()
	{
		return false;
	}
	/// <summary>
	/// The id fills the {0} placeholder in the log line. The deferred branch (delay above 737)
	/// reports through ReportEncoding, and the immediate branch through ReportEcho.
	/// </summary>
	public virtual void HandleUnknownProduct( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "Unrecognized productId \"{0}\"", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 737f )
		{
			CoroutineManager.GetInstanceState().StartTrackedE( DelayedCallD( new Action( context.CallEncodingReport ) ) );
			return;
		}
		ReportEcho( context.ProductId );
	}
	/// <summary>
	/// Above a delay of 301 this defers NotifyRestoreTransactions; otherwise
	/// NotifyUnhandledPurchase runs at once.
	/// </summary>
	public virtual void ProcessPurchaseAck()
	{
		if ( PurchaseDelay > 301f )
		{
			CoroutineManager.Instance.StartTrackedF( DelayedCallB( new Action( NotifyRestoreTransactions ) ) );
			return;
		}
		NotifyUnhandledPurchase();
	}
	/// <summary>
	/// Above a delay of 773 this defers NotifySynchronousException; otherwise NotifyMissingStream
	/// runs at once.
	/// </summary>
	public virtual void ProcessStreamCheck()
	{
		if ( PurchaseDelay > 773f )
		{
			CoroutineManager.GetInstanceState().StartTrackedB( DelayedCallG( new Action( NotifySynchronousException ) ) );
			return;
		}
		NotifyMissingStream();
	}
	/// <summary>
	/// Deferred branch (delay above 276) reports through ReportWriter; the immediate branch reports
	/// through ReportKeyValue.
	/// </summary>
	public virtual void HandleBackslashInput( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "\\", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 276f )
		{
			CoroutineManager.Instance.StartTrackedC( DelayedCall( new Action( context.RetryWriterReport ) ) );
			return;
		}
		ReportKeyValue( context.ProductId );
	}
	/// <summary>
	/// Main purchase path. The id fills {0} in the log, and ELIIDGBLJGF runs immediately. Because
	/// the threshold is 0, a positive delay defers the success report: with 2,
	/// SchedulePaymentSuccess calls ReportPaymentSuccess after WaitForSeconds(2). Each call gets
	/// its own context and iterator, so overlapping purchases keep separate ids and share only the
	/// static delay.
	/// </summary>
	public override void InitiatePurchase( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "[Store] MakePurchase: {0}", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 0f )
		{
			CoroutineManager.Instance.StartRoutine( DelayedCall( new Action( context.SchedulePaymentSuccess ) ) );
			return;
		}
		ReportPaymentSuccess( context.ProductId );
	}
	private void NotifyRestoreTransactions()
	{
		Debug.Log( "[Store_Emulator] RestoreTransactionsEvent" );
		MJABMDHMPBO();
	}
	public virtual bool IsOfflineMode()
	{
		return false;
	}
	public virtual void RunInBackground( string[] productIds )
	{
		if ( PurchaseDelay > 823f )
		{
			CoroutineManager.GetInstanceStream().StartTrackedF( DelayedCall( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	/// <summary>
	/// Always reports the store as available; no state is consulted.
	/// </summary>
	public override bool IsAvailable
	{
		get
		{
			return true;
		}
	}
	private void ReportEcho( string productId )
	{
		Debug.Log( "Echo" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private void ReportWriter( string productId )
	{
		Debug.Log( "writer" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private void ReportInvalidVector( string productId )
	{
		Debug.Log( "Invalid ObscuredVector3 index!" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	public virtual void RunOnFrame( string[] productIds )
	{
		if ( PurchaseDelay > 700f )
		{
			CoroutineManager.GetInstanceState().StartTrackedF( DelayedCallI( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void NotifyMissingStream()
	{
		Debug.Log( "No Content-Type header with value 'text/event-stream' present." );
		MJABMDHMPBO();
	}
	private IEnumerator DelayedCallD( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	public virtual void RunOnTimer( string[] productIds )
	{
		if ( PurchaseDelay > 1596f )
		{
			CoroutineManager.GetInstanceStream().StartRoutine( DelayedCallH( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void ReportDeflateError( string productId )
	{
		Debug.Log( "Cannot initialize for deflate." + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	public virtual bool IsRestricted()
	{
		return false;
	}
	/// <summary>
	/// Threshold 0, so with a positive delay CPOONDNDKEC runs one WaitForSeconds later instead of
	/// inside this call.
	/// </summary>
	public override void StartProductRetrieval( params string[] productIds )
	{
		if ( PurchaseDelay > 0f )
		{
			CoroutineManager.Instance.StartRoutine( DelayedCall( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	public virtual bool HasReceiptValidation()
	{
		return false;
	}
	public virtual void RunOnUpdate( string[] productIds )
	{
		if ( PurchaseDelay > 497f )
		{
			CoroutineManager.GetInstanceState().StartTrackedCoroutine( DelayedCallC( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	private void NotifySynchronousException()
	{
		Debug.Log( "synchronousException" );
		MJABMDHMPBO();
	}
	private void ReportProxyAuth( string productId )
	{
		Debug.Log( "Proxy-Authorization" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private void ReportThinWall( string productId )
	{
		Debug.Log( "ThinWall" + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	public virtual void RunOnLoad( string[] productIds )
	{
		if ( PurchaseDelay > 1740f )
		{
			CoroutineManager.GetInstanceSpaced().StartTrackedCoroutine( DelayedCallF( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	/// <summary>
	/// Deferred branch (delay above 1094) reports through ReportPaymentSuccess via
	/// DelayPaymentSuccess; the immediate branch reports through ReportAbort.
	/// </summary>
	public virtual void HandleTimeoutFailure( string productId )
	{
		PurchaseContext context = new PurchaseContext();
		context.ProductId = productId;
		context.Owner = this;
		Debug.LogFormat( "Failed with timeout", new object[]
		{
			context.ProductId
		} );
		ELIIDGBLJGF( context.ProductId );
		if ( PurchaseDelay > 1094f )
		{
			CoroutineManager.GetInstanceNewline().StartTrackedD( DelayedCallD( new Action( context.DelayPaymentSuccess ) ) );
			return;
		}
		ReportAbort( context.ProductId );
	}
	private IEnumerator DelayedCallG( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	/// <summary>
	/// Reached from InitiatePurchase on both of its branches, and from several Handle* methods.
	/// </summary>
	private void ReportPaymentSuccess( string productId )
	{
		Debug.Log( "[Store_Emulator] PaymentSuccess: " + productId );
		DiagnosticsReporter.NOMACHGKHED( productId, String.Empty, String.Empty );
	}
	private IEnumerator DelayedCallC( Action callback )
	{
		DelayedCallIterator iterator = new DelayedCallIterator();
		iterator.Callback = callback;
		return iterator;
	}
	public virtual void RunOnExit( string[] productIds )
	{
		if ( PurchaseDelay > 1461f )
		{
			CoroutineManager.GetInstanceSpaced().StartTrackedE( DelayedCallG( new Action( CPOONDNDKEC ) ) );
			return;
		}
		CPOONDNDKEC();
	}
	
	#region Nested Type: PurchaseContext
	/// <summary>
	/// Closure holder, one instance per request. A Handle* method or InitiatePurchase creates it
	/// and sets ProductId and Owner before turning one of its methods into an Action. Each method
	/// forwards ProductId to one private report on Owner, which a nested class may call. Many names
	/// lead to the same report; ReportDeflateError, for instance, has five. A context whose Owner
	/// is null throws NullReferenceException from any forwarder.
	/// </summary>
	private sealed class PurchaseContext
	{
		internal string ProductId;
		internal EmulatorStore Owner;
		public PurchaseContext()
		{
		}

		internal void QueueDeflateError()
		{
			this.Owner.ReportDeflateError( this.ProductId );
		}

		internal void RetryAbortReport()
		{
			this.Owner.ReportAbort( this.ProductId );
		}

		internal void ScheduleDeflateError()
		{
			this.Owner.ReportDeflateError( this.ProductId );
		}

		internal void CallStateChangeReport()
		{
			this.Owner.ReportStateChange( this.ProductId );
		}

		internal void ScheduleKeyValueReport()
		{
			this.Owner.ReportKeyValue( this.ProductId );
		}

		internal void RetryStateChangeReport()
		{
			this.Owner.ReportStateChange( this.ProductId );
		}

		internal void CallEncodingReport()
		{
			this.Owner.ReportEncoding( this.ProductId );
		}

		internal void QueueStateChangeReport()
		{
			this.Owner.ReportStateChange( this.ProductId );
		}

		internal void QueueAbortReport()
		{
			this.Owner.ReportAbort( this.ProductId );
		}

		internal void CallLocationResolution()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void CallDeflateErrorReport()
		{
			this.Owner.ReportDeflateError( this.ProductId );
		}

		internal void RetryLocationResolution()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void RetryDeflateError()
		{
			this.Owner.ReportDeflateError( this.ProductId );
		}

		internal void CallKeyValueReport()
		{
			this.Owner.ReportKeyValue( this.ProductId );
		}

		internal void CallProxyAuthReport()
		{
			this.Owner.ReportProxyAuth( this.ProductId );
		}

		internal void RetryLocationReport()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void CallThinWallReport()
		{
			this.Owner.ReportThinWall( this.ProductId );
		}

		internal void RetryKeyValueReport()
		{
			this.Owner.ReportKeyValue( this.ProductId );
		}

		internal void CallAbortReport()
		{
			this.Owner.ReportAbort( this.ProductId );
		}

		internal void RetryDeflateReport()
		{
			this.Owner.ReportDeflateError( this.ProductId );
		}

		internal void DelayKeyValueReport()
		{
			this.Owner.ReportKeyValue( this.ProductId );
		}

		internal void CallWriterReport()
		{
			this.Owner.ReportWriter( this.ProductId );
		}

		internal void CallComReport()
		{
			this.Owner.ReportCom( this.ProductId );
		}

		internal void QueueKeyValueReport()
		{
			this.Owner.ReportKeyValue( this.ProductId );
		}

		internal void CallPaymentSuccess()
		{
			this.Owner.ReportPaymentSuccess( this.ProductId );
		}

		internal void QueueThinWallReport()
		{
			this.Owner.ReportThinWall( this.ProductId );
		}

		internal void RetryProxyAuthReport()
		{
			this.Owner.ReportProxyAuth( this.ProductId );
		}

		internal void CallEchoReport()
		{
			this.Owner.ReportEcho( this.ProductId );
		}

		internal void RetryThinWallReport()
		{
			this.Owner.ReportThinWall( this.ProductId );
		}

		internal void CallLocationReport()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void CallInvalidVectorReport()
		{
			this.Owner.ReportInvalidVector( this.ProductId );
		}

		internal void DelayLocationReport()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void RetryPaymentSuccess()
		{
			this.Owner.ReportPaymentSuccess( this.ProductId );
		}

		internal void RetryWriterReport()
		{
			this.Owner.ReportWriter( this.ProductId );
		}

		internal void QueueLocationReport()
		{
			this.Owner.ReportLocation( this.ProductId );
		}

		internal void DelayPaymentSuccess()
		{
			this.Owner.ReportPaymentSuccess( this.ProductId );
		}

		internal void DelayThinWallReport()
		{
			this.Owner.ReportThinWall( this.ProductId );
		}

		internal void SchedulePaymentSuccess()
		{
			this.Owner.ReportPaymentSuccess( this.ProductId );
		}

		internal void RetryInvalidVectorReport()
		{
			this.Owner.ReportInvalidVector( this.ProductId );
		}
	}
	#endregion
	#region Nested Type: DelayedCallIterator
	/// <summary>
	/// Hand-written two-step iterator. State 0 yields a WaitForSeconds, State 1 runs Callback, and
	/// -1 means finished. Created with State 0, it produces the wait on its first step, which is
	/// what puts PurchaseDelay seconds between scheduling and the callback when a coroutine runner
	/// steps it.
	/// </summary>
	private sealed class DelayedCallIterator : System.Collections.IEnumerator, IDisposable, IEnumerator< object >
	{
		internal Action Callback;
		/// <summary>
		/// Null until the first step, then the WaitForSeconds. Both Current properties return it
		/// unchanged.
		/// </summary>
		internal object CurrentValue;
		/// <summary>
		/// Set by Dispose and checked only during the first step, where it keeps State from
		/// becoming 1, so the callback then never runs.
		/// </summary>
		internal bool DisposeRequested;
		internal int State;
		object IEnumerator< object >.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.CurrentValue;
			}
		}
		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.CurrentValue;
			}
		}
		/// <summary>
		/// Sets State to -1, so if the runner disposes the iterator between steps, the next
		/// MoveNext returns false without invoking Callback.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public void Dispose()
		{
			this.DisposeRequested = true;
			this.State = -1;
		}

		/// <summary>
		/// The iterator cannot be rewound; a new one must be built through one of the DelayedCall
		/// methods.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Same result as MoveNext.
		/// </summary>
		public bool StepWait()
		{
			return MoveNext();
		}

		/// <summary>
		/// Reads State and sets it to -1 before acting. A callback that throws or re-enters
		/// MoveNext therefore leaves the iterator finished instead of running the callback twice.
		/// Trace with delay 2: the first call stores WaitForSeconds(2), sets State 1 and returns
		/// true. The second call invokes Callback and returns false, and every later call returns
		/// false.
		/// </summary>
		public bool MoveNext()
		{
			int step = this.State;
			this.State = -1;
			if ( step == 0 )
			{
				// PurchaseDelay is read here, at the first step, not when the iterator is created.
				this.CurrentValue = new WaitForSeconds( EmulatorStore.PurchaseDelay );
				if ( !this.DisposeRequested )
				{
					this.State = 1;
				}
				return true;
			}
			if ( step == 1 )
			{
				this.Callback();
				this.State = -1;
			}
			return false;
		}

		/// <summary>
		/// Clears the flag but also sets State -1, so the iterator stays finished and MoveNext
		/// keeps returning false.
		/// </summary>
		public void ClearDisposeFlag()
		{
			this.DisposeRequested = false;
			this.State = -1;
		}

		/// <summary>
		/// This and the next three members throw NotSupportedException on every call.
		/// </summary>
		public void RejectClear()
		{
			throw new NotSupportedException();
		}

		public void RejectInsertion()
		{
			throw new NotSupportedException();
		}

		public void RejectRemoval()
		{
			throw new NotSupportedException();
		}

		public void RejectAssignment()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Sets State to -1 rather than 0, so the wait is not rearmed and MoveNext returns false
		/// afterwards.
		/// </summary>
		public void RestartIterator()
		{
			this.DisposeRequested = false;
			this.State = -1;
		}

		/// <summary>
		/// Same result as MoveNext, including running Callback when State is 1.
		/// </summary>
		public bool StepIteratorAgain()
		{
			return MoveNext();
		}
	}
	#endregion
}
