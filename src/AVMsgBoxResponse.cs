/// <summary>
/// The player's answer, passed to an AVMsgBox callback.
/// </summary>
public enum AVMsgBoxResponse
{
	OK,
	YES,
	NO
}
