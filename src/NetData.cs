/// <summary>
/// One reply from the native loops: an HTTP reply (key, success, status, body or error text) or a
/// socket message (bytes).
/// </summary>
public class NetData
{
	public string _key;
	public bool _isSuccess;
	public long _errorCode;
	public string _data;
	public byte[] _byte;
	public int _byteLen;
}
