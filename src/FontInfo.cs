/// <summary>
/// Keeps a tk2d text mesh on the font the language manager assigns to fontType, applying it at
/// Start and again on each language change while enabled.
/// </summary>
[UnityEngine.RequireComponent(typeof(tk2dTextMesh))]
public class FontInfo : UnityEngine.MonoBehaviour {

  public EFONT_TYPE fontType;
  protected tk2dTextMesh _textMesh;


  private void Awake() {

    this._textMesh = this.GetComponent<tk2dTextMesh>();
  }

  private void OnEnable() {

    LanguageManager.LanguageChanged += this.SetInfo;
  }

  private void OnDisable() {

    LanguageManager.LanguageChanged -= this.SetInfo;
  }

  void Start () {

    SetInfo();
  }

  public virtual void SetInfo () {

    var path = SmashTime_LanguageManager.GetInstance()
                                        .FontPath(fontType);
    // Normalized so the last segment (Fonts/Latin/Main gives Main) can be compared with the
    // current font's name, skipping a reload when they match.
    path = path.Replace('\\', '/');
    var bundleParts = path.Split('/');
    if (bundleParts[bundleParts.Length - 1] == _textMesh.font.name) {
      return;
    }
    _textMesh.font = UnityEngine.Resources.Load<UnityEngine.GameObject>(path).GetComponent<tk2dFontData>();
    _textMesh.Commit ();
  }
}
