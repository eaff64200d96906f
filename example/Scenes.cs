// The engine's part: the game's scenes and prefabs, built in code from the game's own classes (no
// scene files; art is blank). Every public reference a script declares is set: to the real
// component where the code means one, else to a blank object of its type named after the field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public static readonly string[] Bikes = { "Grand Pappa", "Retro Rider", "Custom Bike", "Monster", "Street Racer", "Mini Moto", "Trial Bike", "Super Cross", "Quad Moto", "Super Sport", "Road Fighter" };

	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
		{ "backgroundImages", 10 }, { "hatSprites", 13 },
		{ "shirtBodySprites", 10 }, { "shirtUpperArmSprites", 10 }, { "shirtArmSprites", 10 }, { "pantsBodySprites", 10 },
		{ "pantsThighSprites", 10 }, { "pantsLegSprites", 10 }, { "shoesSprites", 10 }
	};

	static readonly Dictionary<string, string> tags = new Dictionary<string, string> {
		{ "coin1Prefab", "Coin1" }, { "coin5Prefab", "Coin5" }, { "coin10Prefab", "Coin10" }, { "coin15Prefab", "Coin15" },
		{ "coin20Prefab", "Coin20" }, { "coin25Prefab", "Coin25" }, { "coin30Prefab", "Coin30" }, { "energyPrefab", "Energy" },
		{ "damagePrefab", "Damage" }, { "wrenchPrefab", "Damage" }, { "goldPrefab", "Gold" }
	};

	// The stage decorations (deco1...) each stage loads; Rock, Mountain and Canyon load boxes too,
	// Canyon the swing.
	static readonly Dictionary<string, int> decorations = new Dictionary<string, int> {
		{ "Alps", 3 }, { "Greece", 2 }, { "Western", 2 }, { "Island", 3 }, { "Winter", 2 }, { "Desert", 3 }, { "Rock", 4 }, { "Mountain", 4 }, { "Canyon", 4 }
	};
	static readonly string[] boxes = { "square1", "square2", "squareDynamic1", "rectangle1", "vertical1", "triangle1", "triangle2" };

	// The wheels' material, one asset shared by the upgrade screen and the bikes' wheel colliders.
	static PhysicsMaterial2D wheelMaterial;

	// Starts the game on a platform as the engine does: the first scene runs a frame, then the
	// menu loads. The device is online.
	public static void Boot (RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Host.Reset ();
		// The game's static state (singletons, store, cached ads, flags) starts over, as in a new
		// process; its static strings are names that never change.
		foreach (FieldInfo field in typeof (MenuController).Assembly.GetTypes ().SelectMany (t => t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			if (!field.IsLiteral && !field.IsInitOnly && field.FieldType != typeof (string) && !field.DeclaringType.IsGenericTypeDefinition)
				field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
		Host.SetPlatform (platform);
		Host.SetReachability (NetworkReachability.ReachableViaLocalAreaNetwork);
		Host.RegisterScene ("Start", BuildStart);
		Host.RegisterScene ("Menu", BuildMenu);
		Host.RegisterScene ("GameRunning", BuildGameRunning);
		wheelMaterial = new PhysicsMaterial2D { name = "wheelMaterial" };
		foreach (string bike in Bikes)
			Host.RegisterAsset ("Bikes/" + bike, BuildBike (bike));
		foreach (var stage in decorations) {
			IEnumerable<string> loads = Enumerable.Range (1, stage.Value).Select (i => "deco" + i);
			if (stage.Value == 4)
				loads = loads.Concat (boxes);
			if (stage.Key == "Canyon")
				loads = loads.Append ("swing");
			foreach (string name in loads) {
				GameObject prefab = Add<SpriteRenderer> (Host.Prefab (Obj (name))).gameObject;
				if (boxes.Contains (name))
					Box (prefab);
				Host.RegisterAsset ("Stages/" + stage.Key + "/prefabs/" + name, prefab);
			}
		}
		// Blank placeholders for the stages' ground and sky art.
		foreach (string stage in new[] { "Alps", "Greece", "Western", "Island", "Winter", "Desert", "Rock", "Mountain", "Canyon", "Stone", "Upland" })
			for (int i = 1; i <= 6; i++)
				foreach (string art in new[] { "ground", "sky" })
					Host.RegisterAsset ("Stages/" + stage + "/textures/" + art + i, new Sprite { name = stage + " " + art + i });
		Host.Start ("Start");
		SceneManager.LoadScene ("Menu");
		Host.RunFrames (2);
	}

	// A box prefab carries a collider and DetectCollision, as the terrain collider does.
	static void Box (GameObject prefab)
	{
		Add<Collider2D> (prefab);
		Add<DetectCollision> (prefab);
	}

	public static GameObject Obj (string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent?.transform);
		go.SetActive (active);
		return go;
	}

	public static T Add<T> (GameObject go, Action<T> set = null) where T : Component, new()
	{
		T c = go.AddComponent<T> ();
		set?.Invoke (c);
		return c;
	}

	static Component AddComponent (GameObject go, Type type)
	{
		return (Component)typeof (GameObject).GetMethod ("AddComponent").MakeGenericMethod (type).Invoke (go, null);
	}

	static object Blank (Type type, string name, GameObject owner)
	{
		if (name.EndsWith ("Prefab")) {
			GameObject prefab = Host.Prefab (Obj (name));
			prefab.tag = tags.GetValueOrDefault (name, "Untagged");
			Add<SpriteRenderer> (prefab);
			if (name.StartsWith ("box") || name.StartsWith ("triangle"))
				Box (prefab);
			else
				Add<Collider2D> (prefab, c => c.isTrigger = tags.ContainsKey (name));
			return prefab;
		}
		if (type == typeof (GameObject)) {
			// Windows start closed, as the scenes hold them.
			GameObject go = Obj (name, owner, !name.ToLowerInvariant ().Contains ("window"));
			Add<Image> (go);
			return go;
		}
		if (typeof (Component).IsAssignableFrom (type)) {
			if (type.Assembly != typeof (GameObject).Assembly)
				return Host.Objects.SelectMany (g => g.GetComponents<Component> ()).FirstOrDefault (type.IsInstanceOfType);
			return AddComponent (Obj (name, owner), type);
		}
		UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance (type);
		asset.name = name;
		return asset;
	}

	// Sets every public reference of the game's components in the scene that is still empty.
	static void Wire ()
	{
		foreach (Component c in Host.Objects.SelectMany (g => g.GetComponents<Component> ()).Where (c => c.GetType ().Assembly == typeof (MenuController).Assembly).ToList ())
			foreach (FieldInfo field in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				Type type = field.FieldType.IsArray ? field.FieldType.GetElementType () : field.FieldType;
				if (field.GetValue (c) != null || !typeof (UnityEngine.Object).IsAssignableFrom (type) || field.Name == "trunk")
					continue;
				if (!field.FieldType.IsArray) {
					field.SetValue (c, Blank (type, field.Name, c.gameObject));
					continue;
				}
				Array array = Array.CreateInstance (type, lengths.GetValueOrDefault (field.Name, Bikes.Length));
				for (int i = 0; i < array.Length; i++)
					array.SetValue (Blank (type, field.Name + i, c.gameObject), i);
				field.SetValue (c, array);
			}
	}

	static Text Label (string name, GameObject parent, string text)
	{
		return Add<Text> (Obj (name, parent), t => t.text = text);
	}

	static void BuildStart ()
	{
		Add<PlayerPrefsManager> (Obj ("PlayerPrefsManager"));
		Add<LocalizationManager> (Obj ("LocalizationManager"));
		Add<FlurryManager> (Obj ("FlurryManager"));
		Add<SoundMenuManager> (Obj ("SoundMenuManager"));
		Add<AppsFlyerInit> (Obj ("AppsFlyerInit"));
		Wire ();
	}

	static void BuildMenu ()
	{
		GameObject controller = Obj ("MenuController");
		MenuController menu = Add<MenuController> (controller);
		menu.panelTop = Obj ("panelTop");
		menu.bikeScreen = Obj ("bikeScreen");
		menu.upgradeScreen = Obj ("upgradeScreen");
		menu.stageScreen = Obj ("stageScreen");
		menu.clothesScreen = Obj ("clothesScreen");
		menu.coinStoreScreen = Obj ("coinStoreScreen");
		menu.tutorialScreen = Obj ("tutorialScreen");
		menu.gameLoadScreen = Obj ("gameLoadScreen");

		menu.bikeScreenScript = Obj ("BikeScreenScript", menu.bikeScreen);
		BikeScreenScript bikeScreen = Add<BikeScreenScript> (menu.bikeScreenScript);
		Add<Purchaser> (menu.bikeScreenScript);
		menu.upgradeScreenScript = Obj ("UpgradeScreenScript", menu.upgradeScreen);
		UpgradeScreenScript upgradeScreen = Add<UpgradeScreenScript> (menu.upgradeScreenScript);
		upgradeScreen.windowGetDailyBonus = Obj ("windowGetDailyBonus", menu.upgradeScreenScript, false);
		upgradeScreen.windowGetDriveBonus = Obj ("windowGetDriveBonus", menu.upgradeScreenScript, false);
		upgradeScreen.wheelMaterial = wheelMaterial;
		Label ("GetCoinsText", upgradeScreen.windowGetDailyBonus, string.Empty);
		Label ("GetCoinsText", upgradeScreen.windowGetDriveBonus, string.Empty);
		Add<Purchaser> (menu.upgradeScreenScript);
		menu.stageScreenScript = Obj ("StageScreenScript", menu.stageScreen);
		Add<StageScreenScript> (menu.stageScreenScript);
		menu.coinStoreScreenScript = Obj ("CoinStoreScreenScript", menu.coinStoreScreen);
		Add<CoinStoreScreenScript> (menu.coinStoreScreenScript);
		Add<Purchaser> (menu.coinStoreScreenScript);
		Add<GetIapPrices> (menu.coinStoreScreenScript);
		menu.tutorialScreenScript = Obj ("TutorialScreenScript", menu.tutorialScreen);
		Add<TutorialScreenScript> (menu.tutorialScreenScript);
		menu.clothesScreenScript = Obj ("ClothesScreenScript", menu.clothesScreen);
		Add<ClothesScreenScript> (menu.clothesScreenScript);

		menu.windowLoginGoogle = Obj ("windowLoginGoogle", controller, false);
		Add<Button> (Obj ("ButtonLogin", menu.windowLoginGoogle));
		Add<Button> (Obj ("ButtonLogout", menu.windowLoginGoogle));
		Label ("TextNotLoggedIn", menu.windowLoginGoogle, string.Empty);

		bikeScreen.scrollContent = Obj ("scrollContent", menu.bikeScreenScript);
		foreach (string bike in Bikes)
			Add<ButtonSelectBike> (Obj (bike, bikeScreen.scrollContent), b => b.bikeScreenScript = menu.bikeScreenScript);
		foreach (GameObject screen in new[] { menu.bikeScreenScript, menu.stageScreenScript }) {
			GameObject button = Obj (screen == menu.bikeScreenScript ? "ButtonNext" : "ButtonPlay", screen);
			Add<Image> (button);
			Add<MenuButton> (button, b => { b.normalColor = Color.white; b.pressedColor = new Color (0.5f, 0.5f, 0.5f); });
		}
		Add<A_LocalizedText> (Label ("LabelSelectBike", menu.bikeScreenScript, "SELECT BIKE").gameObject);
		Add<A_LocalizedText> (Label ("LabelPlay", menu.stageScreenScript, "PLAY").gameObject, l => l.fitFontSize = true);
		Add<A_LocalizedText> (Label ("LabelBack", menu.upgradeScreenScript, "BACK").gameObject, l => l.fitFontSize = true);
		((RectTransform)GameObject.Find ("LabelBack").transform).sizeDelta = new Vector2 (20, 30);

		Add<FyberManager> (Obj ("FyberManager"));
		Add<GooglePGames> (Obj ("GooglePGames"));
		Add<AppleGameCenter> (Obj ("AppleGameCenter"));
		Add<iOsAchievements> (Obj ("iOsAchievements"));
		Add<SocialController> (Obj ("SocialController"));
		Add<PushNotificationSystem> (Obj ("PushNotificationSystem"));
		Wire ();
	}

	static void BuildGameRunning ()
	{
		GameObject controller = Obj ("WorldController");
		WorldController world = Add<WorldController> (controller);
		Add<BikeControls> (controller);
		world.ghost = Obj ("ghost", null, false);
		world.ghostText = Obj ("ghostText", world.ghost);
		Add<TextMesh> (world.ghostText);
		world.opponentPosText = Label ("opponentPosText", null, string.Empty).gameObject;
		world.opponentPosText.SetActive (false);
		world.finishScreen = Obj ("FinishScreen", null, false);
		Add<FinishScreen> (world.finishScreen, f => f.worldControllerObject = controller);

		Add<SelectBikeScript> (Obj ("SelectBikeScript"));
		SelectStageType stageType = Add<SelectStageType> (Obj ("SelectStageType"));
		stageType.stageObjects = Obj ("stageObjects");
		stageType.specialStages = Obj ("specialStages");
		for (int n = 1; n <= 7; n++) {
			int part = n;
			GameObject collider = Obj ("terrainCollider" + n, stageType.stageObjects);
			Add<CreateTerrainCollider> (collider, c => c.stageNumber = part);
			Add<DetectCollision> (collider);
			GameObject terrain = Obj ("terrainTextures" + n, stageType.stageObjects);
			Add<MeshFilter> (terrain);
			Add<MeshRenderer> (terrain);
			Add<TerrainTextures> (terrain, t => t.stageNumber = part);
			GameObject grass = Obj ("grassTextures" + n, stageType.stageObjects);
			Add<MeshFilter> (grass);
			Add<MeshRenderer> (grass);
			Add<GrassTextures> (grass, g => g.stageNumber = part);
			if (n >= 5) {
				typeof (SelectStageType).GetField ("terrainCollider" + n).SetValue (stageType, collider);
				typeof (SelectStageType).GetField ("terrainTextures" + n).SetValue (stageType, terrain);
				typeof (SelectStageType).GetField ("grassTextures" + n).SetValue (stageType, grass);
			}
		}
		Add<Decorations> (Obj ("Decorations", stageType.stageObjects));
		Add<CreateSpecialStage> (Obj ("CreateSpecialStage", stageType.specialStages));

		GameObject camera = Obj ("Main Camera");
		Camera mainCamera = Add<Camera> (camera);
		MoveCamera move = Add<MoveCamera> (camera, m => m.worldController = controller);
		move.backGround = Obj ("backGround");
		Add<BackGround> (camera, b => { b.mainCamera = mainCamera; b.ground = move.backGround; });
		// The scrolling tiles are the ones GroundSelect gives the stage's art.
		GroundSelect groundSelect = Add<GroundSelect> (Obj ("GroundSelect"));
		groundSelect.groundObjects = new GameObject[6];
		groundSelect.skyObjects = new GameObject[6];
		for (int i = 0; i < 6; i++)
			foreach (string art in new[] { "ground", "sky" }) {
				GameObject tile = Obj (art + (i + 1), move.backGround);
				Add<SpriteRenderer> (tile);
				typeof (MoveCamera).GetField (art + (i + 1)).SetValue (move, tile);
				(art == "ground" ? groundSelect.groundObjects : groundSelect.skyObjects) [i] = tile;
			}
		Add<SelectClothesScript> (Obj ("SelectClothesScript"));
		Add<GooglePGames> (Obj ("GooglePGames"));
		Add<AppleGameCenter> (Obj ("AppleGameCenter"));
		Add<BlackText> (Label ("RideLabel", null, "WHEELIE").gameObject);
		Add<DrawMesh> (Add<MeshFilter> (Obj ("DrawMesh")).gameObject, d => { d.width = 40; d.height = 20; });
		Add<DrawMeshDev> (Add<MeshFilter> (Obj ("DrawMeshDev")).gameObject);
		Wire ();
	}

	// A bike prefab: its parts carry the names and tags the ride's code looks up.
	static GameObject BuildBike (string name)
	{
		GameObject bike = Host.Prefab (Obj (name));
		GameObject trunk = Obj ("trunk", bike);
		trunk.tag = "Player";
		Add<Rigidbody2D> (trunk);
		Add<WheelJoint2D> (trunk);
		Add<WheelJoint2D> (trunk);
		Add<DetectDamage> (trunk);
		Add<CoinDetector> (trunk);
		foreach (string wheel in new[] { "Frontwheel", "Rearwheel" }) {
			GameObject go = Obj (wheel.ToLowerInvariant (), bike);
			go.tag = wheel;
			Add<Rigidbody2D> (go);
			Add<Collider2D> (go, c => c.sharedMaterial = wheelMaterial);
		}
		Obj ("head", trunk).tag = "Head";
		foreach (string part in new[] { "shirtBody", "shirtUpperArm", "shirtArm", "pantsBody", "pantsThigh", "pantsLeg", "shoes", "hat" })
			Add<SpriteRenderer> (Obj (part, trunk));
		Add<ParticleSystem> (Obj ("Smoke Particle System", bike));
		return bike;
	}
}
