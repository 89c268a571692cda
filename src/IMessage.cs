/// <summary>
/// A message passed to UnityEventCenter listeners; the message classes (e.g. InfoIMessage) add
/// the data they carry.
/// </summary>
public interface IMessage
{
}
