/// <summary>
/// Holds shared network settings as static fields: server endpoints, the native task-loop types and
/// names that NetManager passes to NetDll, protocol version numbers, and string keys for server
/// responses.
/// </summary>
public class NetConfig
{
    //net
    public static string HttpUrl = "http://game.example";
    public static string SocketUrl = "ws://game.example:9000";

    /**
     * 线程名
     */
    public static string HttpTastType = "OT_ActiveHttpTaskLoop";
    /// <summary>
    /// NetManager uses HttpName and SocketName as the names of the native loops and also as the
    /// outer keys of its callback table.
    /// </summary>
    public static string SocketTastType = "OT_BridgeWsTaskLoop";

    public static string HttpName = "Arrow_Http";
    public static string SocketName = "Arrow_Ws";

    /**
     * 协议参数
     */
    //协议版本
    public static int ProtocolVer = 3;
    public static int webSocketProtocolVer = 3;

    /**
     * 发送检查数据
     */
	public static string checkout = "1";

    /**
     * 数据key
     */
    //注册接口返回值
    public static string RegisterKey = "10";
    //匹配接口返回值
    public static string PairKey = "12";
    //排行接口返回值
    public static string RankingKey = "13";
    //校验时间接口
    public static string CheckTimeKey = "14";

    /*
	 * 心跳协议
	 */
    public static int UpMoveDataKey = 21;
}
