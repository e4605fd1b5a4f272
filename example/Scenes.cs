// The host's part of the start: the scenes and prefabs that the Unity editor would hold, built in code
// with the objects, names and field values that the game's scripts look up. No art: clips and textures are blank.
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    // name, speed, capacity, coin price, billing product, locked: TaxiYellow is free, Police costs coins, TankBrown is a product
    private static readonly (string name, int speed, int capacity, int price, string product, bool locked)[] cars =
    {
        ("TaxiYellow", 40, 4, 0, string.Empty, false), ("Police", 50, 4, 5000, string.Empty, true), ("TankBrown", 30, 8, 0, "tankbrown", true),
    };
    private static GameObject[] traffic, people, bonuses, planes;
    private static GameObject tow, bullet, bus;

    public static void Register()
    {
        Engine.scenes["Splash"] = () => Obj("SplashScreen").AddComponent<SplashScreen>().mainSceneName = "Menu";
        Engine.scenes["Menu"] = Menu;
        foreach (var car in cars) Engine.prefabs["Cars/" + car.name] = Engine.Asset(() => Car(car));
        foreach (string map in new[] { "City", "Upstate", "Military", "Airport" }) Engine.scenes[map] = () => Map(map);
        people = new[] { Engine.Asset(() => People("Man", 10)), Engine.Asset(() => People("Woman", 15)) };
        Engine.prefabs["People"] = people[0];
        Engine.prefabs["Bus"] = bus = Engine.Asset(() =>
        {
            var controller = Obj("Bus").AddComponent<Core.BusController>();
            controller.peoples = people;
            return controller.gameObject;
        });
        tow = Engine.Asset(() =>
        {
            GameObject truck = Obj("Tow");
            truck.AddComponent<TrafficCar>().vehicleType = VehicleTypes.Tow;
            GameObject hook = Obj("Hook", truck);
            hook.AddComponent<HookScript>();
            hook.AddComponent<Collider>().radius = 1f;
            hook.AddComponent<Rigidbody>();
            return truck;
        });
        bonuses = Enum.GetValues(typeof(BonusTypes)).Cast<BonusTypes>().Select(type => Engine.Asset(() =>
        {
            GameObject go = Obj("Bonus" + type);
            go.AddComponent<Bonus>().type = type;
            go.AddComponent<Collider>().radius = 1f;
            return go;
        })).ToArray();
        bullet = Engine.Asset(() =>
        {
            GameObject go = Obj("Bullet");
            go.AddComponent<WeaponBullet>();
            go.AddComponent<Collider>().radius = 0.5f;
            return go;
        });
        planes = Enumerable.Range(0, 20).Select(i => Engine.Asset(() => Traffic("Airport" + i, i % 7 == 6 ? VehicleTypes.Emergency : VehicleTypes.Car))).ToArray();
        traffic = new[] { Engine.Asset(() => Traffic("Sedan", VehicleTypes.Car)), Engine.Asset(() => Traffic("Van", VehicleTypes.Car)),
            Engine.Asset(() => Traffic("Ambulance", VehicleTypes.Emergency)) };
    }

    // ---- helpers ----

    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    private static GameObject Labels(GameObject parent, params string[] names)
    {
        foreach (string name in names) Label(name, parent);
        return parent;
    }

    private static GameObject Buttons(GameObject parent, params string[] names)
    {
        foreach (string name in names) Obj(name, parent).AddComponent<UIButton>();
        return parent;
    }

    private static GameObject Path(GameObject parent, string path)
    {
        GameObject current = parent;
        foreach (string name in path.Split('/'))
            current = current.transform.Find(name)?.gameObject ?? Obj(name, current);
        return current;
    }

    /// <summary>A popup under MenuGUI: an Animator (PopupOpen/PopupClose), a UIPanel and its "Popup" child.</summary>
    private static T Popup<T>(string name, GameObject parent, out GameObject popup) where T : Component
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Animator>();
        go.AddComponent<UIPanel>();
        popup = Obj("Popup", go);
        return go.AddComponent<T>();
    }

    private static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    private static Texture2D Blank(string name) { return new Texture2D(8, 8) { name = name }; }

    // ---- prefabs ----

    private static GameObject Car((string name, int speed, int capacity, int price, string product, bool locked) values)
    {
        GameObject go = Obj(values.name);
        go.tag = "Car";
        var car = go.AddComponent<CarController>();
        car.speed = values.speed;
        car.capacity = values.capacity;
        car.price = values.price;
        car.product = values.product;
        car.locked = values.locked;
        car.carTransform = Obj("carTransform", go).transform;
        car.hookPos = Obj("hookPos", go).transform;
        car.hookPos.localPosition = new Vector3(0f, 0f, -2f);
        go.AddComponent<Collider>().radius = 1f;
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>();
        return go;
    }

    private static GameObject Traffic(string name, VehicleTypes type)
    {
        GameObject go = Obj(name);
        go.AddComponent<TrafficCar>().vehicleType = type;
        go.AddComponent<Collider>().radius = 1f;
        go.AddComponent<AudioSource>();
        return go;
    }

    private static RoadLane Lane(string name, GameObject parent, float z, bool rightToLeft, int groupId)
    {
        var lane = Add<RoadLane>(name, parent);
        lane.transform.localPosition = new Vector3(0f, 0f, z);
        lane.groupId = groupId;
        lane.rightToLeft = rightToLeft;
        lane.leftPos = Obj("leftPos", lane.gameObject).transform;
        lane.leftPos.localPosition = new Vector3(-30f, 0f, 0f);
        lane.rightPos = Obj("rightPos", lane.gameObject).transform;
        lane.rightPos.localPosition = new Vector3(30f, 0f, 0f);
        return lane;
    }

    private static GameObject People(string name, int prize)
    {
        GameObject go = Obj(name);
        go.AddComponent<Core.People>().prize = prize;
        return go;
    }

    private static GameObject Points(string name, GameObject parent, params (string name, float x, float z)[] points)
    {
        GameObject go = Obj(name, parent);
        foreach (var p in points) Obj(p.name, go).transform.localPosition = new Vector3(p.x, 0f, p.z);
        return go;
    }

    // ---- City, Upstate, Military, Airport ----
    // The loop goes up x = -5 from the station to home, crossing the lanes, and back down x = 5.

    public static void Map(string name)
    {
        bool airport = name == "Airport";
        GameObject world = Obj(name);
        var game = world.AddComponent<GameManager>();
        world.AddComponent<AudioSource>();
        game.ambianceSound = Add<AudioSource>("Ambiance", world);
        game.ambianceSound.clip = Clip("ambiance_" + name);
        game.goalSound = Clip("goal");
        game.bonusSound = Clip("bonus");
        game.doorSound = Clip("door");
        game.crashSounds = new[] { Clip("crash1"), Clip("crash2") };
        game.screamSounds = new[] { Clip("scream1") };
        game.crashAnim = Add<Camera>("Camera", world).gameObject.AddComponent<Animation>();
        game.carPos = Points("CarPos", world, ("Station", -5, 0), ("Stop", -5, 22), ("Home", -5, 44), ("Corner", 5, 44), ("Stop", 5, 22), ("Corner", 5, 0));
        game.homePos = Obj("HomePos", world).transform;
        game.homePos.localPosition = new Vector3(-12f, 0f, 46f);
        game.busPos = Points("BusPos", world, ("Start", -40, -6), ("Station", -8, -6), ("End", 40, -6));
        game.queuePos = Points("QueuePos", world, Enumerable.Range(0, 6).Select(i => ("Queue", -6f - i, -2f)).ToArray());
        game.pathWayLeft = Points("PathWayLeft", world, ("Walk", -10, -2), ("Crossing0", -10, 7), ("Walk", -10, 17), ("End", -14, 20));
        game.pathWayRight = Points("PathWayRight", world, ("Walk", 10, -2), ("Crossing0", 10, 7), ("Walk", 10, 26), ("Crossing1", 10, 27), ("Walk", 10, 38), ("End", 14, 40));
        float[] lanesAt = airport ? new[] { 8f, 11f, 14f, 30f, 33f, 36f } : new[] { 10f, 14f, 30f, 34f };
        game.lanes = lanesAt.Select((z, i) => Lane("Lane" + i, world, z, i % 2 == 1, z < 22f ? 0 : 1)).ToArray();
        game.tow = tow;
        game.bonus = bonuses;
        game.cars = airport ? planes : traffic;

        ((GameObject)UnityEngine.Object.Instantiate(bus)).transform.parent = world.transform;

        if (name == "Military")
        {
            var weapons = Add<WeaponManager>("Weapons", world);
            weapons.signals = Obj("Signals", weapons.gameObject, false);
            weapons.bullet = bullet;
            weapons.fireTime = 1.5f;
            weapons.fireRandomRange = new Vector2(4f, 8f);
            weapons.lanes = game.lanes;
        }
    }

    // ---- Menu ----

    public static void Menu()
    {
        var sound = Obj("SoundManager").AddComponent<SoundManager>();
        sound.audioMusic = Add<AudioSource>("Music", sound.gameObject);
        sound.audioMusic.clip = Clip("music");
        sound.audioMusic.loop = true;
        sound.audioAmbiance = Add<AudioSource>("Ambiance", sound.gameObject);
        sound.audioAmbiance.clip = Clip("ambiance");
        sound.pool = Enum.GetValues(typeof(AudioType)).Cast<AudioType>()
            .Select(t => new AudioPool { name = t.ToString(), type = t, clips = new[] { Clip(t.ToString()) } }).ToArray();

        var online = Obj("OnlineSettings").AddComponent<OnlineSettings>();
        online.coinPacks = new List<CoinPackData>
        {
            new CoinPackData { id = "coins_1000", coins = 1000 }, new CoinPackData { id = "coins_5000", coins = 5000 },
            new CoinPackData { id = "coins_20000", coins = 20000 },
        };
        online.ticketPacks = new List<TicketPackData>
        {
            new TicketPackData { id = "tickets_5", tickets = 5 }, new TicketPackData { id = "tickets_20", tickets = 20 },
        };
        online.carPacks = new List<CarPackData> { new CarPackData { id = "tankbrown", name = "TankBrown" } };
        online.skus = new[] { "coins_1000", "coins_5000", "coins_20000", "tickets_5", "tickets_20", "tankbrown" };

        var transition = Obj("SceneTransition").AddComponent<SceneTransition>();
        transition.blackScreen = Obj("BlackScreen", transition.gameObject);
        transition.blackScreenPanel = transition.blackScreen.AddComponent<UIPanel>();
        transition.blackScreenPanel.alpha = 0f;
        transition.loadingGui = Obj("Loading", transition.gameObject, false);
        transition.loadedGui = Obj("Loaded", transition.gameObject, false);
        transition.posterGui = Obj("Poster", transition.gameObject, false);
        transition.gameHints = new[] { Obj("Hint0", transition.gameObject, false) };

        GameObject gui = Obj("MenuGUI");
        gui.transform.localPosition = new Vector3(0f, 1000f, 0f);
        var menu = gui.AddComponent<MenuManager>();
        MenuPages(menu, gui);
        Popups(menu, gui);

        var home = Obj("HomeScene").AddComponent<HomeScene>();
        home.lanes = new[] { Lane("Lane0", home.gameObject, 10f, false, 0), Lane("Lane1", home.gameObject, 14f, true, 0) };
        home.cars = traffic;
    }

    private static void MenuPages(MenuManager menu, GameObject gui)
    {
        menu.headerGui = Obj("Header", gui);
        menu.btnLogin = Obj("BtnLogin", menu.headerGui);
        menu.btnBack = Obj("BtnBack", menu.headerGui);

        menu.footerGui = Obj("Footer", gui);
        menu.footerCoin = Label("Coins", menu.footerGui);
        Label("Anim", menu.footerCoin.gameObject).gameObject.AddComponent<Animation>();
        menu.googlePlusObj = Obj("GooglePlus", menu.footerGui);
        Add<UITexture>("Photo", menu.googlePlusObj);
        Label("Label", menu.googlePlusObj);
        Obj("Logout", menu.googlePlusObj);
        menu.googlePlusTexture = Blank("google_plus");

        menu.footerButtons = Obj("FooterButtons", gui);
        menu.footerButtons.AddComponent<UIGrid>();
        foreach (string name in new[] { "BtnAchievements", "BtnLeaderboards", "BtnGiftBox", "BtnDailyBonus" })
        {
            Add<UISprite>(name, menu.footerButtons).gameObject.AddComponent<UIButton>();
        }
        Buttons(menu.footerButtons, "BtnMissions", "BtnStore", "BtnStats", "BtnSettings", "BtnMoreGames");
        GameObject freeOffers = Obj("FreeOffers", menu.footerButtons);
        Obj("BtnInvite", freeOffers);
        Label("Label", Obj("Balloon", freeOffers));
        menu.footerFreeOffers = Obj("Offer", freeOffers);
        Add<UITexture>("Icon", menu.footerFreeOffers);
        Labels(menu.footerFreeOffers, "Label", "Coins");
        menu.gameOfferId = Obj("Id", menu.footerFreeOffers);
        menu.gameOfferIcon = Blank("game_offer");

        menu.homeGui = Labels(Obj("Home", gui), "BestScore", "DailyScore");
        Buttons(menu.homeGui, "BtnPlay", "BtnCars", "BtnMaps");

        menu.carsGui = Obj("Cars", gui);
        menu.carName = Label("CarName", menu.carsGui);
        menu.speedSlider = Add<UISlider>("Speed", menu.carsGui).gameObject;
        Label("value", menu.speedSlider);
        menu.passengerSlider = Add<UISlider>("Passengers", menu.carsGui).gameObject;
        Label("value", menu.passengerSlider);
        menu.ribbon = Obj("Ribbon", menu.carsGui);
        menu.carListButtons = Buttons(Obj("BottomRight", menu.carsGui), "BtnSelect", "BtnBuy", "BtnCoin");
        foreach (UIButton button in menu.carListButtons.GetComponentsInChildren<UIButton>(true))
        {
            button.eventReceiver = gui;
            button.functionName = "BtnCar" + button.name.Substring(3);
        }
        Label("Label", Path(menu.carListButtons, "BtnBuy"));
        Label("Label", Path(menu.carListButtons, "BtnCoin"));
        menu.carGiftButtons = Buttons(Obj("BottomLeft", menu.carsGui), "BtnRequestGift", "BtnSendGift");

        menu.carsList = Obj("CarsList", gui);
        GameObject grid = Path(menu.carsList, "Scroll View/UIGrid");
        grid.AddComponent<UIGrid>();
        grid.AddComponent<UICenterOnChild>();
        grid.AddComponent<CarGrid>();
        foreach (var values in cars)
        {
            GameObject item = Obj(values.name, grid);
            item.AddComponent<UICenterOnClick>();
            Car(values).transform.parent = item.transform;
        }

        menu.carShow = Obj("CarShow", gui);
        Obj("CarPivot", menu.carShow);

        menu.mapsGui = Obj("Maps", gui);
        menu.maps = new[] { "City", "Upstate", "Military", "Airport" }.Select(name =>
        {
            GameObject map = Obj(name, menu.mapsGui);
            Label("Label", Obj("BtnBuy", map));
            Obj("BtnPlay", map);
            Obj("lock", map);
            Label("score", map);
            return map;
        }).ToArray();

        menu.gameGui = Obj("Game", gui);
        menu.scoreLabel = Label("Score", menu.gameGui, "0");
        menu.addScore = Label("AddScore", menu.gameGui);
        menu.addScoreAnim = menu.addScore.gameObject.AddComponent<Animation>();
        menu.coinLabel = Label("Coin", menu.gameGui, "0");
        menu.addCoin = Label("AddCoin", menu.gameGui);
        menu.addCoinAnim = menu.addCoin.gameObject.AddComponent<Animation>();
        menu.airportTimer = Label("AirportTimer", menu.gameGui);
        Buttons(menu.gameGui, "BtnPause", "BtnGas", "BtnBreak");

        menu.pauseGui = Buttons(Obj("Pause", gui), "BtnResume", "BtnHome");
        menu.loadingGui = Labels(Obj("Loading", gui), "Label");
        GetChild.Label(menu.loadingGui, "Label").text = "Loading...";
        menu.tutorialGui = Obj("Tutorial", gui, false);

        menu.gameOverGui = Obj("GameOver", gui);
        menu.gameOverGui.AddComponent<AnimatedAlpha>();
        Labels(Obj("NewRecord", menu.gameOverGui), "Score");
        Labels(Obj("DailyRecord", menu.gameOverGui), "Score", "Best");
        Labels(Obj("Score", menu.gameOverGui), "Score", "Best");
        Buttons(menu.gameOverGui, "BtnReplay", "BtnPlay");

        menu.boxes = Obj("Boxes", gui);
        Label("Label", Obj("Balloon", menu.boxes));
        GameObject boxGift = Obj("BoxGift", menu.boxes);
        boxGift.AddComponent<Animation>();
        boxGift.AddComponent<UIButton>();
        Obj("BoxVideo", menu.boxes);
        Obj("BoxRate", menu.boxes);
        GameObject boxGame = Obj("BoxGame", menu.boxes);
        Label("Label", boxGame);
        Add<UITexture>("Icon", boxGame);
        menu.boxGameId = Obj("Id", boxGame);

        menu.invisibleMat = new Material { name = "invisible" };
    }

    private static void Popups(MenuManager menu, GameObject gui)
    {
        GameObject popup;
        var stats = Popup<StatsManager>("StatsManager", gui, out popup);
        stats.bars = Enumerable.Range(0, 10).Select(i => Add<UISlider>("Bar" + i, popup)).ToArray();
        stats.scores = stats.bars.Select(b => Label("score", b.gameObject)).ToArray();
        stats.mapName = Label("MapName", popup);
        stats.bestScore = Label("BestScore", popup);
        stats.dailyScore = Label("DailyScore", popup);
        stats.avarageScore = Label("AverageScore", popup);
        stats.totalPlay = Label("TotalPlay", popup);
        stats.oldDay = Label("OldDay", popup);

        var daily = Popup<DailyBonus>("DailyBonus", gui, out popup);
        daily.dayObjects = Enumerable.Range(1, 7).Select(i => Labels(Obj("Day" + i, popup), "Title", "Timer", "Ticket", "Coin")).ToArray();
        foreach (var day in daily.dayObjects) Add<UISprite>("Icon", day);
        daily.rewardBtn = Obj("BtnReward", popup).transform;
        daily.footerIcon = GetChild.Button(menu.footerButtons, "BtnDailyBonus");

        var wheel = Popup<WheelManager>("WheelManager", gui, out popup);
        wheel.listParent = Obj("List", popup).transform;
        wheel.itemObj = Obj("item", wheel.listParent.gameObject, false);
        Add<UISprite>("background", wheel.itemObj);
        Label("value", wheel.itemObj);
        Add<UISprite>("icon", wheel.itemObj);
        wheel.tickets = Label("Tickets", popup);
        wheel.label = Label("Label", popup);
        wheel.btnRotate = Add<UIButton>("BtnRotate", popup);
        wheel.btnClose = Obj("BtnClose", popup);
        wheel.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
        wheel.prizeItems = new[]
        {
            new PrizeItem { id = 0, prizeType = PrizeTypes.Coin, prize = 100, percent = 30 },
            new PrizeItem { id = 1, prizeType = PrizeTypes.Ticket, prize = 1, percent = 20 },
            new PrizeItem { id = 2, prizeType = PrizeTypes.Coin, prize = 300, percent = 20 },
            new PrizeItem { id = 3, prizeType = PrizeTypes.Ticket, prize = 2, percent = 10 },
            new PrizeItem { id = 4, prizeType = PrizeTypes.Coin, prize = 500, percent = 10 },
            new PrizeItem { id = 5, prizeType = PrizeTypes.FreeCar, car = "Police", percent = 5 },
            new PrizeItem { id = 6, prizeType = PrizeTypes.Coin, prize = 1000, percent = 5 },
        };
        wheel.colors = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.6f, 0.9f) };

        var find = Popup<FindManager>("FindManager", gui, out popup);
        find.tickets = Label("Tickets", popup);
        find.label = Label("Label", popup);
        find.colors = new[] { new Color(1f, 0.8f, 0.1f), new Color(0.4f, 0.8f, 0.3f), new Color(0.3f, 0.6f, 0.9f), new Color(0.9f, 0.3f, 0.3f) };
        find.prizeObjs = Enumerable.Range(0, 9).Select(i =>
        {
            GameObject card = Obj("prize" + i, popup);
            Label("value", Add<UISprite>("Prize", card).gameObject);
            Add<UISprite>("spin", card).gameObject.AddComponent<Animation>();
            Label("id", card);
            return card;
        }).ToArray();
        find.prizeItems = new[]
        {
            new PrizeItem { id = 0, prizeType = PrizeTypes.Coin, prize = 200, percent = 30 },
            new PrizeItem { id = 1, prizeType = PrizeTypes.Coin, prize = 500, percent = 20 },
            new PrizeItem { id = 2, prizeType = PrizeTypes.Ticket, prize = 1, percent = 20 },
            new PrizeItem { id = 3, prizeType = PrizeTypes.Ticket, prize = 3, percent = 10 },
            new PrizeItem { id = 4, prizeType = PrizeTypes.Coin, prize = 1000, percent = 10 },
            new PrizeItem { id = 5, prizeType = PrizeTypes.FreeCar, car = "Police", percent = 5 },
            new PrizeItem { id = 6, prizeType = PrizeTypes.Coin, prize = 300, percent = 20 },
            new PrizeItem { id = 7, prizeType = PrizeTypes.Ticket, prize = 2, percent = 15 },
            new PrizeItem { id = 8, prizeType = PrizeTypes.Coin, prize = 700, percent = 10 },
        };

        var word = Popup<WordManager>("WordManager", gui, out popup);
        word.tickets = Label("Tickets", popup);
        word.label = Label("Label", popup);
        word.prizeLabel = Label("Prize", popup);
        GameObject letters = Obj("Letters", popup);
        letters.transform.localPosition = new Vector3(-100f, -10f, 0f);
        word.letters = Enumerable.Range(0, 6).Select(i =>
        {
            var letter = Label("letter" + i, letters);
            letter.transform.localPosition = new Vector3(i * 40, 0f, 0f);
            return letter;
        }).ToArray();
        GameObject cards = Obj("Cards", popup);
        word.cards = Enumerable.Range(0, 6).Select(i =>
        {
            GameObject card = Obj("card" + i, cards);
            Obj("pattern", card);
            Label("letter", card);
            return card;
        }).ToArray();
        word.words = new[] { "TAXI", "LOOP", "ROAD" };

        Popup<BonusGamesManager>("BonusGamesManager", gui, out popup);
        Buttons(popup, "BtnBonusWeel", "BtnBonusFind", "BtnBonusWord");

        var prize = Popup<PrizeBox>("PrizeBox", gui, out popup);
        prize.msgLabel = Label("Message", popup);
        prize.btnPlay = Obj("BtnOk", popup);
        prize.carShow = Obj("CarShow", popup);
        Obj("CarPivot", prize.carShow);
        prize.carShowCamera = Add<Camera>("Camera", prize.carShow);

        var gift = Popup<GiftManager>("GiftManager", gui, out popup);
        gift.giftList = Obj("GiftList", popup);
        gift.giftItem = GiftItem(gift.giftList);
        gift.wishList = Obj("WishList", popup);
        gift.wishItem = GiftItem(gift.wishList);
        gift.tabToggles = new[] { "TabGift", "TabWish" }.Select(name =>
        {
            var toggle = Add<UIToggle>(name, popup);
            toggle.eventReceiver = gift.gameObject;
            toggle.functionName = "ListTab";
            return toggle;
        }).ToArray();
        gift.emptyLabel = Label("Empty", popup);
        gift.defaultPhoto = Blank("default_photo");
        gift.defaultGift = Blank("default_gift");
        gift.giftBoxIcon = GetChild.Sprite(menu.footerButtons, "BtnGiftBox");

        var settings = Popup<SettingManager>("SettingManager", gui, out popup);
        settings.langLabel = Label("Language", popup);
        settings.langList = Obj("LangList", popup);
        settings.langListBg = Obj("LangListBg", popup);
        settings.langItem = Obj("item", settings.langList, false);
        Label("Label", settings.langItem);
        var langToggle = settings.langItem.AddComponent<UIToggle>();
        langToggle.eventReceiver = settings.gameObject;
        langToggle.functionName = "BtnLanguageItem";
        settings.sounds = Toggle("Sounds", popup, settings.gameObject, "SoundsOnChange");
        settings.music = Toggle("Music", popup, settings.gameObject, "MusiceOnChange");
        settings.notifications = Toggle("Notifications", popup, settings.gameObject, "NotificationsOnChange");
        Obj("BtnRecords", popup);
        settings.carList = GetChild.Object(menu.carsList, "Scroll View", "UIGrid").transform;

        var message = Obj("MessageBox", gui);
        message.AddComponent<Animator>();
        GameObject box = Obj("Popup", message);
        foreach (string name in new[] { "ButtonOk", "ButtonCancel", "ButtonFull" }) Label("Text", Obj(name, box));
        Obj("Waiting", box);
        Label("Text", box);
        message.AddComponent<MessageBox>();

        var exit = Obj("ExitBox", gui).AddComponent<ExitBox>();
        exit.exitBoxGui = Obj("Popup", exit.gameObject, false);
        exit.exitBoxGui.AddComponent<Animator>();
        Buttons(exit.exitBoxGui, "BtnYes", "BtnNo");
        exit.freeGames = Obj("FreeGames", exit.exitBoxGui);
        exit.freeGames.AddComponent<UIGrid>();
        exit.appItem = Obj("item", exit.freeGames, false);
        Add<UITexture>("icon", exit.appItem);
        Labels(exit.appItem, "name", "url");

        var network = Popup<NetworkManager>("NetworkManager", gui, out popup);
        network.banner = Add<UITexture>("Banner", popup);

        var continueBox = Popup<ContinueBox>("ContinueBox", gui, out popup);
        continueBox.ticketLabel = Label("Tickets", popup);
        continueBox.timerSlider = Add<UISlider>("Timer", popup);
        Buttons(popup, "BtnYes", "BtnNo");
        menu.continueBox = continueBox;

        var store = Popup<StoreManager>("StoreManager", gui, out popup);
        store.list = Obj("List", popup);
        store.item = Labels(Obj("item", store.list, false), "amount", "price");

        menu.carBalloon = Obj("CarBalloon", gui).AddComponent<CarBalloon>();
        menu.carBalloon.balloon = Obj("Balloon", menu.carBalloon.gameObject, false);
        menu.carBalloon.label = Label("Count", menu.carBalloon.balloon);
    }

    private static GameObject GiftItem(GameObject list)
    {
        GameObject item = Obj("item", list, false);
        Labels(item, "name", "label");
        Add<UISprite>("icon", item);
        Add<UITexture>("photo", item);
        Buttons(item, "BtnAccept", "BtnReject");
        return item;
    }

    private static UIToggle Toggle(string name, GameObject parent, GameObject receiver, string function)
    {
        var toggle = Add<UIToggle>(name, parent);
        toggle.eventReceiver = receiver;
        toggle.functionName = function;
        return toggle;
    }
}
