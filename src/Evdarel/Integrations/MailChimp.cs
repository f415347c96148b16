/*
 * Subscribes a user to a mailing list through the MailChimp 2.0 JSON API. The public Subscribe
 * clears earlier state, stores the callback, builds a POST request and starts a coroutine that
 * waits for the reply. The coroutine fills MCResponse with a code and a message, then OnSuccess or
 * OnFailed grants the mail-locked alliance where it applies and invokes the callback. Callers read
 * MCResponse inside that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Localization;
using FirstStrike;
using MiniJSON;
using System.Text;

namespace Evdarel.Integrations
{
	public class MailChimp : MonoBehaviour
	{
		private const string MCDataCenter = "us8";
		/// <summary>
		/// ParseAPIPath fills this template with MCDataCenter, and MCSubscibePath is appended to it
		/// to form the request URL.
		/// </summary>
		private const string MCEnpoint = "https://{0}.api.mailchimp.com/2.0/";
		private const string MCSubscibePath = "lists/subscribe.json";

		private enum Mode
		{
			Idle, RetrievingListId, Subscribing,
		}

		/// <summary>
		/// Subscribe sets this before the request starts; OnSuccess grants the alliance only when
		/// it reads Subscribing.
		/// </summary>
		private Mode currentMode = Mode.Idle;
		private Action callback;
		private MailChimpResponse _mcResponse;
		public MailChimpResponse MCResponse { get { return _mcResponse; } }


		public void Subscribe(string firstName, string lastName, string email, Action callback)
		{
			Reset();
			this.callback=callback;
			Subscribe(firstName, lastName, email);
		}

		private void Reset()
		{
			callback=null;
			_mcResponse=null;
			currentMode=Mode.Idle;
		}

		private void Subscribe(string firstName, string lastName, string email)
		{
			currentMode = Mode.Subscribing;
			WWW www = GetWWWRequest(firstName, lastName, email);
			StartCoroutine(WaitForRequest(www));
		}

		private IEnumerator WaitForRequest(WWW www)
		{
			// Yielding a WWW suspends the coroutine until the request finishes; a null error means
			// the HTTP exchange succeeded.
			yield return www;
			if (www.error == null)
			{
				//The request was a success
				_mcResponse = new MailChimpResponse();
				_mcResponse.Code = MailChimpResponse.ResponseCode.OK;
				_mcResponse.Message = www.text;
				OnSuccess();
			}
			else
			{
				//The request failed
				int APIErrorCode = int.MinValue;
				string apiErrorHeader = "X-MAILCHIMP-API-ERROR-CODE";
				// The API puts its own error number in this header. Without the header,
				// APIErrorCode stays int.MinValue and falls to the default case. int.Parse throws
				// if the header value is not numeric.
				if (www.responseHeaders.ContainsKey(apiErrorHeader))
				{
					APIErrorCode = int.Parse(www.responseHeaders[apiErrorHeader]);
				}
				_mcResponse = new MailChimpResponse();
				switch (APIErrorCode)
				{
					// An address that is already subscribed still unlocks the alliance, as a
					// success does, but it goes through OnFailed with code AlreadySubscribed.
					case 214://Email is already subscribed to the list
						_mcResponse.Code = MailChimpResponse.ResponseCode.AlreadySubscribed;
						_mcResponse.Message= LocalizationManager.getLocalizedString("MC_API_Error_Duplicate", "---").ToLower();
						UnlockManager.Instance.GrantAccessToMailLockedAlliance();
						break;
					default:
						_mcResponse.Code = MailChimpResponse.ResponseCode.ServerError;
						_mcResponse.Message = LocalizationManager.getLocalizedString("MC_API_Error_Generic", "---").ToLower();
						break;
				}
				OnFailed();
			}
		}

		private WWW GetWWWRequest(string firstName, string lastName, string email)
		{
			WWWForm form = new WWWForm();
			Dictionary<string, string> newHeaders = form.headers;
			// Content-Type is set to JSON because the body is a serialized Hashtable, not form
			// fields.
			newHeaders["Content-Type"] = "application/json";

			Hashtable dic = new Hashtable();
			dic.Add("apikey", "YOUR_MAILCHIMP_API_KEY");
			dic.Add("id", "YOUR_MAILCHIMP_LIST_ID");
			Hashtable email_hash = new Hashtable();
			email_hash.Add("email", email);
			dic.Add("email", email_hash);

			Hashtable merge_vars = new Hashtable();
			merge_vars.Add("FNAME", firstName);
			merge_vars.Add("LNAME", lastName);
			Hashtable groups_struct = new Hashtable();
			groups_struct.Add("name", "Localized Version");
			groups_struct.Add("groups", new string[]{"ChineseDroidAdNoIAP"});
			// groupings is an array holding one struct, which names the interest group the
			// subscriber joins.
			merge_vars.Add("groupings", new Hashtable[]{groups_struct});

			dic.Add("merge_vars", merge_vars);

			// MiniJSON serializes the payload, which is then encoded as UTF-8. Passing body bytes
			// and headers to WWW makes the request a POST.
			byte[] rawData = System.Text.Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(dic));

			return new WWW(ParseAPIPath() + MCSubscibePath, rawData, newHeaders);
		}

		private void OnFailed()
		{
			switch (currentMode)
			{
				case Mode.RetrievingListId:
					break;
				case Mode.Subscribing:
					break;
			}
			if (this.callback != null)
			{
				callback();
			}
		}

		private void OnSuccess()
		{
			switch (currentMode)
			{
				case Mode.RetrievingListId:
					break;
				case Mode.Subscribing:
					UnlockManager.Instance.GrantAccessToMailLockedAlliance();
					break;
			}
			if (this.callback != null)
			{
				callback();
			}
		}
			
		/// <summary>
		/// Copies the raw UTF-16 code units at two bytes per char, so a two-character string yields
		/// four bytes.
		/// </summary>
		private byte[] GetBytes(string str)
		{
			var bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Inserts MCDataCenter as the subdomain of the endpoint template.
		/// </summary>
		private string ParseAPIPath()
		{
			return string.Format(MCEnpoint, new object[] { MCDataCenter });
		}	
	}
}
