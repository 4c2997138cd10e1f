// 参数
public class PayData
{
  //总样式数
  public static int totalSymbols = 6;

  //向下滚动
  public static bool down = true;

  //可见个数，总个数
  public static int totalCell = 3;
}
