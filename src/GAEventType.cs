/// <summary>
/// Analytics event ids; the name is the id sent.
/// </summary>
public enum GAEventType
{
	GAMENUMBER,
	NETGAMENUMBER,
	SCORE,
	NETSCORE,
	EACHTIME,
	NETEACHTIME,
	SKILLOPEN,
	ARENANEWGAMER,
	ChHECKPROCESS,
	ERROENET,
}
