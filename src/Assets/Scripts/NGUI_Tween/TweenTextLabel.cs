/*
 * Animates a UILabel's text by first erasing the from string from its end, then typing the to
 * string character by character. The total of from.Length + to.Length characters is spread over
 * the tween's factor. For example, with from "abc" and to "de", factor 0.4 gives 2 steps and shows
 * "a", and factor 0.8 gives 4 steps and shows "d".
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween TextLabel")]
public class TweenTextLabel : UITweener {
	UILabel mLabel;

	public string from = string.Empty;
	public string to   = string.Empty;
	string mText       = string.Empty;
    public string text
    {
        get
        {
            return mText;
        }
        set
        {
            // Writes to the label only when the text actually changes, so repeated samples at the
            // same step cost nothing.
            if (mText != value)
            {
                mText = value;
                if (mLabel != null)
                {
                    mLabel.text = mText;
                }
            }
        }
    }

	int textCount  { get { return from.Length + to.Length; } }

	void Awake ()
	{
		mLabel = GetComponent<UILabel>();
		mText  = mLabel.text;
	}

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if ( isFinished )
		{
			text = to;
		}else{
			int num			 = UnityEngine.Mathf.RoundToInt( Mathf.Lerp(0, textCount, factor));

			if ( num <= from.Length )
			{
				text = from.Substring(0 , from.Length-num);
			}else{
				text = to.Substring(0 , num - from.Length);
			}
		}
	}
	
	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenTextLabel Begin (GameObject go, float duration, string newText)
	{
		TweenTextLabel comp = UITweener.Begin<TweenTextLabel>(go, duration);
		// The erase phase starts from whatever text the component currently holds.
		comp.from			= comp.mText;
		comp.to				= newText;

		// A zero or negative duration jumps straight to the final text and stops the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
