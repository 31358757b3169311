/*
 * Clears every label, then fills the labels from the node's text split on underscores, one piece
 * per label. In phone style each piece is read as type:text, where type 1 is right-aligned in
 * green and any other type is left-aligned in white.
 */
using UnityEngine;

/// <summary>
/// 剧情节点详细
/// 职责：根据传入的节点vo，决定如何显示文本信息
/// 因为文本信息可能是一个数组，因此需要简单的解析
/// </summary>
public class StoryNodeItemDetail : MonoBehaviour
{
    //对应的标签对象组
    public UILabel[] Labels;

    // 是否为手机对话样式
    public bool IsPhone;
	
    public void SetStoryNode(StoryNodeVO snv)
    {
        //先清空原有的字符串
        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].text = string.Empty;
        }
        string[] results = FastSplit.StringSplit(snv.m_text.STRING, "_");

        if (IsPhone) {
            CreatePhoneText(results);
        } else {
            for (int i = 0; i < results.Length; i++) {
                // Extra pieces are dropped; labels without a piece stay empty from the clearing
                // loop.
                if (i >= Labels.Length) {
                    break;
                }
                Labels[i].text = results[i];
            }
        }
    }

    private void CreatePhoneText(string[] texts)
    {
        for (int j = 0; j < texts.Length; j++) {
            if (j >= Labels.Length) {
                break;
            }
            string[] dialog = texts[j].Split(':');
            // Each piece needs an integer, a colon and text, or int.Parse or dialog[1] throws;
            // text after a second colon is dropped.
            int type = int.Parse(dialog[0]);
            string res = dialog[1];
            Labels[j].text = res;
            Labels[j].alignment = type == 1 ? NGUIText.Alignment.Right : NGUIText.Alignment.Left;
            // Example: "1:Hi" shows "Hi" right-aligned in light green, while "0:Hi" shows it
            // left-aligned in white.
            Labels[j].color = type == 1 ? new Color(123f/255, 255f/255, 133f/255) : new Color(1, 1, 1);
        }
    }
}
