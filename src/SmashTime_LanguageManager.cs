/*
 * Extends the language manager with the list of languages offered, a flag sprite name per language
 * and a font lookup. FontPath combines a font type with the alphabet of the current language into
 * one index and maps that index to a font resource path.
 */
using System.Collections.Generic;

public class SmashTime_LanguageManager : LanguageManager {
    #region Public Properties
    /// <summary>
    /// Languages offered to the player; FLAG_SPRITES covers these languages and several more.
    /// </summary>
    public static readonly List<ELANGUAGE> SUPPORTED_LANGUAGES = new List<ELANGUAGE>{
        ELANGUAGE.ENGLISH,
        ELANGUAGE.PORTUGUESE,
        ELANGUAGE.SPANISH,
        ELANGUAGE.PORTUGUESE_BR
    };

    /// <summary>
    /// Sprite name per language. A language without an entry has no flag here, and reading it with
    /// the indexer would throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<ELANGUAGE, string> FLAG_SPRITES = new Dictionary<ELANGUAGE, string>
	{
		{ ELANGUAGE.ENGLISH, "english_all" },
		{ ELANGUAGE.PORTUGUESE, "portuguese_pt" },
		{ ELANGUAGE.PORTUGUESE_BR, "portuguese_br" },
		{ ELANGUAGE.FRENCH, "Flag_French" },
		{ ELANGUAGE.SPANISH, "spanish_es" },
		{ ELANGUAGE.DUTCH, "Flag_Dutch" },
		{ ELANGUAGE.CHINESE, "chinese_cn" }
	};
    #endregion

    #region Public Properties
    #endregion

    #region Unity
    #endregion

    #region Public Methods
    public static SmashTime_LanguageManager GetInstance() {
        return (SmashTime_LanguageManager)Instance;
    }

    public string FontPath(EFONT_TYPE type) {
        int languageReference;

        // Each alphabet owns a block of six slots, and the font type picks the slot within it:
        // type 1 with alphabet 1 gives 1 + 6 * 1 = 7, the FangYuan shadow font.
        languageReference = (int)type + 6 * (int)ALPHABETS[CurrentLanguage];

        // Default for any index without a case, such as 12 and above or a negative value.
        string retVal = "Fonts/UbuntuBold/UbuntuBolddata";

        switch (languageReference)
        {
            case 0:
                retVal = "Fonts/UbuntuBold/UbuntuBolddata";
                break;
            case 1:
                retVal = "Fonts/UbuntuBold/UbuntoBold_Shadowdata";
                break;
            case 2:
                retVal = "Fonts/BottleKaps/BottleKapsdata";
                break;
            case 3:
                retVal = "Fonts/BottleKaps/BottleKaps_Shadowdata";
                break;
            case 4:
                retVal = "Fonts/UbuntuBold/UbuntuBolddata";
                break;
            case 5:
                retVal = "Fonts/UbuntuBold/UbuntoBold_Shadowdata";
                break;
            case 6:
                retVal = "Fonts/Chinese Fangyuan/FangYuandata";
                break;
            case 7:
                retVal = "Fonts/Chinese Fangyuan/FangYuan_Shadowdata";
                break;
            case 8:
                retVal = "Fonts/Chinese Fangyuan/FangYuandata";
                break;
            case 9:
                retVal = "Fonts/Chinese Fangyuan/FangYuan_Shadowdata";
                break;
            case 10:
                retVal = "Fonts/UbuntuBold/UbuntuBolddata";
                break;
            case 11:
                retVal = "Fonts/UbuntuBold/UbuntoBold_Shadowdata";
                break;
        }
        
        return retVal;
    }
    #endregion

    #region Private Methods
    #endregion
}
