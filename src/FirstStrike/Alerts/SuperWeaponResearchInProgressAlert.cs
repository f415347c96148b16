namespace FirstStrike.Alerts {
	/// <summary>
	/// An alliance researches a super weapon; both names come localized.
	/// </summary>
	public class SuperWeaponResearchInProgressAlert : MenuSwitcherAlert {
		public SuperWeaponResearchInProgressAlert(string allianceLocName, string weaponLocName)
			: base(Format("alert_swresearch_headline"), Format("alert_swresearch_text", allianceLocName, weaponLocName)) {
		}
	}
}
