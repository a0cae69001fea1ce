namespace Types {
    /// <summary>
    /// Stored as int in PlayerPrefs "AICameraType" and set straight from the options slider, so
    /// the values run on from 0. MapBased is the default.
    /// </summary>
    public enum AICameraType {
        MapBased,
        Off,
        CustomDistance
    }
}
