/*
 * Opens a log panel or a network alert panel under the UI root and writes a string into it, but
 * only while no panel is open. showLog also requires Debugger.ifLog.
 */
using UnityEngine;

public class TestManager:Singleton<TestManager>
{
	public GameObject testPanel;
	public void showLog(string str)
	{

		if(Debugger.ifLog == false)
		{
			return;
		}
		// While testPanel exists, further messages are dropped instead of being logged.
		if(testPanel)
		{
			return;
		}
        testPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TestPanel") as GameObject);
        testPanel.GetComponent<TestPanelManager>().Log(str);
    }

    public void showNetLog(string str)
    {
        if (testPanel)
        {
            return;
        }
        testPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/NetAlertPanel") as GameObject);
        testPanel.GetComponent<TestPanelManager>().Log(str);
    }
}
