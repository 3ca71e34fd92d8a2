using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serves the game's texts by id in the current language. Each language's texts are one XML file in
/// Resources, "Languages/&lt;ELANGUAGE name&gt;" (a TextAsset), read with XMLReader: a root tag holding
/// one &lt;text id="…"&gt;…&lt;/text&gt; per id; an optional size="x,y" attribute gives the scale the text
/// mesh takes (1,1 when absent). Texts may hold {0}, {1}… for the values SetText is given.
/// Changing CurrentLanguage stores it in PlayerData, reloads the texts and raises LanguageChanged.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    private const string _TEXTS_PATH = "Languages/";

    public static event Action LanguageChanged;

    // The alphabet each language's fonts are drawn for.
    public static readonly Dictionary<ELANGUAGE, EALPHABET> ALPHABETS = new Dictionary<ELANGUAGE, EALPHABET>()
    {
        { ELANGUAGE.ENGLISH, EALPHABET.LATIN },
        { ELANGUAGE.PORTUGUESE, EALPHABET.LATIN },
        { ELANGUAGE.PORTUGUESE_BR, EALPHABET.LATIN },
        { ELANGUAGE.FRENCH, EALPHABET.LATIN },
        { ELANGUAGE.SPANISH, EALPHABET.LATIN },
        { ELANGUAGE.DUTCH, EALPHABET.LATIN },
        { ELANGUAGE.CHINESE, EALPHABET.CHINESE }
    };

    private static LanguageManager _instance;
    public static LanguageManager Instance
    {
        get
        {
            _instance = _instance == null ? FindObjectOfType(typeof(LanguageManager)) as LanguageManager : _instance;
            return _instance;
        }
    }

    private Dictionary<int, TextData> _texts;
    private ELANGUAGE _currentLanguage;

    public ELANGUAGE CurrentLanguage
    {
        get { return _currentLanguage; }
        set
        {
            _currentLanguage = value;
            PlayerData.Language = value;
            LoadTexts();

            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
        }
    }

    protected virtual void Awake()
    {
        _currentLanguage = PlayerData.Language;
        LoadTexts();
    }

    // The device's language when the game has its texts, English otherwise.
    public static int DeviceLanguage()
    {
        string culture = System.Globalization.CultureInfo.CurrentUICulture.Name;

        if (culture.StartsWith("pt"))
        {
            return (int)(culture.EndsWith("BR") ? ELANGUAGE.PORTUGUESE_BR : ELANGUAGE.PORTUGUESE);
        }

        return (int)(culture.StartsWith("es") ? ELANGUAGE.SPANISH : ELANGUAGE.ENGLISH);
    }

    public TextData GetText(int id)
    {
        TextData data;

        if (_texts == null || !_texts.TryGetValue(id, out data))
        {
            Debug.LogWarning("Text " + id + " not found for " + _currentLanguage);
            return new TextData(id, string.Empty, Vector2.one);
        }

        return data;
    }

    public Vector3 GetSize(int id)
    {
        Vector2 size = GetText(id).Size;
        return new Vector3(size.x, size.y, 1f);
    }

    public void SetText(int id, tk2dTextMesh textMesh, params object[] args)
    {
        TextData data = GetText(id);

        textMesh.text = args != null && args.Length > 0 ? string.Format(data.Text, args) : data.Text;
        textMesh.scale = new Vector3(data.Size.x, data.Size.y, 1f);
        textMesh.Commit();
    }

    public void SetText(ETEXT id, tk2dTextMesh textMesh, params object[] args)
    {
        SetText((int)id, textMesh, args);
    }

    private void LoadTexts()
    {
        _texts = new Dictionary<int, TextData>();

        TextAsset file = Resources.Load<TextAsset>(_TEXTS_PATH + _currentLanguage);
        if (file == null)
        {
            Debug.LogWarning("Texts for " + _currentLanguage + " not found");
            return;
        }

        XMLTag[] tags = XMLReader.Read(file.text);
        for (int i = 0; i < tags.Length; i++)
        {
            if (tags[i].Name != "text") continue;

            int id = 0;
            Vector2 size = Vector2.one;

            for (int j = 0; j < tags[i].Attributes.Length; j++)
            {
                XMLAttribute attribute = tags[i].Attributes[j];

                if (attribute.Name == "id")
                {
                    id = int.Parse(attribute.Value);
                }
                else if (attribute.Name == "size")
                {
                    string[] xy = attribute.Value.Split(',');
                    size = new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            _texts[id] = new TextData(id, tags[i].Element, size);
        }
    }
}
