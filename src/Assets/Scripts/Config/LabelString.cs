using System;

[Serializable]
public class LabelString
{
    protected string m_string;

	public LabelString()
	{
		this.STRING = string.Empty;
	}

	public LabelString(string str)
	{
		this.STRING = str;
	}

	public string STRING
	{
		get
		{
			string res = string.Empty;
			try
			{
                // Reuses the cached text only while the current language matches the one it was
                // built for, so a language switch forces a new lookup; an empty result is never
                // treated as cached and is rebuilt on every read.
                if (!string.IsNullOrEmpty(m_savedLocalizeString) && m_language == Localization.language)
                {
                    return m_savedLocalizeString;
                } 
                else
                {
                    // Turns each two-character backslash-n sequence into a real line break, so a
                    // text like A\nB shows on two lines.
                    res = this.LocalizeString.Replace("\\n", "\n");
                    m_language = Localization.language;
                    m_savedLocalizeString = res;
                }
			} catch (Exception x)
			{
				// Any failure is logged as a warning, and the getter then returns an empty string
				// instead of throwing.
				UnityEngine.Debug.LogWarning(x.Message);
			}
          
			
			
            return res;
		}
		set
		{
            m_string = value;
            // Clears the cache so the next read localizes the new raw value.
            m_savedLocalizeString = string.Empty;
		}
	}

    protected string m_language;
    protected string m_savedLocalizeString = string.Empty;
    public string GetOriginalString()
    {
        return m_string;
    }

	protected string LocalizeString
	{
		get
		{
			// The raw string is turned into a table key; if the table has no entry, the raw string
			// itself is shown.
			string stringCode = StringCodeTool.GetStringCode(this.m_string);
			string content = string.Empty;
			if (StringTable.TryGet(stringCode, out content))
			{
				return content;
			}
			return this.m_string;
		}
	}

#region overrides

	public static implicit operator string(LabelString entity)
	{
		return entity.STRING;
	}

	public static implicit operator LabelString(string str)
	{
		return new LabelString(str);
	}
	
	public static bool operator ==(LabelString entity1, LabelString entity2)
	{
		// Two nulls are equal, one null is unequal, and two instances are compared by Equals.
		if ((object)entity1 == null && (object)entity2 == null)
		{
			return true;
		}
		else if ((object)entity1 != null && (object)entity2 != null)
		{
			return entity1.Equals(entity2);
		}
		return false;
	}
	
	public static bool operator !=(LabelString entity1, LabelString entity2)
	{
		if ((object)entity1 == null && (object)entity2 == null)
		{
			return false;
		}
		else if ((object)entity1 != null && (object)entity2 != null)
		{
			return !entity1.Equals(entity2);
		}
		
		return true;
	}
	
	public override string ToString()
	{
		return this.STRING;
	}

	public override bool Equals(object obj)
	{
		if (obj == null || !(obj is LabelString))
			return false;
		// Compares the raw strings rather than the localized text, so equality does not change
		// with the language; GetHashCode hashes the same field to stay consistent.
		return string.Equals(this.m_string, (obj as LabelString).m_string);
	}
	
	public override int GetHashCode()
	{
        if (m_string == null)
        {
            return 0;
        }
        else
        {
            return m_string.GetHashCode();
        }
	}

	public static bool TryParse(string s, out LabelString result)
	{
		// Any string converts, so parsing always succeeds.
		result = (LabelString)s;
		return true;
	}

#endregion
}
