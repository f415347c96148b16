/*
 * Checks an email address against a case-insensitive regular expression. A new Regex is built on
 * each call, and a null address throws.
 */
using System.Text.RegularExpressions;

namespace Evdarel.Utils
{
	public class Validation
	{
		private const string REGEX_EMAIL="^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)*)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$";

		public static bool IsValidEmail(string email)
		{
			Regex REGEX = new Regex(REGEX_EMAIL, RegexOptions.IgnoreCase);
			return REGEX.IsMatch(email);
		}
	}
}
