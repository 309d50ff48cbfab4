namespace androidDataAnalysis
{
    /// <summary>
    /// The phone's ROM; analysers only store it.
    /// </summary>
    public enum tagAndroidRomType
    {
        TAG_ANDROID_ROM_TYPE_UNKNOWN,
    }
}
