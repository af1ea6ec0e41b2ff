/*
 * Build creates in code the objects for the given level. First come the persistent managers, then
 * a UIRoot, and ScriptBaru on level 0 only. Next is an inactive holder of row templates, then the
 * windows, each with its controller wired to a template and to its content. Last come the pop-up
 * and confirmation dialogs and an inactive placeholder ad. The helpers stack on each other: Make
 * creates a named, optionally parented object, and Label, GiftRow, Window and ListWindow build on
 * it. The templates must exist before ListWindow receives them.
 */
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
        // Only the GiftingManager is looked up, so the other four managers are made or skipped
        // along with it.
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
        // Deactivating the holder keeps every template under it out of activeInHierarchy, so the
        // rows never show or run as live objects.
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
        // AddStamina gets its controller directly on the window object, with no template or list
        // parent.
        Window<AddStaminaUI>("AddStamina").gameObject.AddComponent<AddStaminaController>();
        ListWindow<ClaimLivesUI, ClaimLivesController>("ClaimLives", lifeGift);
        ListWindow<ClaimRequestUI, ClaimRequestController>("ClaimRequest", helpGift);
        ListWindow<AnswerRequestUI, AnswerRequestController>("AnswerRequest", helpRequest);
        ListWindow<RequestHelpUI, RequestHelpController>("RequestHelp", friendItem);
        ListWindow<UIWindow, RequestLivesController>("RequestLives", friendItem);
        Make("Invite").AddComponent<InviteController>();
        ListWindow<UIWindow, ShopController>("Shop", iapItem);

        PopUpUI popUp = Window<PopUpUI>("PopUp");
        // The labels sit under the inactive content, so they stay hidden until the window opens.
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
        // The placeholder starts inactive; PlaceholderAdsBuilder finds it anyway and activates it
        // to show an ad.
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

    /// <summary>
    /// Every gift row gets a Name label and a Picture image, which GiftItem fills from its model.
    /// </summary>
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
        // The content starts inactive, so each window starts closed.
        content.SetActive(false);
        T window = go.AddComponent<T>();
        window.content = content;
        return window;
    }

    /// <summary>
    /// A window whose controller fills its content with rows of the prefab, set as the inspector does.
    /// </summary>
    static void ListWindow<W, C>(string name, GameObject prefab) where W : UIWindow, new() where C : Component, new()
    {
        W window = Window<W>(name);
        C controller = window.gameObject.AddComponent<C>();
        // The fields are found by name; if the controller has no public field called "prefab" or
        // "itemListParent", GetField returns null and SetValue throws.
        typeof(C).GetField("prefab").SetValue(controller, prefab);
        typeof(C).GetField("itemListParent").SetValue(controller, (RectTransform)window.content.transform);
    }
}
