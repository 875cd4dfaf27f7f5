using FOX3api;

/// <summary>
/// A point-transfer event: rewards for points carried over from an earlier game, claimed with
/// the old account's id and password.
/// </summary>
public class ClientPointTransfer : ConfigEventMeta, IEventMetaHolder
{
	public EventMeta eventMeta { get; set; }
}
