namespace FirstStrike.Alerts {
	/// <summary>
	/// An alert the menu switcher shows: localized headline and text, and the button label.
	/// </summary>
	public class MenuSwitcherAlert {
		protected MenuSwitcherAlert(string headline, string text) {
			Headline = headline;
			Text = text;
			ButtonLabel = AlertView.STR_BUTTON;
		}

		public string Headline { get; private set; }

		public string Text { get; private set; }

		public string ButtonLabel { get; private set; }

		/// <summary>
		/// The localized text of key, with args put into its {0}, {1} places.
		/// </summary>
		protected static string Format(string key, params object[] args) {
			return string.Format(Localization.LocalizationManager.getLocalizedString(key, "---"), args);
		}
	}
}
