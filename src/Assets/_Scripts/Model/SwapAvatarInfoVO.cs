/*
 * Encodes a doctor's stats, appearance, skills and name, plus a device id and an expiry time, into
 * one encrypted text, and builds a new doctor from such text. ToText writes the "CA2" layout:
 * fields are separated by '\r', most numbers are in base 62, and appearance asset names are
 * shortened to codes through the static pattern tables. CreateFromText tries the CA2 reader, then
 * the older CA1 reader, then the oldest '&'-separated reader, and takes the first non-null result.
 * Init must run before encoding or decoding, because the codes and the reverse lookup in
 * findValueInDict both depend on the tables it fills.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class SwapAvatarInfoVO
{
    public DoctorVO m_doctor;
    public string m_deviceId;
    public DateTime m_expireTime;

    /// <summary>
    /// Set to true by the first Init call and never reset. Until then, findValueInDict returns
    /// empty for every lookup.
    /// </summary>
    private static bool m_hasInit = false;

    /// <summary>
    /// Written as the first field of every text ToText produces. CreateFromText_CA2 rejects any
    /// text whose first field differs.
    /// </summary>
    private const string DOCTOR_INFO_VERSION_CA2 = "CA2";

    /// <summary>
    /// Each table maps an asset name to a short code that ToText writes, and the decoders map the
    /// code back to the name. Within each table the codes are distinct, so the reverse lookup finds
    /// at most one name.
    /// </summary>
    private static Dictionary<string, string> m_darkPatterns = new Dictionary<string, string>();
    private static Dictionary<string, string> m_whitePatterns = new Dictionary<string, string>();
    private static Dictionary<string, string> m_tailPatterns = new Dictionary<string, string>();
    private static Dictionary<string, string> m_earPatterns = new Dictionary<string, string>();
    private static Dictionary<string, string> m_facePatterns = new Dictionary<string, string>();

    /// <summary>
    /// Clears and refills all five tables on every call, so repeated calls leave the same content.
    /// An empty name maps to "X", which is also the code GetPatternShotName gives for an empty or
    /// unknown name.
    /// </summary>
    private static void Init()
    {
        if (m_hasInit == false)
        {
            m_hasInit = true;
        }
        m_darkPatterns.Clear();
        // Dark names use two-digit padding but the codes do not: i = 7 gives "DeepColour_07",
        // which maps to "7".
        for (int i = 0; i <= 100; ++i)
        {
            m_darkPatterns["DeepColour_" + i.ToString("00")] = i.ToString();
        }
        m_darkPatterns["SP_DeepColor1"] = "A";
        m_darkPatterns["SP_DeepColor2"] = "B";
        m_darkPatterns[string.Empty] = "X";

        m_whitePatterns.Clear();
        for (int i = 0; i <= 100; ++i)
        {
            // White names are not padded: "lightcolour_7" maps to "7".
            m_whitePatterns["lightcolour_" + i.ToString()] = i.ToString();
        }
        // This dark-style name is also accepted as a white pattern and gets its own code "A". The
        // decoders also use it as the default white pattern.
        m_whitePatterns["DeepColour_00"] = "A";
        m_whitePatterns[string.Empty] = "X";

        m_tailPatterns.Clear();
        // The bare "tail" gets "0" and "tail_1" to "tail_100" get their own number, so no two tail
        // names share a code.
        m_tailPatterns["tail"] = "0";
        for (int i = 1; i <= 100; ++i)
        {
            m_tailPatterns["tail_" + i.ToString()] = i.ToString();
        }
        m_tailPatterns[string.Empty] = "X";

        m_earPatterns.Clear();
        for (int i = 1; i <= 100; ++i)
        {
            // Ear numbers start at 1 and the names are padded: "ear_05" maps to "5".
            m_earPatterns["ear_" + i.ToString("00")] = i.ToString();
        }
        m_earPatterns[string.Empty] = "X";

        m_facePatterns.Clear();
        // Each face name gets a one-character code: "0" to "9", then "A" to "C".
        m_facePatterns["平凡"] = "0";
        m_facePatterns["衰"] = "1";
        m_facePatterns["碌碌无为_2"] = "2";
        m_facePatterns["全能"] = "3";
        m_facePatterns["小有名气"] = "4";
        m_facePatterns["臭名"] = "5";
        m_facePatterns["声名远播"] = "6";
        m_facePatterns["天才"] = "7";
        m_facePatterns["机灵"] = "8";
        m_facePatterns["笨"] = "9";
        m_facePatterns["碌碌无为"] = "A";
        m_facePatterns["嗜睡"] = "B";
        m_facePatterns["亢奋"] = "C";
        m_facePatterns[string.Empty] = "X";
    }

    /// <summary>
    /// Builds the CA2 text and encrypts it. m_doctor must be set and the doctor proxy must be
    /// registered. There is no exception handling here, so a failure in any lookup below reaches
    /// the caller.
    /// </summary>
    public string ToText()
    {
        // Fills the pattern tables that GetPatternShotName reads.
        Init();

        // Called before any field is read, so the text reflects the doctor after these checks. The
        // CA1 and CA2 readers call the same pair on the doctor they rebuild.
        m_doctor.CheckDoctorProperty();
        m_doctor.CheckDoctorClothing();
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;

        StringBuilder stringBuilder = new StringBuilder();
        // Fields are appended in a fixed order and each is followed by '\r' except the last. This
        // gives 40 fields, indexes 0 to 39, as CreateFromText_CA2 reads them: 0 tag, 1-2
        // constellation and tendency, 3-14 four values each for popular, intellect and strength,
        // 15 rare, 16 an always-empty introduce, 17 face, 18-20 layer flags, 21-23 pattern codes,
        // 24-28 colours, 29 clothing group, 30 ear, 31 device id, 32-37 three skill pairs, 38
        // expiry ticks, 39 name.
        stringBuilder.Append(DOCTOR_INFO_VERSION_CA2); stringBuilder.Append('\r');

        // constellation
        stringBuilder.Append(NumberConvert.FindInt(m_doctor.m_constellation)); stringBuilder.Append('\r');
        // tendency
        stringBuilder.Append(NumberConvert.FindInt(m_doctor.m_tendency)); stringBuilder.Append('\r');
        // popular
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_popular)); stringBuilder.Append('\r');
        // Popular, intellect and strength each write four base-62 values in the same order: the
        // value, maturity, slationary and add. CA1 text lacks the add values.
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_popularMaturity)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_popularSlationary)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_popularAdd)); stringBuilder.Append('\r');
        // intellect
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_intellect)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_intellectMaturity)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_intellectSlationary)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_intellectAdd)); stringBuilder.Append('\r');
        // strength
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_strength)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_strengthMaturity)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_strengthSlationary)); stringBuilder.Append('\r');
        stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_strengthAdd)); stringBuilder.Append('\r');

        // rare
        stringBuilder.Append(m_doctor.m_rare); stringBuilder.Append('\r');
        // introduce
        stringBuilder.Append(string.Empty); stringBuilder.Append('\r');
        // face
        int faceIndex = NumberConvert.FindInt(doctorProxy.GetFaceByString(m_doctor.m_face).m_id);
        // The face is written indirectly. The doctor's face string is looked up, its id goes
        // through NumberConvert.FindInt to form a "FaceAvatar" id, and that avatar's name is coded
        // through m_facePatterns. The readers store the decoded face name in m_face.
        FaceAvatarVO faceAvatarVO = doctorProxy.GetFaceByID("FaceAvatar" + faceIndex);
        stringBuilder.Append(GetPatternShotName(m_facePatterns, faceAvatarVO.m_avatar)); stringBuilder.Append('\r');

        // Flags are written as "1" or "0", and the readers treat anything other than "1" as false.
        stringBuilder.Append(m_doctor.m_showLightLayer ? "1" : "0"); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_showDarkLayer ? "1" : "0"); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_showWhiteLayer ? "1" : "0"); stringBuilder.Append('\r');
        // dark pattern
        stringBuilder.Append(GetPatternShotName(m_darkPatterns, m_doctor.m_darkPattern)); stringBuilder.Append('\r');
        // white pattern
        stringBuilder.Append(GetPatternShotName(m_whitePatterns, m_doctor.m_whitePattern)); stringBuilder.Append('\r');
        // tail paeern
        stringBuilder.Append(GetPatternShotName(m_tailPatterns, m_doctor.m_tailPattern)); stringBuilder.Append('\r');

        // Colours are written as stored. The readers substitute "FFFFFF" for an empty colour.
        stringBuilder.Append(m_doctor.m_lightColor); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_darkColor); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_whiteColor); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_tailBgColor); stringBuilder.Append('\r');
        stringBuilder.Append(m_doctor.m_tailColor); stringBuilder.Append('\r');
        // clothing group
        int clothingGroupIndex = NumberConvert.FindInt(doctorProxy.GetClothingGroupByAvatar(
            m_doctor.m_avatarBody,
            m_doctor.m_avatarArm,
            m_doctor.m_avatarFoot));
        // Only the group index is written, not the five avatar parts. The readers look the group
        // up again and take body, arm, foot and both ornaments from it, so the doctor's own
        // ornaments are replaced by the group's.
        stringBuilder.Append(clothingGroupIndex); stringBuilder.Append('\r');
        // ear
        stringBuilder.Append(GetPatternShotName(m_earPatterns, m_doctor.m_ear)); stringBuilder.Append('\r');
        // deviceid
        stringBuilder.Append(m_deviceId); stringBuilder.Append('\r');

        // sick skilled
        for (int i = 0; i < 3; ++i)
        {
            // Always writes exactly three skill slots, so the field count stays fixed. An empty
            // slot is written as "null" with experience "0", and the readers stop at the first
            // "null".
            if (i < m_doctor.m_skilledSick.Count)
            {
                stringBuilder.Append(NumberConvert.FindInt(m_doctor.m_skilledSick[i])); stringBuilder.Append('\r');
                // Experience is looked up under the skill's full id, while the written id goes
                // through NumberConvert.FindInt. The readers prepend "Sick" to rebuild the id.
                stringBuilder.Append(NumberConvert.ConvertTo62(m_doctor.m_sickExp[m_doctor.m_skilledSick[i]])); stringBuilder.Append('\r');
            }
            else
            {
                stringBuilder.Append("null"); stringBuilder.Append('\r');
                stringBuilder.Append("0"); stringBuilder.Append('\r');
            }
        }

        // expire time
        stringBuilder.Append(NumberConvert.ConvertTo62(m_expireTime.Ticks)); stringBuilder.Append('\r');
        // name
        stringBuilder.Append(m_doctor.m_firstName + "\t" + m_doctor.m_lastName);

        // The name written just above ends the text with no trailing '\r', so splitting yields
        // exactly 40 fields. First and last name are joined by a tab.
        return EncryptTool.Encryptor(stringBuilder.ToString());
    }

    /// <summary>
    /// Returns the code for a name, or "X" for an empty name or one not in the table.
    /// findValueInDict turns "X" back into an empty name.
    /// </summary>
    private string GetPatternShotName(Dictionary<string, string> patterns, string patternKey)
    {
        if (string.IsNullOrEmpty(patternKey))
        {
            return "X";
        }
        else
        {
            string value = string.Empty;
            if (patterns.TryGetValue(patternKey, out value))
            {
                return value;
            }
            else
            {
                return "X";
            }
        }
    }

    /// <summary>
    /// Init runs first so that the readers' reverse lookups work. The order matters: CA2 and CA1
    /// each reject text whose first field is not their own tag, while the oldest reader only checks
    /// the '&amp;' field count, so it has to run last.
    /// </summary>
    public static SwapAvatarInfoVO CreateFromText(string text)
    {
        Init();
        SwapAvatarInfoVO ret = CreateFromText_CA2(text);
        if (ret == null)
        {
            ret = CreateFromText_CA1(text);
        }
        if (ret == null)
        {
            ret = CreateFromText_old(text);
        }
        return ret;
    }

    /// <summary>
    /// Reads the oldest layout: at least 40 '&amp;'-separated fields, plain decimal numbers, flags
    /// in the form bool.Parse accepts, full asset names rather than codes, and the expiry as date
    /// text. Any parse error returns null. Unlike the CA readers, it does not call
    /// CheckDoctorProperty or CheckDoctorClothing.
    /// </summary>
    public static SwapAvatarInfoVO CreateFromText_old(string text)
    {
        SwapAvatarInfoVO swapInfo = null;
        try
        {
            string srcCode = EncryptTool.Decryptor(text);

            string[] rects = srcCode.Split('&');
            if (rects.Length < 40)
            {
                return null;
            }

            swapInfo = new SwapAvatarInfoVO();
            swapInfo.m_doctor = new DoctorVO();
            // Every reader produces a fresh doctor: empty ids, zero hire price and training time,
            // and m_newDoctor set to true.
            swapInfo.m_doctor.m_id = string.Empty;
            swapInfo.m_doctor.m_uniqueID = string.Empty;

            swapInfo.m_doctor.m_constellation = rects[0];
            swapInfo.m_doctor.m_tendency = rects[1];
            swapInfo.m_doctor.m_popular = int.Parse(rects[2]);
            swapInfo.m_doctor.m_popularMaturity = int.Parse(rects[3]);
            swapInfo.m_doctor.m_popularSlationary = int.Parse(rects[4]);
            swapInfo.m_doctor.m_intellect = int.Parse(rects[5]);
            swapInfo.m_doctor.m_intellectMaturity = int.Parse(rects[6]);
            swapInfo.m_doctor.m_intellectSlationary = int.Parse(rects[7]);
            swapInfo.m_doctor.m_strength = int.Parse(rects[8]);
            swapInfo.m_doctor.m_strengthMaturity = int.Parse(rects[9]);
            swapInfo.m_doctor.m_strengthSlationary = int.Parse(rects[10]);
            swapInfo.m_doctor.m_rare = int.Parse(rects[11]);
            swapInfo.m_doctor.m_introduce = rects[12];
            swapInfo.m_doctor.m_hirePrice = 0;

            swapInfo.m_doctor.m_face = rects[13];
            swapInfo.m_doctor.m_showLightLayer = bool.Parse(rects[14]);
            swapInfo.m_doctor.m_showDarkLayer = bool.Parse(rects[15]);
            swapInfo.m_doctor.m_showWhiteLayer = bool.Parse(rects[16]);
            swapInfo.m_doctor.m_darkPattern = rects[17];
            swapInfo.m_doctor.m_whitePattern = rects[18];
            swapInfo.m_doctor.m_tailPattern = rects[19];
            swapInfo.m_doctor.m_lightColor = rects[20];
            swapInfo.m_doctor.m_darkColor = rects[21];
            swapInfo.m_doctor.m_whiteColor = rects[22];
            swapInfo.m_doctor.m_tailBgColor = rects[23];
            swapInfo.m_doctor.m_tailColor = rects[24];

            // This layout carries the five avatar parts directly instead of a clothing group
            // index.
            swapInfo.m_doctor.m_avatarBody = rects[25];
            swapInfo.m_doctor.m_avatarArm = rects[26];
            swapInfo.m_doctor.m_avatarFoot = rects[27];
            swapInfo.m_doctor.m_avatarHeadOrnaments = rects[28];
            swapInfo.m_doctor.m_avatarBodyOrnaments = rects[29];
            swapInfo.m_doctor.m_ear = rects[30];
            swapInfo.m_deviceId = rects[31];

            swapInfo.m_doctor.m_sickExp = new HospitalMap.SerializableDictionary<string, int>();
            swapInfo.m_doctor.m_skilledSick = new List<string>();
            // Skills sit in pairs at indexes 32 to 37. The loop stops at the first "null", so a
            // filled slot that follows an empty one is ignored.
            for (int i = 0; i < 3; ++i)
            {
                string sick = rects[32 + i * 2];
                if (sick == "null")
                {
                    break;
                }
                else
                {
                    int exp = int.Parse(rects[32 + i * 2 + 1]);
                    swapInfo.m_doctor.m_sickExp.Add(sick, exp);
                    swapInfo.m_doctor.m_skilledSick.Add(sick);
                }
            }

            swapInfo.m_expireTime = DateTime.Parse(rects[38]);
            int splitIndex = rects[39].IndexOf('\t');
            // With a tab, the name splits at the tab. Without one, the first character becomes the
            // last name and the rest becomes the first name, e.g. "Abc" gives first "bc" and last
            // "A". An empty name field makes Substring throw, and the reader returns null.
            swapInfo.m_doctor.m_firstName = (splitIndex == -1 ? rects[39].Substring(1) : rects[39].Substring(0, splitIndex));
            swapInfo.m_doctor.m_lastName = (splitIndex == -1 ? rects[39].Substring(0, 1) : rects[39].Substring(splitIndex + 1));
            swapInfo.m_doctor.m_lastTrainingTime = 0;
            swapInfo.m_doctor.m_newDoctor = true;
        }
        catch (Exception)
        {
            swapInfo = null;
        }
        return swapInfo;
    }

    /// <summary>
    /// Reads the CA1 layout: 37 '\r'-separated fields, indexes 0 to 36. It matches CA2 except that
    /// it has no add values, so every later field sits at a lower index; e.g. the clothing group is
    /// at 26 instead of 29. The add stats keep whatever value a new DoctorVO starts with.
    /// </summary>
    public static SwapAvatarInfoVO CreateFromText_CA1(string text)
    {
        SwapAvatarInfoVO swapInfo = null;
        try
        {
            string srcCode = EncryptTool.Decryptor(text);
            string[] args = FastSplit.StringSplit(srcCode, "\r");

            // Text without the "CA1" tag returns null here, which lets CreateFromText try the next
            // reader.
            if (args[0] != "CA1")
            {
                return null;
            }

            if (args.Length < 37)
            {
                return null;
            }

            swapInfo = new SwapAvatarInfoVO();
            swapInfo.m_doctor = new DoctorVO();
            swapInfo.m_doctor.m_id = string.Empty;
            swapInfo.m_doctor.m_uniqueID = string.Empty;

            // Ids are rebuilt by putting a prefix before the numbers ToText writes, e.g. "3"
            // becomes "Constellation3".
            swapInfo.m_doctor.m_constellation = "Constellation" + args[1];
            swapInfo.m_doctor.m_tendency = "Tendency" + args[2];
            // decimal.ToInt32 throws for a value outside the int range, and the catch turns that
            // into a null result.
            swapInfo.m_doctor.m_popular = decimal.ToInt32(NumberConvert.Convert62toNumber(args[3]));
            swapInfo.m_doctor.m_popularMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[4]));
            swapInfo.m_doctor.m_popularSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[5]));
            swapInfo.m_doctor.m_intellect = decimal.ToInt32(NumberConvert.Convert62toNumber(args[6]));
            swapInfo.m_doctor.m_intellectMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[7]));
            swapInfo.m_doctor.m_intellectSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[8]));
            swapInfo.m_doctor.m_strength = decimal.ToInt32(NumberConvert.Convert62toNumber(args[9]));
            swapInfo.m_doctor.m_strengthMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[10]));
            swapInfo.m_doctor.m_strengthSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[11]));
            swapInfo.m_doctor.m_rare = int.Parse(args[12]);
            swapInfo.m_doctor.m_introduce = args[13];
            swapInfo.m_doctor.m_hirePrice = 0;

            swapInfo.m_doctor.m_face = findValueInDict(m_facePatterns, args[14]);
            swapInfo.m_doctor.m_showLightLayer = args[15] == "1";
            swapInfo.m_doctor.m_showDarkLayer = args[16] == "1";
            swapInfo.m_doctor.m_showWhiteLayer = args[17] == "1";
            swapInfo.m_doctor.m_darkPattern = findValueInDict(m_darkPatterns, args[18]);
            swapInfo.m_doctor.m_whitePattern = findValueInDict(m_whitePatterns, args[19]);
            swapInfo.m_doctor.m_tailPattern = findValueInDict(m_tailPatterns, args[20]);
            // A code that decodes to an empty name, including "X", gets a default. A shown dark or
            // white layer falls back to "DeepColour_00", and the tail always falls back to
            // "tail_2". An empty ear stays empty.
            if (swapInfo.m_doctor.m_showDarkLayer)
            {
                if (string.IsNullOrEmpty(swapInfo.m_doctor.m_darkPattern))
                {
                    swapInfo.m_doctor.m_darkPattern = "DeepColour_00";
                }
            }
            if (swapInfo.m_doctor.m_showWhiteLayer)
            {
                if (string.IsNullOrEmpty(swapInfo.m_doctor.m_whitePattern))
                {
                    swapInfo.m_doctor.m_whitePattern = "DeepColour_00";
                }
            }
            if (string.IsNullOrEmpty(swapInfo.m_doctor.m_tailPattern))
            {
                swapInfo.m_doctor.m_tailPattern = "tail_2";
            }
            swapInfo.m_doctor.m_lightColor = string.IsNullOrEmpty(args[21]) ? "FFFFFF" : args[21];
            swapInfo.m_doctor.m_darkColor = string.IsNullOrEmpty(args[22]) ? "FFFFFF" : args[22];
            swapInfo.m_doctor.m_whiteColor = string.IsNullOrEmpty(args[23]) ? "FFFFFF" : args[23];
            swapInfo.m_doctor.m_tailBgColor = string.IsNullOrEmpty(args[24]) ? "FFFFFF" : args[24];
            swapInfo.m_doctor.m_tailColor = string.IsNullOrEmpty(args[25]) ? "FFFFFF" : args[25];

            DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;

            // An unknown group index falls back to "ClothingGroup1". If that group is also
            // missing, reading its fields throws and the result is null.
            ClothingGroupVO clothingGroup = doctorProxy.GetClothingGroupByID("ClothingGroup" + args[26]);
            if (clothingGroup == null)
            {
                clothingGroup = doctorProxy.GetClothingGroupByID("ClothingGroup1");
            }
            swapInfo.m_doctor.m_avatarBody = clothingGroup.m_avatarBody;
            swapInfo.m_doctor.m_avatarArm = clothingGroup.m_avatarArm;
            swapInfo.m_doctor.m_avatarFoot = clothingGroup.m_avatarFoot;
            swapInfo.m_doctor.m_avatarHeadOrnaments = clothingGroup.m_avatarHeadOrnaments;
            swapInfo.m_doctor.m_avatarBodyOrnaments = clothingGroup.m_avatarBodyOrnaments;

            swapInfo.m_doctor.m_ear = findValueInDict(m_earPatterns, args[27]);
            swapInfo.m_deviceId = args[28];

            swapInfo.m_doctor.m_sickExp = new HospitalMap.SerializableDictionary<string, int>();
            swapInfo.m_doctor.m_skilledSick = new List<string>();
            for (int i = 0; i < 3; ++i)
            {
                string sick = args[29 + i * 2];
                if (sick == "null")
                {
                    break;
                }
                else
                {
                    sick = "Sick" + sick;
                    // Skill ids get the "Sick" prefix back, and experience is stored under the
                    // prefixed id.
                    int exp = (int)NumberConvert.Convert62toNumber(args[29 + i * 2 + 1]);
                    swapInfo.m_doctor.m_sickExp.Add(sick, exp);
                    swapInfo.m_doctor.m_skilledSick.Add(sick);
                }
            }

            // Expiry ticks read from base 62 become a UTC DateTime. The oldest reader parses date
            // text instead.
            swapInfo.m_expireTime = new DateTime((long)NumberConvert.Convert62toNumber(args[35]), DateTimeKind.Utc);
            int splitIndex = args[36].IndexOf('\t');
            swapInfo.m_doctor.m_firstName = (splitIndex == -1 ? args[36].Substring(1) : args[36].Substring(0, splitIndex));
            swapInfo.m_doctor.m_lastName = (splitIndex == -1 ? args[36].Substring(0, 1) : args[36].Substring(splitIndex + 1));
            swapInfo.m_doctor.m_lastTrainingTime = 0;
            swapInfo.m_doctor.m_newDoctor = true;

            // Called on the rebuilt doctor, as ToText does before writing.
            swapInfo.m_doctor.CheckDoctorProperty();
            swapInfo.m_doctor.CheckDoctorClothing();
        }
        catch (Exception)
        {
            swapInfo = null;
        }
        return swapInfo;
    }

    /// <summary>
    /// Reads the layout ToText writes, indexes 0 to 39. An index past the end or any parse failure
    /// throws and returns null.
    /// </summary>
    public static SwapAvatarInfoVO CreateFromText_CA2(string text)
    {
        SwapAvatarInfoVO swapInfo = null;
        try
        {
            string srcCode = EncryptTool.Decryptor(text);
            string[] args = FastSplit.StringSplit(srcCode, "\r");

            // Checked first, so text in the CA1 or oldest layout returns null at once and
            // CreateFromText can move on.
            if (args[0] != DOCTOR_INFO_VERSION_CA2)
            {
                return null;
            }

            if (args.Length < 37)
            {
                return null;
            }

            swapInfo = new SwapAvatarInfoVO();
            swapInfo.m_doctor = new DoctorVO();
            swapInfo.m_doctor.m_id = string.Empty;
            swapInfo.m_doctor.m_uniqueID = string.Empty;

            swapInfo.m_doctor.m_constellation = "Constellation" + args[1];
            swapInfo.m_doctor.m_tendency = "Tendency" + args[2];
            swapInfo.m_doctor.m_popular = decimal.ToInt32(NumberConvert.Convert62toNumber(args[3]));
            swapInfo.m_doctor.m_popularMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[4]));
            swapInfo.m_doctor.m_popularSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[5]));
            // The add values, absent in CA1, sit after each stat's other three values.
            swapInfo.m_doctor.m_popularAdd = decimal.ToInt32(NumberConvert.Convert62toNumber(args[6]));
            swapInfo.m_doctor.m_intellect = decimal.ToInt32(NumberConvert.Convert62toNumber(args[7]));
            swapInfo.m_doctor.m_intellectMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[8]));
            swapInfo.m_doctor.m_intellectSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[9]));
            swapInfo.m_doctor.m_intellectAdd = decimal.ToInt32(NumberConvert.Convert62toNumber(args[10]));
            swapInfo.m_doctor.m_strength = decimal.ToInt32(NumberConvert.Convert62toNumber(args[11]));
            swapInfo.m_doctor.m_strengthMaturity = decimal.ToInt32(NumberConvert.Convert62toNumber(args[12]));
            swapInfo.m_doctor.m_strengthSlationary = decimal.ToInt32(NumberConvert.Convert62toNumber(args[13]));
            swapInfo.m_doctor.m_strengthAdd = decimal.ToInt32(NumberConvert.Convert62toNumber(args[14]));
            swapInfo.m_doctor.m_rare = int.Parse(args[15]);
            swapInfo.m_doctor.m_introduce = args[16];
            swapInfo.m_doctor.m_hirePrice = 0;

            swapInfo.m_doctor.m_face = findValueInDict(m_facePatterns, args[17]);
            swapInfo.m_doctor.m_showLightLayer = args[18] == "1";
            swapInfo.m_doctor.m_showDarkLayer = args[19] == "1";
            swapInfo.m_doctor.m_showWhiteLayer = args[20] == "1";
            swapInfo.m_doctor.m_darkPattern = findValueInDict(m_darkPatterns, args[21]);
            swapInfo.m_doctor.m_whitePattern = findValueInDict(m_whitePatterns, args[22]);
            swapInfo.m_doctor.m_tailPattern = findValueInDict(m_tailPatterns, args[23]);
            // The same pattern defaults as in CA1: "DeepColour_00" for a shown dark or white
            // layer, and "tail_2" for the tail.
            if (swapInfo.m_doctor.m_showDarkLayer)
            {
                if (string.IsNullOrEmpty(swapInfo.m_doctor.m_darkPattern))
                {
                    swapInfo.m_doctor.m_darkPattern = "DeepColour_00";
                }
            }
            if (swapInfo.m_doctor.m_showWhiteLayer)
            {
                if (string.IsNullOrEmpty(swapInfo.m_doctor.m_whitePattern))
                {
                    swapInfo.m_doctor.m_whitePattern = "DeepColour_00";
                }
            }
            if (string.IsNullOrEmpty(swapInfo.m_doctor.m_tailPattern))
            {
                swapInfo.m_doctor.m_tailPattern = "tail_2";
            }
            swapInfo.m_doctor.m_lightColor = string.IsNullOrEmpty(args[24]) ? "FFFFFF" : args[24];
            swapInfo.m_doctor.m_darkColor = string.IsNullOrEmpty(args[25]) ? "FFFFFF" : args[25];
            swapInfo.m_doctor.m_whiteColor = string.IsNullOrEmpty(args[26]) ? "FFFFFF" : args[26];
            swapInfo.m_doctor.m_tailBgColor = string.IsNullOrEmpty(args[27]) ? "FFFFFF" : args[27];
            swapInfo.m_doctor.m_tailColor = string.IsNullOrEmpty(args[28]) ? "FFFFFF" : args[28];

            DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;

            // Index 29 here, 26 in CA1; the same "ClothingGroup1" fallback applies.
            ClothingGroupVO clothingGroup = doctorProxy.GetClothingGroupByID("ClothingGroup" + args[29]);
            if (clothingGroup == null)
            {
                clothingGroup = doctorProxy.GetClothingGroupByID("ClothingGroup1");
            }
            swapInfo.m_doctor.m_avatarBody = clothingGroup.m_avatarBody;
            swapInfo.m_doctor.m_avatarArm = clothingGroup.m_avatarArm;
            swapInfo.m_doctor.m_avatarFoot = clothingGroup.m_avatarFoot;
            swapInfo.m_doctor.m_avatarHeadOrnaments = clothingGroup.m_avatarHeadOrnaments;
            swapInfo.m_doctor.m_avatarBodyOrnaments = clothingGroup.m_avatarBodyOrnaments;

            swapInfo.m_doctor.m_ear = findValueInDict(m_earPatterns, args[30]);
            swapInfo.m_deviceId = args[31];

            swapInfo.m_doctor.m_sickExp = new HospitalMap.SerializableDictionary<string, int>();
            swapInfo.m_doctor.m_skilledSick = new List<string>();
            for (int i = 0; i < 3; ++i)
            {
                string sick = args[32 + i * 2];
                if (sick == "null")
                {
                    break;
                }
                else
                {
                    sick = "Sick" + sick;
                    int exp = (int)NumberConvert.Convert62toNumber(args[32 + i * 2 + 1]);
                    swapInfo.m_doctor.m_sickExp.Add(sick, exp);
                    swapInfo.m_doctor.m_skilledSick.Add(sick);
                }
            }

            // Index 38 holds the expiry ticks and 39 the name, matching the last two fields ToText
            // writes.
            swapInfo.m_expireTime = new DateTime((long)NumberConvert.Convert62toNumber(args[38]), DateTimeKind.Utc);
            int splitIndex = args[39].IndexOf('\t');
            swapInfo.m_doctor.m_firstName = (splitIndex == -1 ? args[39].Substring(1) : args[39].Substring(0, splitIndex));
            swapInfo.m_doctor.m_lastName = (splitIndex == -1 ? args[39].Substring(0, 1) : args[39].Substring(splitIndex + 1));
            swapInfo.m_doctor.m_lastTrainingTime = 0;
            swapInfo.m_doctor.m_newDoctor = true;

            swapInfo.m_doctor.CheckDoctorProperty();
            swapInfo.m_doctor.CheckDoctorClothing();
        }
        catch (Exception)
        {
            swapInfo = null;
        }
        return swapInfo;
    }

    /// <summary>
    /// Reverse lookup that returns the first key whose code equals value. It returns empty if
    /// nothing matches or if Init has never run. For example, dark code "7" gives "DeepColour_07",
    /// and "X" always gives "".
    /// </summary>
    private static string findValueInDict(Dictionary<string, string> dict, string value)
    {
        if (m_hasInit == false)
        {
            return string.Empty;
        }
        else
        {
            foreach (string key in dict.Keys)
            {
                if (dict[key] == value)
                {
                    return key;
                }
                // Returns on the first key when value is "X", since "X" only ever stands for an
                // empty name.
                if (value == "X")
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }
    }
}
