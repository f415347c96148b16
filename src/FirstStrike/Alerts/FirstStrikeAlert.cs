namespace FirstStrike.Alerts {
	/// <summary>
	/// An alliance (its localized name) has launched a first strike salvo.
	/// </summary>
	public class FirstStrikeAlert : MenuSwitcherAlert {
		public FirstStrikeAlert(string attackingAllianceLocalizedName)
			: base(Format("alert_firststrike_headline"), Format("alert_firststrike_text", attackingAllianceLocalizedName)) {
		}
	}
}
