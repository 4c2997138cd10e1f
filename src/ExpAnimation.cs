/*
 * Animates an NGUI UISlider as an experience bar. Play hides the label and starts a tick every
 * 0.05 s that raises the slider by 0.07, wrapping to 0 after each full bar. OverPlay cancels the
 * tick, shows the label again and snaps the slider to overflow.
 */
using UnityEngine;


public class ExpAnimation: MonoBehaviour{

    public float overflow ;
    public int playNums;
    public UISlider mUIslider;
	public UILabel label ;


    /// <summary>
    /// 播放ui 经验条动画效果
    /// </summary>
    /// <param name="nums">播放的次数</param>
    /// <param name="overflow">最后一次的进度开始，大于1 就是100%增长。</param>
	public void Play(int nums, float overflow)
    {
		label.gameObject.SetActive(false);
        playNums = nums;
        this.overflow = overflow;
        mUIslider = gameObject.GetComponent<UISlider>();
        InvokeRepeating("OnSecondFunction", 0, 0.05f);
    }


    /// <summary>
    /// 动画过程中强制停止动画。
    /// </summary>
    public void OverPlay() {

        CancelInvoke("OnSecondFunction");
		label.gameObject.SetActive(true);
        if (mUIslider == null){
            mUIslider = gameObject.GetComponent<UISlider>();
        }
        // The shown value ends at exactly overflow even if the last step overshot it.
        mUIslider.value=overflow;
       
    }

    private void OnSecondFunction()
    {
        if (playNums > 0)
        {
            // Bars before the last fill to 1 and reset to 0; the last one stops once it reaches
            // overflow. Example: Play(2, 0.3) from 0 fills one bar, then climbs past 0.3 in steps
            // of 0.07, and a later tick calls OverPlay.
            if (this.playNums == 1)
            {
                if (mUIslider.value < overflow) { mUIslider.value += 0.07f; }
                else { playNums -= 1;}
            }
            else{
                if (mUIslider.value < 1) { mUIslider.value += 0.07f; }
                else { playNums -= 1 ; mUIslider.value = 0; }
            }         
        }
        else {
            CancelInvoke("OnSecondFunction");
            OverPlay();

        }
    }

   
}
