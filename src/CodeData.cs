/// <summary>
/// The code of a socket message (0 update, 11 the hero died, else an error) and its text.
/// </summary>
public class CodeData
{
	public int code;
	public string content;
}
