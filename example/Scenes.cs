// The game's three scenes, built in code as their scene files would build them: the game's own components
// with their serialized fields set, the prefabs they instantiate, and the assets. Art is a blank placeholder:
// a material or mesh is only a name, a sound or animation only a length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Register maps scene names to the builders below; Engine.LoadNow runs a builder with waking
/// suspended, so every component that Add creates has its fields set before any Awake or OnEnable,
/// and only the active root objects are woken afterwards.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        // Both kitchen scenes share one builder; the flag picks the tutorial's customer and
        // manager, or the day loop with randomized customers.
        Engine.scenes["Tutorial"] = () => Kitchen(true);
        Engine.scenes["jallera"] = () => Kitchen(false);
    }

    // The items and recipes, made anew for each scene as Unity loads its assets with it.
    class Assets
    {
        /// <summary>
        /// Each flag names a bool field of FoodItem that Set makes true, so a name with no such
        /// field throws when the scene loads.
        /// </summary>
        public readonly FoodItem apple = Food("Apple", "containsSugar");
        public readonly FoodItem slicedApple = Food("Sliced Apple", "containsSugar");
        public readonly FoodItem cheese = Food("Cheese", "containsDairy");
        public readonly Recipe sliceApple;
        public readonly DishRecipe applePuree, cheesyApples;

        public Assets()
        {
            // The recipes are built here and not as field initializers because they use the
            // instance fields above, which a field initializer cannot read.
            sliceApple = Recipe<Recipe>("Slice Apple", slicedApple, apple);
            // Each input item becomes its own stack of one, so Apple Puree asks for two separate
            // stacks of one Sliced Apple each, not one stack of two.
            applePuree = Recipe<DishRecipe>("Apple Puree", Food("Apple Puree", "isSoft", "containsSugar"), slicedApple, slicedApple);
            applePuree.recipeText = "Slice two apples on the cutting board, one at a time, then cook both slices in the pot.";
            cheesyApples = Recipe<DishRecipe>("Cheesy Apples", Food("Cheesy Apples", "isSoft", "containsSugar", "containsDairy"), slicedApple, cheese);
            cheesyApples.recipeText = "Slice an apple on the cutting board, then cook the slices with the cheese in the pot.";
        }

        static FoodItem Food(string name, params string[] flags)
        {
            var food = ScriptableObject.CreateInstance<FoodItem>();
            food.name = food.itemName = name;
            foreach (var flag in flags) Set(food, flag, true);
            // The food's prefab is an empty object that Engine.Prefab takes out of the scene, so
            // it is never woken and only serves as a template to clone.
            food.prefab = Engine.Prefab(new GameObject(name));
            return food;
        }

        /// <summary>
        /// Creates the requested recipe type, so a DishRecipe gets its recipeText field while
        /// sharing the same input and output setup.
        /// </summary>
        static T Recipe<T>(string name, Item output, params Item[] input) where T : Recipe
        {
            var recipe = ScriptableObject.CreateInstance<T>();
            recipe.name = name;
            recipe.input = input.Select(item => new ItemStack(item, 1)).ToList();
            recipe.output = new List<ItemStack> { new(output, 1) };
            return recipe;
        }
    }

    static void MainMenu()
    {
        var assets = new Assets();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var panel = Child("RecipesPanel", canvas);
        var scroll = Child("RecipesScroll", panel).AddComponent<ScrollRect>();
        var database = ScriptableObject.CreateInstance<RecipeDatabase>();
        database.allRecipes = new[] { assets.applePuree, assets.cheesyApples };
        // Each pair names a field of MainMenuManager, public or private, that Set fills; the close
        // button and the details text are built under the panel, so they are hidden along with it.
        Add<MainMenuManager>(new GameObject("MainMenuManager"),
            ("newGameButton", Button("New Game", canvas)), ("continueButton", Button("Continue", canvas)),
            ("recipesButton", Button("Recipes", canvas)), ("recipesPanel", panel), ("recipesCloseButton", Button("Close", panel)),
            ("recipesScrollRect", scroll), ("recipesContentParent", Child("RecipesContent", scroll.gameObject).transform),
            ("recipeButtonPrefab", RecipeButton()), ("recipeDetailsText", Text("RecipeDetails", panel)), ("database", database));
        // Deactivated before the scene wakes, so LoadNow skips the panel and nothing under it gets
        // Awake until it is shown.
        panel.SetActive(false);
        var music = new GameObject("Music", typeof(AudioSource));
        music.GetComponent<AudioSource>().clip = Clip("Theme", 20f);
        music.AddComponent<AudioFaderLoop>();
        var splash = Child("Splash", canvas);
        Add<FadeInRawImage>(splash, ("rawImage", splash.AddComponent<RawImage>()));
    }

    static void Kitchen(bool tutorial)
    {
        var assets = new Assets();
        var plain = Material("Plain");
        var highlight = Material("Highlight");
        var canvas = new GameObject("Canvas", typeof(RectTransform));

        // Only KitchenCam starts active; the others stay inactive until they are switched to, and
        // the brain takes the active camera that was enabled most recently.
        var kitchenCam = Camera("KitchenCam", true);
        var pantryCam = Camera("PantryCam");
        var stoveCam = Camera("StoveCam");
        var customerCam = Camera("CustomerCam");
        // The kitchen is the hub, with the pantry to its left, the customer above and the stove to
        // its right; each of those links back only to the kitchen, so going from pantry to stove
        // passes through it.
        Link(kitchenCam, left: pantryCam, top: customerCam, right: stoveCam);
        Link(pantryCam, right: kitchenCam);
        Link(stoveCam, left: kitchenCam);
        Link(customerCam, bottom: kitchenCam);

        // The player object at z -20 carries the Unity camera, tagged MainCamera, together with
        // the PlayerInput that uses it and the Cinemachine brain.
        var playerObject = Place("Player", 0, -3, -20);
        playerObject.tag = "MainCamera";
        playerObject.AddComponent<PlayerInput>().camera = playerObject.AddComponent<UnityEngine.Camera>();
        playerObject.AddComponent<CinemachineBrain>();
        var bookSpot = Child("BookSpot", playerObject);
        // BookSpot sits five units ahead of the player in local space; with no rotation or scale
        // on the player, that is world (0, -3, -15).
        bookSpot.transform.localPosition = new Vector3(0, 0, 5);
        var tooltip = Child("Tooltip", canvas);
        // The order is left, top, right, bottom, and the indices 0 to 3 below depend on it.
        var arrows = new[] { "LeftArrow", "TopArrow", "RightArrow", "BottomArrow" }.Select(name => Button(name, canvas)).ToArray();
        var player = Add<Player>(playerObject,
            ("itemDisplayText", Text("InventoryText", canvas)), ("itemTooltipText", Text("TooltipText", tooltip)), ("itemTooltip", tooltip),
            ("leftArrow", arrows[0].gameObject), ("topArrow", arrows[1].gameObject), ("rightArrow", arrows[2].gameObject), ("bottomArrow", arrows[3].gameObject));
        player.recipeBookTransform = bookSpot.transform;
        // The arrow buttons call the player's handlers directly, so Host's "press LeftArrow"
        // reaches Player.LeftArrowClicked.
        arrows[0].onClick.AddListener(player.LeftArrowClicked);
        arrows[1].onClick.AddListener(player.TopArrowClicked);
        arrows[2].onClick.AddListener(player.RightArrowClicked);
        arrows[3].onClick.AddListener(player.BottomArrowClicked);
        tooltip.SetActive(false);

        // One particle prefab serves both pickups as their pickup effect.
        var sparkles = Engine.Prefab(new GameObject("Sparkles", typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        // Apples never run out and sit at (-4, 0); Cheese is finite and sits at (-4, 2).
        foreach (var (name, item, infinite, y) in new[] { ("Apples", assets.apple, true, 0), ("Cheese", assets.cheese, false, 2) })
        {
            var pickup = Thing(name, -4, y, plain);
            pickup.AddComponent<AudioSource>().clip = Clip("Pop", 0.5f);
            Add<BasePickup>(pickup, ("isInfinite", infinite), ("highlightMaterial", highlight), ("pickupItem", item), ("pickupEffect", sparkles));
        }
        // The furniture lines up along x at y 0, with the counter at -2, the cutting board at 0,
        // the pot at 2 and the trash bin at 4; the cutting board has one food spot and a 1 s clip,
        // the pot two spots and 2 s.
        Add<Storage>(Thing("Counter", -2, 0, plain), ("highlightMaterial", highlight));
        Station("CuttingBoard", 0, 1, 1f, plain, highlight, assets.sliceApple);
        Station("Pot", 2, 2, 2f, plain, highlight, assets.applePuree, assets.cheesyApples);
        var trash = Thing("TrashBin", 4, 0, plain);
        trash.AddComponent<AudioSource>().clip = Clip("Thud", 0.5f);
        // The ItemDumpster shares its object with the Thud sound, and the tutorial manager is
        // given this same dumpster.
        var dumpster = Add<ItemDumpster>(trash, ("highlightMaterial", highlight));

        var bookUI = Child("BookUI", canvas);
        // RecipeBook sits on the canvas, while its list and text live under BookUI, which is
        // hidden below.
        Add<RecipeBook>(canvas,
            ("recipeButtonPrefab", RecipeButton()), ("recipeButtonsContent", Child("RecipeList", bookUI)), ("recipeDetailsText", Text("RecipeText", bookUI)));
        // ClickAway lies at z -10, between the player and the furniture, and its 100 by 100 scale
        // spreads its collider across the whole view; it starts hidden.
        var clickAway = Place("ClickAway", 0, 0, -10);
        clickAway.transform.localScale = new Vector3(100, 100, 1);
        clickAway.AddComponent<Collider>();
        var preventClickAway = Child("PreventClickAway", canvas);
        var bookObject = Place("RecipeBook", 0, 3, 0);
        bookObject.AddComponent<Collider>();
        bookObject.AddComponent<Animator>();
        var book = Add<BookInteractable>(bookObject, ("bookUI", bookUI), ("clickAwayTrigger", clickAway.AddComponent<ClickAway>()), ("preventClickAway", preventClickAway));
        // The back reference is set only after Add returns, because the BookInteractable it points
        // to does not exist until then.
        Set(clickAway.GetComponent<ClickAway>(), "book", book);
        var bookButton = Button("BookButton", canvas);
        Add<RecipeBookButtonHandler>(bookButton.gameObject, ("toggleButton", bookButton), ("book", book), ("player", player));
        var highlightButton = Button("HighlightButton", canvas);
        Add<HighlightAllButton>(highlightButton.gameObject, ("highlightButton", highlightButton));
        new GameObject("EventSystem", typeof(EventSystem));
        // These are hidden only after every reference to them is set; LoadNow does not wake
        // inactive objects, so their scripts' Awake waits until they are shown.
        foreach (var hidden in new[] { bookUI, clickAway, preventClickAway }) hidden.SetActive(false);

        // One dialogue prefab is built and given to whichever customer type the scene uses.
        var dialogue = Dialogue();
        var orderZone = Place("OrderZone", 0, 5, 10);
        // Tagged OrderZone, with a DestinationPoint child at its own origin, (0, 5, 10).
        orderZone.tag = "OrderZone";
        Child("DestinationPoint", orderZone);
        if (tutorial)
        {
            var tutorialCustomer = new GameObject("TutorialCustomer", typeof(Collider));
            Add<TutorialCustomer>(tutorialCustomer, ("dialogue", dialogue));
            // The tutorial customer is set up first and then turned into a prefab inside this
            // field list, which takes it out of the scene; the spawn point matches the order
            // zone's position, and TrashCam, CounterCam1 and CounterCam2 exist only in the
            // tutorial.
            Add<TutorialManager>(new GameObject("TutorialManager"),
                ("tutorialText", Text("TutorialText", canvas)), ("overlayPanel", Child("Overlay", canvas)), ("continueButton", Button("Continue", canvas)),
                ("hintText", Text("HintText", canvas)), ("customerSpawnPoint", Place("CustomerSpawnPoint", 0, 5, 10).transform),
                ("tutorialCustomerPrefab", Engine.Prefab(tutorialCustomer)), ("customerCamera", customerCam), ("trashcanCamera", Camera("TrashCam")),
                ("counterCam1", Camera("CounterCam1")), ("counterCam2", Camera("CounterCam2")), ("defaultCamera", kitchenCam), ("dumpster", dumpster),
                ("tutorialRecipes", new List<Recipe> { assets.sliceApple, assets.applePuree }));
            // Returning here skips the randomized customers and the day loop.
            return;
        }

        var customer = new GameObject("Customer", typeof(Collider));
        var randomizer = customer.AddComponent<CustomerRandomizer>();
        // Hair changes its mesh and every other part changes its material; the lower-cased part
        // name is the randomizer's field, so "Skin" fills skin with the Light Skin and Dark Skin
        // materials.
        foreach (var (part, options) in new[]
                 {
                     ("Hair", "Short Hair,Long Hair"), ("Face", "Round Face,Long Face"), ("Skin", "Light Skin,Dark Skin"),
                     ("Shirt", "Red Shirt,Blue Shirt"), ("Pants", "Jeans,Shorts"), ("Shoes", "Sneakers,Boots")
                 })
        {
            var mesh = part == "Hair";
            Set(randomizer, part.ToLowerInvariant(), new PartType
            {
                changeType = mesh ? PartType.ChangeType.Mesh : PartType.ChangeType.Material,
                materialTypes = mesh ? new List<Material>() : options.Split(',').Select(Material).ToList(),
                meshTypes = mesh ? options.Split(',').Select(name => new Mesh { name = name }).ToList() : new List<Mesh>(),
                gOBJ = Child(part, customer).AddComponent<SkinnedMeshRenderer>()
            });
        }
        // The exit point is at (-8, 5, 10), across from the day manager's spawn point at (8, 5,
        // 10).
        Add<Customer>(customer, ("exitPoint", Place("ExitPoint", -8, 5, 10).transform), ("dialogue", dialogue));

        var endDayPanel = Child("EndDayPanel", canvas);
        var endGamePanel = Child("EndGamePanel", canvas);
        var days = new GameObject("DayManager");
        // Both day scripts share one object; the unlocker holds two recipes for day one and one
        // for day two.
        var unlocker = Add<RecipeUnlocker>(days, ("recipeBookUI", bookUI),
            ("day1Recipes", new List<Recipe> { assets.sliceApple, assets.applePuree }), ("day2Recipes", new List<Recipe> { assets.cheesyApples }));
        // The customer becomes a prefab here, after its Customer and randomizer fields are set,
        // which takes it out of the scene; customersPerDay is 3.
        Add<DayManager>(days,
            ("recipeUnlocker", unlocker), ("customerPrefab", Engine.Prefab(customer)), ("spawnPoint", Place("SpawnPoint", 8, 5, 10).transform),
            ("nextDayButton", Button("Next Day", endDayPanel)), ("saveQuitButton", Button("Save & Quit", endDayPanel)), ("customersPerDay", 3),
            ("endDayText", Text("EndDayText", endDayPanel)), ("endDayPanel", endDayPanel),
            ("endGamePanel", endGamePanel), ("endGameText", Text("EndGameText", endGamePanel)), ("_locData", Localization()));
        endGamePanel.SetActive(false);
    }

    static LocalizationData Localization()
    {
        var data = ScriptableObject.CreateInstance<LocalizationData>();
        // The message has three placeholders, filled in order with the day, today's happy
        // customers and the total; the Dutch text keeps the same order.
        data.entries.Add(new LocalizationData.Entry
        {
            key = "day_end_message",
            englishText = "Day {0} is over!\nHappy customers today: {1}\nHappy customers in all: {2}",
            dutchText = "Dag {0} zit erop!\nTevreden klanten vandaag: {1}\nTevreden klanten in totaal: {2}"
        });
        data.entries.Add(new LocalizationData.Entry
        {
            key = "game_end_message",
            englishText = "You have run the kitchen for five days. Thank you for playing!",
            dutchText = "Je hebt de keuken vijf dagen gerund. Bedankt voor het spelen!"
        });
        return data;
    }

    // A crafting station: its food positions, an Animator whose clip ends in the station's event, and a sound.
    static void Station(string name, float x, int spots, float seconds, Material plain, Material highlight, params Recipe[] recipes)
    {
        var station = Thing(name, x, 0, plain);
        var animator = station.AddComponent<Animator>();
        // Disabled so that the clip does not play on load; in this Animator, enabling plays the
        // controller's first clip from its start.
        animator.enabled = false;
        // The one clip carries the station's name and the given length, matching the sound below,
        // so the cutting board runs for 1 s and the pot for 2 s.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = name, length = seconds } } };
        station.AddComponent<AudioSource>().clip = Clip(name, seconds);
        // Spots are numbered from 1, so the pot gets PotSpot1 and PotSpot2 as children of the
        // station.
        var foodPositions = Enumerable.Range(1, spots).Select(spot => Child($"{name}Spot{spot}", station).transform).ToList();
        Add<Crafter>(station, ("highlightMaterial", highlight), ("foodPositions", foodPositions), ("recipes", recipes.ToList()));
    }

    static GameObject Dialogue()
    {
        // The bubble and its Speech text are children, and the whole tree becomes one prefab, so
        // each clone copies all of it.
        var dialogue = new GameObject("Dialogue", typeof(Collider));
        var bubble = Child("Bubble", dialogue);
        Text("Speech", bubble);
        Add<DialogueManager>(dialogue, ("dialogueBox", bubble));
        return Engine.Prefab(dialogue);
    }

    static GameObject RecipeButton()
    {
        var button = new GameObject("RecipeButton", typeof(RectTransform), typeof(Button));
        // The Label child is what Host's Label reads as the button's text.
        Text("Label", button);
        return Engine.Prefab(button);
    }

    static CinemachineCamera Camera(string name, bool live = false)
    {
        var camera = new GameObject(name, typeof(CinemachineCamera));
        // The live flag only decides whether the object starts active; the brain skips an inactive
        // camera until it is activated.
        camera.SetActive(live);
        return camera.GetComponent<CinemachineCamera>();
    }

    static void Link(CinemachineCamera camera, CinemachineCamera left = null, CinemachineCamera top = null, CinemachineCamera right = null, CinemachineCamera bottom = null)
    {
        var navigation = camera.gameObject.AddComponent<CameraNavigation>();
        (navigation.left, navigation.top, navigation.right, navigation.bottom) = (left, top, right, bottom);
    }

    // Something to tap: a collider and a renderer with one material.
    static GameObject Thing(string name, float x, float y, Material material)
    {
        var thing = Place(name, x, y, 0);
        thing.AddComponent<Collider>();
        // The given material is the renderer's only material; Look lists the renderer as
        // highlighted while a material named Highlight is among its materials.
        thing.AddComponent<MeshRenderer>().SetMaterials(new List<Material> { material });
        return thing;
    }

    static GameObject Place(string name, float x, float y, float z)
    {
        var place = new GameObject(name);
        place.transform.position = new Vector3(x, y, z);
        return place;
    }

    static GameObject Child(string name, GameObject parent)
    {
        // A child of a UI object gets a RectTransform, so everything built under the canvas stays
        // UI; SetParent with false keeps the local position at zero.
        var child = new GameObject(name, parent.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<TextMeshProUGUI>();
    }

    static Button Button(string name, GameObject parent) => Child(name, parent).AddComponent<Button>();

    /// <summary>
    /// A material with the Standard shader and only a name, which is all Look prints.
    /// </summary>
    static Material Material(string name) => new(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// A mono clip at 44100 samples a second, so 0.5 s gives 22050 samples and a length of 0.5 s;
    /// the sample count is truncated to whole samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    // Sets serialized fields, public or private, as a scene file does.
    static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component
    {
        // Fields are set straight after AddComponent; while a scene is being built, waking is
        // suspended, so the component's Awake sees them.
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields) Set(component, field, value);
        return component;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
