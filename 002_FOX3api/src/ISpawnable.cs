/// <summary>
/// Contract for objects that can be taken out of play through a single Despawn call.
/// </summary>
public interface ISpawnable
{
	void Despawn();
}
