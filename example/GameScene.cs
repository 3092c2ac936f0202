using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene as a Unity scene file would hold it, built in code: the objects, their
/// components and the values the scene wires into them. The crossroad has four one-lane roads
/// that cross at the origin; the camera looks down on it.
/// </summary>
public static class GameScene
{
    public static void Load()
    {
        Engine.Load(Build);
    }

    /// <summary>
    /// The Play button's wiring: the start panel is hidden and the countdown shown.
    /// </summary>
    public static void PressPlay()
    {
        Menu.instance.panelStart.SetActive(false);
        Menu.instance.timer.SetActive(true);
    }

    /// <summary>
    /// The countdown's animation: PlayTimer at each of its three seconds, TimerEnd at its end.
    /// </summary>
    public static void PlayCountdown()
    {
        AnimTimer animTimer = Menu.instance.timer.GetComponent<AnimTimer>();
        for (int i = 0; i < 3; i++)
        {
            animTimer.PlayTimer();
            Engine.Run(1);
        }
        animTimer.TimerEnd();
    }

    static void Build()
    {
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.SetPositionAndRotation(new Vector3(0, 80, 0), Quaternion.Euler(90, 0, 0));

        Transform prefabs = Obj("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;

        Menu menu = Add<Menu>("Menu", null);
        menu.panelStart = Obj("PanelStart", canvas);
        menu.panelGame = Obj("PanelGame", canvas);
        menu.panelError = Obj("PanelError", canvas, active: false);
        menu.panelRestore = Obj("PanelRestore", canvas, active: false);
        menu.panelGameOver = Obj("PanelGameOver", canvas, active: false);
        menu.timer = Add<AnimTimer>("Timer", canvas).gameObject;
        menu.timer.SetActive(false);
        menu.newRecord = Obj("NewRecord", canvas, active: false);
        menu.rate = Add<Rate>("Rate", prefabs);

        UI ui = Add<UI>("UI", canvas);
        ui.gold = Add<Text>("Gold", menu.panelStart.transform);
        ui.score = Add<Text>("Score", menu.panelGame.transform);
        ui.goldGame = Add<Text>("GoldGame", menu.panelGame.transform);

        UseSound sound = Add<UseSound>("Sounds", null);
        sound.cityAmbience = Add<AudioSource>("CityAmbience", sound.transform);
        sound.timer = Add<AudioSource>("Timer", sound.transform);
        sound.engineCar = Add<AudioSource>("EngineCar", sound.transform);
        sound.panelEffect = Add<AudioSource>("PanelEffect", sound.transform);
        sound.crash = new[] { Add<AudioSource>("Crash1", sound.transform), Add<AudioSource>("Crash2", sound.transform) };

        Add<Score>("Score", null);
        Add<ControlGame>("ControlGame", null);
        Add<Ads>("Ads", null);

        BuildShop(canvas, menu);
        BuildCrossroad();

        CarsGreate carsGreate = Add<CarsGreate>("CarsGreate", null);
        carsGreate.cars = new[] { CarPrefab("Car", 1, prefabs), CarPrefab("Truck", 2, prefabs) };
        carsGreate.carPrefabs = new float[] { 3, 1 };
        carsGreate.limitSpeed = new float[] { 40, 60 };
        carsGreate.isShadow = true;
        carsGreate.isLight = false;
    }

    static void BuildShop(Transform canvas, Menu menu)
    {
        PurhaceGold shop = Add<PurhaceGold>("Shop", null);
        shop.panelShop = Obj("PanelShop", canvas, active: false);
        shop.panelActionTime = Obj("ActionTime", menu.panelStart.transform);
        shop.sale = new[] { Obj("Sale1", shop.panelShop.transform), Obj("Sale2", shop.panelShop.transform), Obj("Sale3", shop.panelShop.transform) };

        ActionPrice actionPrice = Add<ActionPrice>("ActionPrice", null);
        actionPrice.panel = Obj("PanelAction", canvas, active: false);
        actionPrice.timeShop = Add<Text>("TimeShop", shop.panelShop.transform);
        actionPrice.timeStartPanel = Add<Text>("TimeStartPanel", actionPrice.panel.transform);

        // The map picker: three pages 600 apart, each with its lock.
        HorizontalScrollSnap picker = Add<HorizontalScrollSnap>("MapPicker", menu.panelStart.transform);
        picker.scrollPanel = (RectTransform)new GameObject("ScrollPanel", typeof(RectTransform)).transform;
        picker.scrollPanel.SetParent(picker.transform);
        picker.center = (RectTransform)new GameObject("Center", typeof(RectTransform)).transform;
        picker.bttn = new GameObject[3];
        picker.imgCurrent = new GameObject[3];
        GameObject[] locks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            picker.bttn[i] = new GameObject("Map" + (i + 1), typeof(RectTransform));
            picker.bttn[i].transform.SetParent(picker.scrollPanel);
            ((RectTransform)picker.bttn[i].transform).anchoredPosition = new Vector2(600 * i, 0);
            picker.imgCurrent[i] = Obj("Current" + (i + 1), picker.transform);
            locks[i] = Obj("Lock", picker.bttn[i].transform);
        }

        GameObject store = Obj("Purhaser", null);
        Purhaser purhaser = store.AddComponent<Purhaser>();
        Wire(purhaser, "coins", new[] { 100, 300, 1000 });
        Wire(purhaser, "coinsSale", new int[3]);
        Wire(purhaser, "priceCoin", new[] { Add<Text>("Price1", shop.panelShop.transform), Add<Text>("Price2", shop.panelShop.transform), Add<Text>("Price3", shop.panelShop.transform) });
        Wire(purhaser, "priceCoinSale", new[] { Add<Text>("PriceSale1", shop.sale[0].transform), Add<Text>("PriceSale2", shop.sale[1].transform), Add<Text>("PriceSale3", shop.sale[2].transform) });
        store.AddComponent<Setting>().panelSetting = Obj("PanelSetting", canvas, active: false);
        UnlockMap unlockMap = store.AddComponent<UnlockMap>();
        unlockMap.locks = locks;
        unlockMap.price = new[] { 0, 200, 1000 };
    }

    /// <summary>
    /// Four roads, one lane each, driven on the right. Each lane has its spawn point 50 out inside
    /// a TriggerVisible zone, a path through the crossing, a BrakePoint before it, a score trigger
    /// past it and a destroy trigger at its far end.
    /// </summary>
    static void BuildCrossroad()
    {
        Points points = Add<Points>("Points", null);
        points.points = new Points.Point[4];
        for (int i = 0; i < 4; i++)
        {
            Quaternion heading = Quaternion.Euler(0, 90 * i, 0);
            Vector3 d = heading * Vector3.forward;
            Vector3 lane = heading * Vector3.right * 3;

            Transform start = Obj("StartPoint" + i, points.transform).transform;
            start.SetPositionAndRotation(lane - d * 50, heading);
            PathSript path = Add<PathSript>("Path" + i, points.transform);
            path.target = new Transform[4];
            for (int t = 0; t < 4; t++)
            {
                path.target[t] = Obj("Target" + t, path.transform).transform;
                path.target[t].position = lane + d * (20 * t - 20);
            }
            points.points[i] = new Points.Point { startPoint = start, path = path };

            Zone("TriggerVisible", lane - d * 50, 10, "TriggerVisible");
            Zone("BrakePoint", lane - d * 18, 2, "BrakePoint");
            Zone("ScoreTrigger", lane + d * 12, 2).AddComponent<EnterTrigger>().score = true;
            Zone("DestroyTrigger", lane + d * 35, 2).AddComponent<EnterTrigger>().destroy = true;
        }
    }

    static GameObject CarPrefab(string name, int score, Transform prefabs)
    {
        GameObject root = Obj(name, prefabs, "Player");
        root.AddComponent<Rigidbody>().mass = 1500;
        root.AddComponent<SphereCollider>().radius = 1.5f;
        Car car = root.AddComponent<Car>();
        car.score = score;
        car.rayForward = new Vector3(0, 0, 2.5f);
        for (int i = 0; i < 4; i++)
        {
            car.WheelColliders[i] = Add<WheelCollider>("Wheel" + i, root.transform);
            car.WheelColliders[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.3f : -1.3f);
        }
        car.CoM = Obj("CoM", root.transform);
        car.CoM.transform.localPosition = new Vector3(0, -0.3f, 0);
        Wire(car, "shadow", Obj("Shadow", root.transform));
        Wire(car, "lights", Obj("Lights", root.transform));
        car.explosion = Obj("Explosion", root.transform, active: false);
        car.powerEffect = Add<ParticleSystem>("PowerEffect", root.transform);
        return root;
    }

    static GameObject Zone(string name, Vector3 position, float radius, string tag = "Untagged")
    {
        SphereCollider zone = Add<SphereCollider>(name, null);
        zone.gameObject.tag = tag;
        zone.transform.position = position;
        zone.radius = radius;
        zone.isTrigger = true;
        return zone.gameObject;
    }

    static GameObject Obj(string name, Transform parent, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    // A private [SerializeField] value, as the scene file holds it.
    static void Wire(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
