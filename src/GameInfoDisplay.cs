/*
 * Fills the result labels with the percentage, or COMPLETED! at exactly 100, followed by the
 * attempt number and the jump count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInfoDisplay : MonoBehaviour {

    public Text Txt_Percentage;
    public Text Txt_AttempNum;
    public Text Txt_JumpCount;

    /// <summary>
    /// For example, (42, 7, 130) shows "42%", "ATTEMPT #7" and "130 JUMPS".
    /// </summary>
    public void SetGameInfo(int percent, int attempt, int jumpCount) 
    {
        if (percent == 100)
        {
            Txt_Percentage.text = "COMPLETED!";
        } 
        else 
        {
            Txt_Percentage.text = percent.ToString() + "%";
        }

        Txt_AttempNum.text = "ATTEMPT #" + attempt;
        Txt_JumpCount.text = jumpCount + " JUMPS";
    }
}
