/*
 * Serializable row of one localized text: a KEY plus one string column per language, PRC through
 * RU.
 */
using System;

[Serializable]
public class LocalizeStringVO
{
    public string KEY;
    public string PRC;
    public string ROC;
    public string JP;
    public string KR;
    public string English;
    public string FR;
    public string DE;
    public string PTBR;
    public string ES;
    public string RU;
}
