namespace FirstStrike.Alerts {
	/// <summary>
	/// A weapon is on its way to one of the player's nations.
	/// </summary>
	public class ProspectiveImpactAlert : MenuSwitcherAlert {
		public ProspectiveImpactAlert()
			: base(Format("alert_impact_headline"), Format("alert_impact_text")) {
		}
	}
}
