namespace MoonCommonLib
{
    /// <summary>
    /// 语言 (playersetting.ini's Language and config.ini's ValidLanguages hold these numbers;
    /// the names are the folders of _localization/)
    /// </summary>
    public enum ELanguage
    {
        SimplifiedChinese = 0,
        TraditionalChinese = 1,
        English = 2,
        Thai = 3,
        Indonesian = 4,
    }
}
