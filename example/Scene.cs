using Mercury;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene files would hold. Windows start closed; row prefabs wait under the
/// inactive "Prefabs" object. The managers kept by DontDestroyOnLoad are built once.
/// </summary>
public static class Scene
{
    public static void Build(int level)
    {
        if (Object.FindObjectOfType<GiftingManager>() == null)
        {
            Make("GiftingManager").AddComponent<GiftingManager>();
            Make("AdsManager").AddComponent<AdsManager>();
            Make("CookingBlitzAds").AddComponent<CookingBlitzAds>().numberOfGameplayToShowAds = 2;
            Make("HelpGiftLogger").AddComponent<HelpGiftLogger>();
            Make("MercuryGame").AddComponent<MercuryGame>();
        }
        Make("UIRoot").AddComponent<UIRoot>();
        if (level == 0)
        {
            Make("ScriptBaru").AddComponent<ScriptBaru>();
        }

        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        GameObject lifeGift = GiftRow<LifeGift>("LifeGift", prefabs);
        GameObject helpGift = GiftRow<HelpGift>("HelpGift", prefabs);
        GameObject helpRequest = GiftRow<HelpRequest>("HelpRequest", prefabs);
        GameObject friendItem = Make("FriendItem", prefabs);
        FriendItem friend = friendItem.AddComponent<FriendItem>();
        friend.playerName = Label("Name", friendItem);
        friend.markLabel = Label("Mark", friendItem);
        GameObject iapItem = Make("IAPItem", prefabs);
        IAPItem pack = iapItem.AddComponent<IAPItem>();
        pack.ItemAmountText = Label("Amount", iapItem);
        pack.PriceText = Label("Price", iapItem);
        pack.GoldIcon = Make("GoldIcon", iapItem).AddComponent<Image>();

        Window<WorldMapTopUI>("WorldMapTop");
        Window<AddStaminaUI>("AddStamina").gameObject.AddComponent<AddStaminaController>();
        UIWindow window = Window<ClaimLivesUI>("ClaimLives");
        ClaimLivesController claimLives = window.gameObject.AddComponent<ClaimLivesController>();
        claimLives.prefab = lifeGift;
        claimLives.itemListParent = List(window);
        window = Window<ClaimRequestUI>("ClaimRequest");
        ClaimRequestController claimRequest = window.gameObject.AddComponent<ClaimRequestController>();
        claimRequest.prefab = helpGift;
        claimRequest.itemListParent = List(window);
        window = Window<AnswerRequestUI>("AnswerRequest");
        AnswerRequestController answerRequest = window.gameObject.AddComponent<AnswerRequestController>();
        answerRequest.prefab = helpRequest;
        answerRequest.itemListParent = List(window);
        window = Window<RequestHelpUI>("RequestHelp");
        RequestHelpController requestHelp = window.gameObject.AddComponent<RequestHelpController>();
        requestHelp.prefab = friendItem;
        requestHelp.itemListParent = List(window);
        window = Window<UIWindow>("RequestLives");
        RequestLivesController requestLives = window.gameObject.AddComponent<RequestLivesController>();
        requestLives.prefab = friendItem;
        requestLives.itemListParent = List(window);
        Make("Invite").AddComponent<InviteController>();
        window = Window<UIWindow>("Shop");
        ShopController shop = window.gameObject.AddComponent<ShopController>();
        shop.prefab = iapItem;
        shop.itemListParent = List(window);

        PopUpUI popUp = Window<PopUpUI>("PopUp");
        popUp.title = Label("Title", popUp.content);
        popUp.message = Label("Message", popUp.content);
        Window<LoadingUI>("Loading");
        ConfirmationUI confirmation = Window<ConfirmationUI>("Confirmation");
        confirmation.title = Label("Title", confirmation.content);
        confirmation.message = Label("Message", confirmation.content);

        GameObject placeholder = Make("PlaceholderAds");
        PlaceholderAdsBehaviour ads = placeholder.AddComponent<PlaceholderAdsBehaviour>();
        ads.image = Make("Image", placeholder).AddComponent<Image>();
        ads.data = new[]
        {
            new PlaceholderAdsBehaviour.DummyAdsData { image = new Sprite { name = "dummy_ad_1" }, url = "https://example.com/ad1" },
            new PlaceholderAdsBehaviour.DummyAdsData { image = new Sprite { name = "dummy_ad_2" }, url = "https://example.com/ad2" }
        };
        placeholder.SetActive(false);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static GameObject GiftRow<T>(string name, GameObject parent) where T : GiftItem, new()
    {
        GameObject row = Make(name, parent);
        T item = row.AddComponent<T>();
        item.playerName = Label("Name", row);
        item.playerPicture = Make("Picture", row).AddComponent<Image>();
        return row;
    }

    /// <summary>
    /// A window with its content, which holds what the window shows, closed.
    /// </summary>
    static T Window<T>(string name) where T : UIWindow, new()
    {
        GameObject go = Make(name);
        GameObject content = Make("Content", go);
        content.SetActive(false);
        T window = go.AddComponent<T>();
        window.content = content;
        return window;
    }

    static RectTransform List(UIWindow window)
    {
        return (RectTransform)window.content.transform;
    }
}
