/*
 * Shows a vertically scrolling list of discount banners, each an image URL paired with a link URL
 * from ServerManager.Instance.DiscountLinks. DiscountsMenu requests the links once, then SetInfo
 * builds at most five DiscountSlot objects by cloning the first and assigns them the first links.
 * With exactly five slots, Update recycles them as the slider moves: a slot leaving one end jumps
 * 23.5 units to the other and loads the next or previous link. Each slot shows a loading icon
 * until the download event reports its own image URL.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscountSlot : UIItemScrollable
{
    public tk2dSprite image;
    public GameObject loadingIcon;

    private MeshRenderer _renderer;
    private string _imgUrl;
    private string _linkUrl;

    private void Awake()
    {
        _renderer = image.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Unsubscribing here stops a hidden slot from reacting to later downloads.
    /// </summary>
    private void OnDisable()
    {
        base.OnDisable();
        ServerManager.EventDownloadedTexture -= DisableLoading;
    }

    public void SetImage(string url)
    {
        loadingIcon.SetActive(true);
        _renderer.enabled = false;
        ServerManager.Instance.DownloadImage(url, image);
        _imgUrl = url;
        // Subscribed on each call; DisableLoading removes the handler once its URL arrives.
        ServerManager.EventDownloadedTexture += DisableLoading;
    }

    public void SetURL(string url)
    {
        _linkUrl = url;
    }

    private void DisableLoading(string url)
    {
        // The event reports every finished download, so only this slot's current URL ends its
        // loading state.
        if (_imgUrl == url)
        {
            ServerManager.EventDownloadedTexture -= DisableLoading;
            loadingIcon.gameObject.SetActive(false);
            _renderer.enabled = true;
        }
    }

    private void OpenURL()
    {
        Application.OpenURL(_linkUrl);
    }
}

public class DiscountsMenu : AnimatedMenu
{
    /// <summary>
    /// Vertical distance between neighbouring slots, in local units.
    /// </summary>
    private const float _DISCOUNT_SPACING_Y = 4.7f;
    private const int _MAX_VISIBLE_DISCOUNTS = 5;
    private const float _EXTRA_SPACE = 4f;

    public GameObject loadingIcon;
    public DiscountSlot defaultDiscount;
    public GameObject dorravia;
    public tk2dTextMesh promoText;
    public AnimatedUI balloon;

    private List<DiscountSlot> _discountList;
    private int _listIndex;
    private float _animationLength;
    private KineticSlider _slider;
    private bool _linksLoaded;
    private float _initSlotY;

    protected override void Awake()
    {
        base.Awake();
        _slider = GetComponent<KineticSlider>();
        _initSlotY = defaultDiscount.transform.localPosition.y;
    }

    protected override void OnEnable()
    {
        // Zero marks the clip length as not read yet.
        if (_animationLength == 0f)
        {
            _animationLength = GetComponent<Animation>().clip.length;
        }
        _slider.kineticObject.localPosition = Vector3.zero;

        _listIndex = 0;
        if (_discountList == null)
        {
            // First enable starts with only the scene's template slot; later enables restack
            // existing slots 4.7 units apart from y = 0.
            _discountList = new List<DiscountSlot>() { defaultDiscount };
        }
        else
        {
            for (int index = 0; index < _discountList.Count; ++index)
            {
                _discountList[index].transform.localPosition = new Vector3(_discountList[index].transform.localPosition.x, -_DISCOUNT_SPACING_Y * index, _discountList[index].transform.localPosition.z);
            }
        }

        // Links are requested until one SetInfo succeeds; afterwards the cached links are shown
        // directly.
        if (!_linksLoaded)
        {
            ServerManager.EventDiscountsLoaded += SetInfo;
            ServerManager.Instance.RequestDiscounts();
            loadingIcon.SetActive(true);
        }
        else
        {
            SetInfo();
        }

        base.OnEnable();
    }

    private void OnDisable()
    {
        ServerManager.EventDiscountsLoaded -= SetInfo;
        dorravia.SetActive(false);
        promoText.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Recycling needs a full set of five slots, which exists only with at least five links.
        if (_discountList == null || _discountList.Count != _MAX_VISIBLE_DISCOUNTS)
        {
            return;
        }
        // Infinite scroll
        if (_slider.kineticObject.localPosition.y > (_listIndex + 2) * _DISCOUNT_SPACING_Y &&
            _slider.kineticObject.localPosition.y <= _slider.maxLimit.y - _initSlotY)
        {
            // Scrolling down past the second row moves the top slot below the last; e.g. with 7
            // links, indices 0 and 1 advance, loading links 5 and 6, while index 2 stops because 2
            // + 1 + 5 exceeds 7.
            if (_listIndex + 1 + _MAX_VISIBLE_DISCOUNTS > ServerManager.Instance.DiscountLinks.Length)
            {
                return;
            }
            DiscountSlot tmpDiscount = _discountList[0];
            ++_listIndex;
            tmpDiscount.transform.localPosition -= Vector3.up * _DISCOUNT_SPACING_Y * _MAX_VISIBLE_DISCOUNTS;
            _discountList.Add(tmpDiscount);
            _discountList.RemoveAt(0);
            tmpDiscount.SetImage(ServerManager.Instance.DiscountLinks[_listIndex + _MAX_VISIBLE_DISCOUNTS-1].Key);
            tmpDiscount.SetURL(ServerManager.Instance.DiscountLinks[_listIndex + _MAX_VISIBLE_DISCOUNTS-1].Value);
        }
        else if (_slider.kineticObject.localPosition.y < (_listIndex + 1) * _DISCOUNT_SPACING_Y &&
            _slider.kineticObject.localPosition.y >= _slider.minLimit.y + _DISCOUNT_SPACING_Y)
        {
            if (_listIndex - 1 + _MAX_VISIBLE_DISCOUNTS >= ServerManager.Instance.DiscountLinks.Length)
            {
                return;
            }
            // Scrolling back up moves the bottom slot above the first and loads the link at the
            // new _listIndex.
            DiscountSlot tmpDiscount = _discountList[_discountList.Count - 1];
            --_listIndex;
            tmpDiscount.transform.localPosition += Vector3.up * _DISCOUNT_SPACING_Y * _MAX_VISIBLE_DISCOUNTS;
            _discountList.Insert(0, tmpDiscount);
            _discountList.RemoveAt(_discountList.Count - 1);
            tmpDiscount.SetImage(ServerManager.Instance.DiscountLinks[_listIndex].Key);
            tmpDiscount.SetURL(ServerManager.Instance.DiscountLinks[_listIndex].Value);
        }
    }

    private void SetInfo()
    {
        // With no links the loading icon stays up and nothing is built.
        if (ServerManager.Instance == null || ServerManager.Instance.DiscountLinks.Length == 0)
        {
            return;
        }

        loadingIcon.SetActive(false);
        defaultDiscount.gameObject.SetActive(true);

        int numSlots = Mathf.Min(_MAX_VISIBLE_DISCOUNTS, ServerManager.Instance.DiscountLinks.Length);
        if (_discountList.Count > 0)
        {
            // The first listed slot becomes the template for clones, which copy its parent,
            // rotation and scale.
            defaultDiscount = _discountList[0];
        }
        var links = ServerManager.Instance.DiscountLinks;
        for (int index = 0; index < numSlots; ++index)
        {
            if (_discountList.Count <= index)
            {
                DiscountSlot tmpSlot = Instantiate(defaultDiscount.gameObject).GetComponent<DiscountSlot>();
                tmpSlot.transform.parent = defaultDiscount.transform.parent;
                tmpSlot.transform.localRotation = defaultDiscount.transform.localRotation;
                tmpSlot.transform.localScale = defaultDiscount.transform.localScale;

                _discountList.Add(tmpSlot);
            }

            DiscountSlot tmp = _discountList[index];
            // Slot i sits at _initSlotY - 4.7 × i, keeping the template's depth.
            tmp.transform.localPosition = -Vector3.up * (float)index * _DISCOUNT_SPACING_Y + Vector3.up * _initSlotY + Vector3.forward * defaultDiscount.transform.localPosition.z;

            tmp.SetImage(links[index].Key);
            tmp.SetURL(links[index].Value);
            AnimatedUI discountAnimatedUI = tmp.GetComponent<AnimatedUI>();
            // Entry animations start 0.2 s apart, e.g. the fourth slot after 0.6 s.
            discountAnimatedUI.startDelay = index * .2f;
            discountAnimatedUI.ResetData();
            discountAnimatedUI.AnimatedUIStart(true);
        }

        promoText.gameObject.SetActive(true);
        // Promo text goes below where the last link would sit, counting every link, not only the
        // built slots.
        promoText.transform.localPosition = -Vector3.up * links.Length * _DISCOUNT_SPACING_Y + Vector3.up * (1.56666672f + _initSlotY) + Vector3.forward * promoText.transform.localPosition.z;

        // Scrolling stays off for fewer than three links; otherwise the limit is (n - 1) × 4.7 -
        // 4, e.g. 24.2 for seven links.
        _slider.maxLimit.y = links.Length < 3 ? 0f : (links.Length - 1) * _DISCOUNT_SPACING_Y - _EXTRA_SPACE;
        _linksLoaded = true;
    }


}
