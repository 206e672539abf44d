/*
 * Sends a signed form to the owner's get.php endpoint as a two-step iterator. The first MoveNext
 * builds the form and yields the WWW request as Current. The next MoveNext reads the request's
 * error or response text and reports the outcome through OnError or OnSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	private sealed partial class DownloadEnumerator : IEnumerator, IDisposable, IEnumerator<object>
	{
		public DownloadEnumerator()
		{
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return this.CurrentItem;
			}
		}

		public bool MoveNext()
		{
			int state = this.State;
			// State is cleared before dispatch, so any path that does not set a new state makes
			// later calls return false.
			this.State = -1;
			switch (state)
			{
			case 0:
				this.Form = new RequestForm();
				this.Form.AddField("uid", AppSettings.Instance.UserId);
				this.Form.AddField("alias", this.FallbackMessage);
				this.Request = new WWW(string.Format("{0}/get.php", this.Owner.GetBaseUrl()), RequestForm.BuildSignedForm(this.Form));
				this.CurrentItem = this.Request;
				// If Dispose was already requested, State stays -1 and the response is never read.
				if (!this.DisposeRequested)
				{
					this.State = 1;
				}
				return true;
			case 1:
				// A transport error is reported before any attempt to parse the body.
				if (!string.IsNullOrEmpty(this.Request.error))
				{
					this.OnError(this.Request.error);
				}
				else
				{
					// Exceptions from parsing or decoding go to OnError instead of leaving
					// MoveNext.
					try
					{
						ApiResponse response = ApiResponse.ParseResponseOrNull(this.Request.text);
						if (string.IsNullOrEmpty(response.ErrorMessage))
						{
							this.OnSuccess(this.Owner.DecodeResult(response.Result));
						}
						else
						{
							this.OnError(response.ErrorMessage ?? string.Empty);
						}
					}
					catch (Exception text)
					{
						this.OnError(text.Message);
					}
				}
				this.State = -1;
				break;
			}
			return false;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			this.DisposeRequested = true;
			this.State = -1;
		}
	}
}
