/// <summary>
/// Counterpart of Observable: notify() calls update with the notifying object.
/// </summary>
public interface Observer {
	void setObservable(Observable observable);
	void update(Observable observable);
}
