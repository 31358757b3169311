/*
 * Formats a count for display. Under Chinese localization, the count splits into groups of
 * 100000000 and 10000, each followed by a localized unit word. Other locales abbreviate to B, M or
 * K with one decimal, and values under 1000 get grouped digits. An empty result becomes "0".
 */
using UnityEngine;
using System.Text;

public class ChineseNumberConvert 
{
	public static string Convert(long number)
	{
		string text = string.Empty;
		if(LocalizeMgr.SharedInstance.IsChinese)
		{
			StringBuilder str = new StringBuilder();
			long deal = number;
			if(deal>=100000000)
			{
				long p = deal/100000000;
				deal-= (p*100000000);
				// Example: 123456789 gives "1", text_248, "2345", text_247 and then "6789". Zero
				// groups are omitted, and zero or negative input produces an empty string.
				str.AppendFormat("{0}"+Localization.Get("text_248"), p);
			}
			if(deal>=10000)
			{
				long p=deal/10000;
				deal-=(p*10000);
				str.AppendFormat("{0}"+Localization.Get("text_247"),p);
			}
			if(deal>0)
			{
				long p=deal;
				deal-=(p);
				str.AppendFormat ("{0}", p);
			}
			text = str.ToString();
		}
		else if(number >= 1000000000)
		{
			if((number % 1000000000)==0)
			{
				text = Mathf.RoundToInt(number/ 1000000000.0f).ToString() + "B";
			}
			else
			{
				// Exact multiples drop the decimal, so 2000000 gives "2M", while 1500000 gives
				// "1.5M".
				text = (number/ 1000000000.0f).ToString("f1") + "B";
			}
		}
		else if(number >= 1000000)
		{
			if((number % 1000000)==0)
			{
				text = Mathf.RoundToInt(number/ 1000000.0f).ToString() + "M";
			}
			else
			{
				text = (number/ 1000000.0f).ToString("f1") + "M";
			}
		}
		else if(number >= 1000)
		{
			if((number % 1000)==0)
			{
				text = Mathf.RoundToInt(number/ 1000.0f).ToString() + "K";
			}
			else
			{
				text = (number/ 1000.0f).ToString("f1") + "K";
			}
		}
		else
		{
			text = ToNumber(number,0);
		}
		if(string.IsNullOrEmpty(text))
		{
			text = "0";
		}
		return text;
	}

	public static string ToNumber(double number,int floatCut = 0)
	{
		// The "N" format adds culture group separators and floatCut decimal places.
		return number.ToString("N" + floatCut.ToString() );
	}
}
