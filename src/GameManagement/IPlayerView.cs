namespace GameManagement {
	/// <summary>
	/// Marker for the human player's view.
	/// </summary>
	public interface IPlayerView {
	}
}
