/*
 * Types a message out one character per tick by rebuilding the mesh text each time, with the typed
 * prefix followed by an inserted colour code that keeps the rest hidden. SetText resets the cursor
 * and starts typing, Update advances it, and SkipAnimation shows everything at once. IsFinished
 * gates Update, and the tap prompt is shown only while it is true.
 */
using System.Text;
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class ScrollableText : MonoBehaviour {
  private const float _CHAR_WRITE_TIME = 0.05f; // in s
  private const float _SCALE_FACTOR = 1.05f;    // in (%)
  private const float _SCALE_TIME = 0.4f;       // in s

  public GameObject tapText;

  private string _text;
  private tk2dTextMesh _textComponent;
  private float _currentTime;
  private int _textIndex;
  private tk2dTextMesh _textMesh;

  public bool IsFinished {
    get;
    private set;
  }

  void Awake() {
    _textComponent = GetComponent<tk2dTextMesh>();

    // Starting finished keeps Update idle until SetText supplies text.
    IsFinished = true;
    _text = string.Empty;
    if (tapText == null) {
      return;
    }

    iTween.ScaleBy(
      tapText,
      iTween.Hash(
        "x"
      , _SCALE_FACTOR
      , "y"
      , _SCALE_FACTOR
      , "time"
      , _SCALE_TIME
      , "easetype"
      , iTween.EaseType.linear
      , "looptype"
      , iTween.LoopType.pingPong
      )
    );
    tapText.SetActive(false);
  }

  void Update() {
    // At most one character is revealed per frame, and only once more than 0.05 s have passed
    // since the last one.
    if (IsFinished || (Time.time - _currentTime <= _CHAR_WRITE_TIME)) {
      return;
    }

    // Don't write control sequences.
    if ((_textIndex + 1 < _text.Length) && (_text[_textIndex] == '^')) {
      switch (_text[_textIndex + 1]) {
        case 'c':
          _textIndex += 6;
          break;
        case 'C':
          _textIndex += 10;
          break;
        case 'g':
          _textIndex += 10;
          break;
        case 'G':
          _textIndex += 18;
          break;
      }
    }

    StringBuilder builder = new StringBuilder();
    builder.Append(_text.Substring(0, _textIndex));
    builder.Append("^cfff0");
    for (int counter = _textIndex; counter < _text.Length; counter++) {
      // Codes in the hidden tail are dropped so they cannot override the hiding code; the
      // character after a code is still appended.
      if ((_text[counter] == '^') && (counter + 1 < _text.Length)) {
        switch (_text[counter + 1]) {
          case 'c':
            counter += 6;
            break;
          case 'C':
            counter += 10;
            break;
          case 'g':
            counter += 10;
            break;
          case 'G':
            counter += 18;
            break;
        }
        if (counter >= _text.Length) {
          break;
        }
      }
      builder.Append(_text[counter]);
    }

    _textComponent.text = builder.ToString();
    _textIndex++;
    _currentTime = Time.time;

    // For "Hi" the writes show nothing, "H", then "Hi"; the index then reaches 3 and typing ends.
    if (_textIndex <= _text.Length) {
      return;
    }

    IsFinished = true;
    if (tapText != null) {
      tapText.SetActive(true);
    }
  }

  void OnEnable() {
    if (IsFinished && !string.IsNullOrEmpty(_text) && (tapText != null)) {
      tapText.SetActive(true);
    }
  }

  void OnDisable() {
    // A finished text stays finished; re-enabling mid-typing resumes from the kept index.
    if (tapText != null) {
      tapText.SetActive(false);
    }
  }

  public void SetText(string text) {
    _text = text;
    _currentTime = Time.time;
    _textIndex = 0;
    _textComponent.scale = Vector3.one;
    IsFinished = false;
    if (tapText != null) {
      tapText.SetActive(false);
    }
  }

  public void SetText(int languageId) {
    _text = LanguageManager.Instance.GetText(languageId).Text;
    _currentTime = Time.time;
    _textIndex = 0;
    _textComponent.scale = LanguageManager.Instance.GetSize(languageId);
    IsFinished = false;
    if (tapText != null) {
      tapText.SetActive(false);
    }
  }

  public void SkipAnimation() {
    IsFinished = true;
    // Shows the raw text, codes included, with no hiding code.
    _textComponent.text = _text;
    if (tapText != null) {
      tapText.SetActive(true);
    }
  }
}
