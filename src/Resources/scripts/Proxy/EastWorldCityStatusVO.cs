using System;

// how many missions were done in a city: gives the city level
[Serializable]
public class EastWorldCityStatusVO
{
    public string cityId;
    /// <summary>
    /// Public fields are the serialized form, so renaming one loses stored values.
    /// </summary>
    public int enterTime;
}
