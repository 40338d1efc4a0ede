/// <summary>
/// Something an Observer watches; notify() sends it update(this).
/// </summary>
public interface Observable {
	void attach(Observer observer);
	void dettach(Observer observer);
	void notify();
}
