/*
 * Builds the Home and Play2 scenes in code whenever the engine opens one. Each builder clears the
 * name cache, creates and links the objects whose layout matters, then lets Fill give every
 * still-empty public field of a script an object named after it. Obj returns the cached object for
 * a name, so fields of different scripts that share a name or an alias point at one object. The
 * inactive sets decide which of these objects start hidden, and Services adds the sound and ad
 * controllers to both scenes last.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in their plainest form, as the engine would load them. Every object is
/// named after the field that holds it, array items with their index; a name already built is
/// the same object, so what two scripts share is one object.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only fields of these types, or arrays of them, are filled; fields of other types, such as
    /// references to scripts, are left alone.
    /// </summary>
    static readonly Type[] filled = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(Image), typeof(DOTweenAnimation), typeof(AudioSource), typeof(Sprite) };
    /// <summary>
    /// Maps a name to its object within the scene being built; each builder clears it first, so a
    /// new scene never reuses objects of the last.
    /// </summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    public static void Register()
    {
        Engine.RegisterScene("Home", Home);
        Engine.RegisterScene("Play2", Play2);
    }

    static void Home()
    {
        built.Clear();
        // MainMenu and LevelSelect reference each other through fields of script types, which Fill
        // never creates, so they are linked by hand.
        var menu = Obj("MainMenu").AddComponent<MainMenu>();
        var levels = Obj("LevelSelect").AddComponent<LevelSelect>();
        menu.levelselObj = levels;
        levels.mainmenuSR = menu;
        // Level buttons: child 1 the unlocked mark, child 2 the lock, children 6 to 8 the stars.
        levels.ArrivalLevels = Array(21, i => Obj("ArrivalLevels" + i));
        foreach (var button in levels.ArrivalLevels)
        {
            for (int c = 0; c < 9; c++)
            {
                // Children 0 and 2 to 5 start active, while child 1 and children 6 to 8 start
                // hidden, named like ArrivalLevels3_1.
                Child(button, c, c != 1 && c < 6);
            }
        }
        var inactive = Set("ExitMenuObj CashStoreObj SettingMenuObj SelectionMenuObj ModeMenuObj LevelPageObj InfomenuObj MusicOFF vehicleOFF VibrationOFF wheelSteerON ArrowSteerOFF colorListObj homemenuObj spacialofferSuccess successCoinPromptObj successPromptUnlockObj BgImg1 BgImg2 BgImg3 BgImg4 BgImg5 LoadingMenuObj freepromt");
        // Counts size the arrays: settingdAnim gets settingdAnim0 and settingdAnim1, and an array
        // with no count, such as homeAnim, gets one item with index 0.
        Fill(menu, new Dictionary<string, int> { ["settingdAnim"] = 2 }, inactive);
        Fill(levels, new Dictionary<string, int> { ["ArrivalbestTime"] = 21, ["LevelAnim"] = 2 }, inactive);
        // musicSource is an AudioSource that Fill created, so Play can only come after Fill.
        menu.musicSource.Play();
        Services();
    }

    static void Play2()
    {
        built.Clear();
        var level = Obj("LevelManager").AddComponent<LevelManager>();
        var finish = Obj("finishlineObj").AddComponent<FinishLine>();
        level.finishlineObj = finish;
        // The finish sits 300 ahead of the start at 0 0 0, the same as LevelDist.
        finish.transform.position = new Vector3(0, 0, 300);
        Body(finish.gameObject, true);
        finish.gameObject.AddComponent<MeshRenderer>();
        finish.minutes = 1;
        level.LevelDist = 300;
        finish.bestSec = 45;

        var map = Obj("minimapUIObj").transform;
        level.AllCars = Array(3, i =>
        {
            var car = Obj("AllCars" + i);
            car.tag = "Player";
            car.AddComponent<Rigidbody>();
            // The player's cars get solid colliders, while the finish and the rivals get trigger
            // ones.
            Body(car, false);
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<AudioSource>();
            // Each car's child 0 carries its minimap marker, tied to that car and to the one
            // shared minimap object.
            var minimap = Child(car, 0, true).AddComponent<MinimapSR>();
            minimap.playerCar = car.transform;
            minimap.minimapUIObj = map;
            return car;
        });
        level.AIChiefCars = Array(2, i =>
        {
            // Rival cars start hidden.
            var rival = Obj("AIChiefCars" + i, false);
            rival.AddComponent<AIHealth>();
            Body(rival, true);
            return rival;
        });
        // Wakes on every level load, so the crash count starts at 0 also where no rival shows.
        level.AIHealthObj = Obj("AIHealthObj").AddComponent<AIHealth>();
        // Two rival start points beside each level's start at 0 0 0.
        level.AICarSTPosArrival = Array(21, i =>
        {
            var start = Obj("AICarSTPosArrival" + i);
            Child(start, 0, true).transform.position = new Vector3(-10, 0, 5);
            Child(start, 1, true).transform.position = new Vector3(10, 0, 5);
            return start.transform;
        });
        // Two zones, placed at 100 and 1000 along z.
        level.carAIZone1 = Array(2, i => Obj("carAIZone1" + i));
        level.carAIZone1[0].transform.position = new Vector3(0, 0, 100);
        level.carAIZone1[1].transform.position = new Vector3(0, 0, 1000);
        level.playerHealth = Obj("playerHealth").AddComponent<Image>();
        level.playerHealth.transform.parent = Obj("playerHealthPanel").transform;
        level.cameraObj = Obj("cameraObj").AddComponent<RCC_Camera>().transform;
        Obj("cameraControllerObj").AddComponent<RCC_CameraOrbit>().enabled = false;

        // Activity goes by the field name, not the item name, so listing ArrivalLevels hides every
        // item from ArrivalLevels0 to ArrivalLevels20.
        var inactive = Set("levcomptObj pauseMenuObj levFailedObj loadingObj MusicOFF vehicleOFF ArrivalLevels AllStars Jobsdone jobdoneTXTObj roadblocks destblocks FreemodeTimer AllWayPoints AllBrakeZones wheelSteerON ArrowSteerOFF continueMenuObj brustedObj callansweredObj tutorialPersuitObj tutorialArrivalObj CheckPTHelp ArrowObjCK finishtext");
        Fill(level, new Dictionary<string, int>
        {
            ["ArrivalLevels"] = 21, ["PlayerPosArrival"] = 21, ["AllWayPoints"] = 21, ["AllBrakeZones"] = 21,
            ["roadblocks"] = 10, ["destblocks"] = 10, ["finishTXT"] = 7, ["jobdoneTXTObj"] = 3, ["Jobsdone"] = 3,
            ["AllStars"] = 3, ["countdown"] = 10,
        }, inactive);
        // The aliases give FinishLine's two fields the names of LevelManager's panels, and because
        // Obj caches by name, both scripts get the same objects.
        Fill(finish, null, inactive, new Dictionary<string, string> { ["levelcomptobj"] = "levcomptObj", ["levelfailedobj"] = "levFailedObj" });
        var reset = Obj("ForcedReset");
        reset.AddComponent<GUITexture>();
        reset.AddComponent<ForcedReset>();
        Services();
    }

    static void Services()
    {
        // An empty set leaves every sound object active.
        Fill(Obj("SoundController").AddComponent<SoundController>(), null, Set(""));
        Obj("myAdController").AddComponent<myAdController>();
    }

    /// <summary>
    /// active applies only when the object is first created; a later call for a name already built
    /// returns that object unchanged, whatever active it passes.
    /// </summary>
    static GameObject Obj(string name, bool active = true)
    {
        if (!built.TryGetValue(name, out var o))
        {
            o = built[name] = new GameObject(name);
            o.SetActive(active);
        }
        return o;
    }

    static GameObject Child(GameObject parent, int index, bool active)
    {
        // Children are named parent_index, so child 1 of ArrivalLevels0 is ArrivalLevels0_1, and
        // asking again returns the same child.
        var child = Obj(parent.name + "_" + index, active);
        child.transform.parent = parent.transform;
        return child;
    }

    static void Body(GameObject o, bool trigger)
    {
        var collider = o.AddComponent<Collider>();
        collider.isTrigger = trigger;
        // The collider measures 4 along each axis.
        collider.size = new Vector3(4, 4, 4);
    }

    static T[] Array<T>(int count, Func<int, T> make)
    {
        var items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = make(i);
        }
        return items;
    }

    static HashSet<string> Set(string names) => new HashSet<string>(names.Split(' ', StringSplitOptions.RemoveEmptyEntries));

    // Fills each empty public field of an engine type with an object named after the field (or
    // its alias); an array gets its count from counts, else one item.
    static void Fill(MonoBehaviour script, Dictionary<string, int> counts, HashSet<string> inactive, Dictionary<string, string> alias = null)
    {
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // A field that is already set is kept, so whatever a builder assigns before Fill
            // survives; a field named playerCar is never filled on any script.
            if (System.Array.IndexOf(filled, type) < 0 || field.GetValue(script) != null || field.Name == "playerCar") continue;
            string name = alias != null && alias.TryGetValue(field.Name, out var other) ? other : field.Name;
            bool active = !inactive.Contains(name);
            if (!field.FieldType.IsArray)
            {
                field.SetValue(script, Make(type, name, active));
                continue;
            }
            // The length comes from counts by field name, else 1, and items are named with their
            // index. For example, finishTXT with count 7 gives finishTXT0 to finishTXT6, all
            // sharing one active state.
            var items = System.Array.CreateInstance(type, counts != null && counts.TryGetValue(field.Name, out var n) ? n : 1);
            for (int i = 0; i < items.Length; i++)
            {
                items.SetValue(Make(type, name + i, active), i);
            }
            field.SetValue(script, items);
        }
    }

    static object Make(Type type, string name, bool active)
    {
        // A sprite is made as a plain named value, not as a scene object.
        if (type == typeof(Sprite)) return new Sprite { name = name };
        var o = Obj(name, active);
        if (type == typeof(GameObject)) return o;
        if (type == typeof(Transform)) return o.transform;
        var get = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type);
        // An existing component of the type is reused, and one is added only when none is found,
        // so two fields with the same name and type share it.
        return get.Invoke(o, null) ?? typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(o, null);
    }
}
