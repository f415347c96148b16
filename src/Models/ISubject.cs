/*
 * Subject contract that takes an IObserver as its view.
 */
namespace Models {

	public interface ISubject {

		void SetView(IObserver view);

	}
}
