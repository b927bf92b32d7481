// The host's scenes: what Unity would load from the project's scene files, built from the game's real scripts.
// Scene 0 is the menu, scene 1 the game, scenes 2 and 3 the tools' (ToolScenes.cs). Fields that a blank placeholder
// cannot fill are handed over here.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        BackendService.useLocalServer = true;
        Driver.Scenes[0] = Menu;
        Driver.Scenes[1] = Game;
        Driver.Scenes[2] = TauntTest;
        Driver.Scenes[3] = LevelEditor;
    }

    static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        return camera;
    }

    // The menu: MenuScreenController with its AudioSource, LoginController, HttpService and DialogManager. The panel
    // containers are UI objects, hidden but for the home panel; the upgrade shop (AttributeUP) sits in the info panel
    // and the pre-game props (StartGameBuyProps) in the action panel; both open the gold shop. Each TextI18N label
    // starts with its key "menu.<field>". The rows and cards the menu instantiates are built as assets.
    static void Menu()
    {
        MainCamera();
        new GameObject("HttpService").AddComponent<HttpService>();
        new GameObject("DialogManager").AddComponent<DialogManager>();
        MenuScreenController menu = new GameObject("MenuScreenController").AddComponent<MenuScreenController>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.loginController = new GameObject("LoginController").AddComponent<LoginController>();
        foreach (FieldInfo f in typeof(MenuScreenController).GetFields())
        {
            if (f.FieldType == typeof(IconButton) || f.FieldType == typeof(TextI18N)) f.SetValue(menu, Ui(f.FieldType, f.Name, null));
            if (f.FieldType == typeof(TextI18N)) ((TextI18N)f.GetValue(menu)).text = "menu." + f.Name;
            if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Container")) f.SetValue(menu, Child(f.FieldType, f.Name, null));
        }
        menu.homeContainer.SetActive(true);
        menu.landScapeContainer.SetActive(true);
        Arrays(menu, 7);
        menu.getGift = (Button)Ui(typeof(IconButton), "getGift", menu.everyDayGiftContainer.transform);
        menu.unicornSpeechBubble = (RectTransform)Ui(typeof(ContentSizeFitter), "unicornSpeechBubble", menu.homeContainer.transform).transform;
        menu.unicornSpeechBubble.gameObject.AddComponent<Animator>();
        menu.cardsTable = Ui(typeof(GridLayoutGroup), "cardsTable", menu.cardsContainer.transform).gameObject;
        menu.cardDetailsPanelImage = (Image)Ui(typeof(Image), "cardDetailsPanel", menu.cardsContainer.transform);
        menu.cardDetailsPanel = menu.cardDetailsPanelImage.transform;
        menu.cardDetailsPanel.gameObject.AddComponent<Button>();
        menu.highScoreTableContainer = Ui(typeof(RectTransform), "highScoreTable", menu.highscoreContainer.transform).gameObject;
        menu.highScoreScrollRect = (ScrollRect)Ui(typeof(ScrollRect), "highScoreScrollRect", menu.highscoreContainer.transform);
        menu.highScoreScrollRect.verticalScrollbar = (Scrollbar)Ui(typeof(Scrollbar), "verticalScrollbar", menu.highScoreScrollRect.transform);
        AttributeUP shop = (AttributeUP)Ui(typeof(AttributeUP), "AttributeUP", menu.infoContainer.transform);
        Arrays(shop, 5);
        shop.info = (Image)Ui(typeof(Image), "info", shop.transform);
        Ui(typeof(Text), "introduce", shop.info.transform);
        StartGameBuyProps props = (StartGameBuyProps)Ui(typeof(StartGameBuyProps), "StartGameBuyProps", menu.actionContainer.transform);
        props.shop = shop.shop = Shop("Shop");
        props.shopPanel = shop.shopPanel = (RectTransform)shop.shop.transform;
        menu.highScoreRowPrefab = Driver.Asset(() => Kids(Ui(typeof(HighScoreRow), "HighScoreRow", null)).gameObject);
        menu.unknownCardPrefab = Driver.Asset(() => new GameObject("UnknownCard"));
        menu.cardPrefab = Driver.Asset(() =>
        {
            CardUIController card = (CardUIController)Ui(typeof(CardUIController), "Card", null);
            card.cardCount = (Text)Ui(typeof(Text), "cardCount", Ui(typeof(Image), "countBadge", card.transform).transform);
            card.cardDetailsPrefab = Kids(Ui(typeof(CardDetailsController), "CardDetails", null)).gameObject;
            return Kids(card).gameObject;
        });
    }

    // The gold shop with its offers (BuyGoldButton), hidden until a script opens it when gold or charges run short.
    static GameObject Shop(string name)
    {
        GameObject shop = Make(name, null, typeof(RectTransform), typeof(BuyGoldButton));
        shop.SetActive(false);
        return shop;
    }

    // A UI object (with a RectTransform) carrying a component of the given type.
    static Component Ui(Type type, string name, Transform parent)
    {
        GameObject go = Make(name, parent, typeof(RectTransform));
        return type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
    }

    // A child for a field of type t: a hidden object, or a UI object carrying a component of type t.
    static object Child(Type t, string name, Transform parent)
    {
        if (t != typeof(GameObject)) return Ui(t, name, parent);
        GameObject go = Ui(typeof(RectTransform), name, parent).gameObject;
        go.SetActive(false);
        return go;
    }

    // Gives each unset engine-typed field of a component its own child.
    static Component Kids(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields())
            if (f.GetValue(c) == null && f.FieldType.Assembly == typeof(GameObject).Assembly && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                f.SetValue(c, Child(f.FieldType, f.Name, c.transform));
        return c;
    }

    // Fills each array field of a component with n items: children, or new objects where they are not components.
    static void Arrays(Component c, int n)
    {
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            if (!f.FieldType.IsArray) continue;
            Type t = f.FieldType.GetElementType();
            Array items = Array.CreateInstance(t, n);
            for (int i = 0; i < n; i++) items.SetValue(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) ? Child(t, f.Name + i, c.transform) : Activator.CreateInstance(t), i);
            f.SetValue(c, items);
        }
    }

}
