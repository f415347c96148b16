using Localization;

namespace FirstStrike.Alerts {
	/// <summary>
	/// An alliance has disarmed a rocket; allianceName is the alliance's name as in
	/// UsedAlliances.AllianceName.
	/// </summary>
	public class ArsenalReductionAlert : MenuSwitcherAlert {
		public ArsenalReductionAlert(string allianceName)
			: base(Format("alert_arsenal_headline"),
			       Format("alert_arsenal_text", LocalizationManager.getLocalizedString(allianceName.ToLower(), allianceName))) {
		}
	}
}
