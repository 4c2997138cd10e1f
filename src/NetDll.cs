/*
 * Declares P/Invoke bindings, all using the Cdecl convention, to the native u2netsdk library,
 * which runs HTTP and WebSocket traffic on named task loops. A caller first initialises the
 * library, then creates and runs a loop by name and posts tasks to it. It then polls the loop's
 * receive queue. The front task is identified by a GUID written into a caller buffer. Its success
 * flag, result code, type, body or error text is read by passing that GUID back, and
 * u2_popRecvTask then removes the task. Each call that fills a buffer is given the buffer's length
 * and returns the number of bytes it wrote.
 */
using System.Runtime.InteropServices;  
using System.Text;  
	
/// <summary>
/// Every method is static and maps directly to a native export. Loops are addressed by name
/// strings, except u2_destroyTaskLoop, which takes the name as bytes. u2_getTaskLoopQueueSize
/// returns its size through an out parameter.
/// </summary>
public class NetDll {
	/// <summary>
	/// Library name shared by every DllImport in this class; the platform resolves it to the native
	/// library file at load time.
	/// </summary>
	private const string dllFileName = "u2netsdk";

	//////////////////////////////////////////
	//内部参数
	public const int HTTP_GET = 0;
	public const int HTTP_POST = 1;
	public const int HTTP_PUT = 2;
	public const int HTTP_DELETE = 3;

	//初始化
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_init(string gameName);
	//暂停
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_pause();
	//恢复
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_resume();
	//销毁
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_destroy();
	//创建任务线程
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_createTaskLoop(string type, string taskLoopName);
	//启动任务线程
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_runTaskLoop(string taskLoopName);
	//结束任务线程
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_quitTaskLoop(string taskLoopName);
	//销毁任务线程
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_destroyTaskLoop(byte[] taskLoopName);

	///////////////////////////////////////////////////
	//http的相关接口：
	//投递一个http任务(这个比较烦，因为没参数传入BYTE，而且还是Multi指针)
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_postHttpTask(string taskLoopName, int httpType, string url, 
		string content,	byte[] outbuffer, int len);
	/// <summary>
	/// Unlike u2_postHttpTask, this writes its output into a StringBuilder instead of a byte array.
	/// </summary>
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_postImmediateHttpTask(string taskLoopName, int httpType, 
		string url, string content, StringBuilder outbuffer, int len);   
	
	//提取队首Http的响应截果的接口:
	//接口1:
	//填充outbuffer缓存，返回一个GUID字符串，长度32：
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontHttpRecvTask(string taskLoopName, byte[] outbuffer, int len);
	//接口2-0：直接返回是否成功，然后根据情况用接口3或4取数据   
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern bool u2_frontHttpRecvTask_success(string taskLoopName, byte[] taskGuid);

	//接口2-1：直接返回状态码，然后根据情况用接口3或4取数据    
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern long u2_frontHttpRecvTask_resultCode(string taskLoopName, 
	                                                          byte[] taskGuid);
	//接口3：提取首TASK Http描述的任务的失败信息(【独立】+1，计数不要忘)：返回实际写入的字节数
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontHttpRecvTask_error(string taskLoopName, byte[] taskGuid, 
	                                                    byte[] outbuffer, int len);        
	//接口4：提取首TASK Http描述的任务的成功返回的http body：返回实际写入的字节数
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontHttpRecvTask_content(string taskLoopName, byte[] taskGuid, 
	                                                      byte[] outbuffer, int len);
	///////////////////////////////////////////////////
	//WebSocket的相关接口：

	//websocket设置Url
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_setWebSocketUrl(string taskLoopName, string url);
	//websocket传送内容
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_postWebSocketTask(string taskLoopName, string content, bool isBinary);

	//WebSocket提取任务队列首任务接口
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontWebSocketRecvTask(string taskLoopName, byte[] outbuffer, 
		                                               int len);
	//提取首任务的类型：返回实际写入的字节数
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontWebSocketRecvTask_type(string taskLoopName, byte[] taskGuid, 
		                                                    byte[] outbuffer, int len);        
	//提取首任务的内容：返回实际写入的字节数
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_frontWebSocketRecvTask_content(string taskLoopName, byte[] taskGuid, 
		                                                       byte[] outbuffer, int len);

	///////////////////////////////////////////////////
	//公共接口：

	//弹出
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_popRecvTask(string taskLoopName);

	//获取接收任务数
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_getRecvTaskCount(string taskLoopName);

	//pauseTaskLoop
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_pauseTaskLoop(string taskLoopName);

	//resumeTaskLoop
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_resumeTaskLoop(string taskLoopName);

	//获取任务队列的大小
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_getTaskLoopQueueSize(string taskLoopName, out int queueSize);

	//清理掉任务队列的内容
	[DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]  
	public static extern int u2_clearTaskLoopQueueSize(string taskLoopName);
}
