/// <summary>
/// Marker for the views a model observes (Models.ISubject.SetView).
/// </summary>
public interface IObserver {
}
