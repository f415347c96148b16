using Localization;
using Models;

namespace FirstStrike.Alerts {
	/// <summary>
	/// A computer alliance is out of the game: beaten (wasNotSurrendered) or surrendered.
	/// </summary>
	public class SurrenderAlert : MenuSwitcherAlert {
		public SurrenderAlert(UsedAlliances.AllianceName name, bool wasNotSurrendered)
			: base(Format(wasNotSurrendered ? "alert_defeated_headline" : "alert_surrender_headline"),
			       Format(wasNotSurrendered ? "alert_defeated_text" : "alert_surrender_text",
			              LocalizationManager.getLocalizedString(name.ToString().ToLower(), name.ToString()))) {
		}
	}
}
