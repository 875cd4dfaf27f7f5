/// <summary>
/// Progress stages of a kadai, from none through new to master.
/// </summary>
public enum KadaiProgressType {
	None,
	New,
	Learning,
	Master,
}
