/*
 * Static helpers used across widgets. They set sprites and textures, add marks and guide hands
 * under a target, and find the current achievement mission. They also show UI effects, create
 * transforms, labels and 3D models, and place objects relative to the player on screen. The
 * atlases, label colours and achievement widget names come from one config asset loaded from
 * Resources/Configs on first access through Instance. jumpWidget tells KNGUIController.Start which
 * widget to open when the main scene loads; JumpToMain sets it before loading that scene.
 */
using UnityEngine;

/// <summary>
/// UI helpers shared by the widgets: resource paths, icons, marks and guide hands, FX, 3D models and the way back to the menu.
/// </summary>
public class KNGUIUtils : MonoBehaviour {
    public static string FXPath = "Prefabs/Fx/Fx_UI/";
    public static string UISoundPath = "Sounds/UI/";
    public static string TexturePath = "Textures/UI/texture/";
    public static string MainScene = "main";
    /// <summary>
    /// KNGUIController.Start opens this widget and then sets it back to "KIndexWidget".
    /// </summary>
    public static string jumpWidget = "KIndexWidget";

    private static KNGUIUtils _instance;

    public UIAtlas globalAtlas;
    public UIAtlas bonusTimeAtlas;
    public Color[] labelStyles;
    public string[] achievementWidgets;

    public static KNGUIUtils Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<KNGUIUtils>("Configs/KNGUIUtils");
            }
            return _instance;
        }
    }

    #region Sprites and textures
    /// <summary>
    /// MakePixelPerfect runs after the sprite name is set, so the size follows the new sprite.
    /// </summary>
    public static void SetIcon(ref UISprite sprite, string iconName, bool pixelPerfect = false) {
        sprite.spriteName = iconName;
        if (pixelPerfect) {
            sprite.MakePixelPerfect();
        }
    }

    public static void SetRarity(ref UISprite sprite, string rarity) {
        sprite.spriteName = "rarity_" + rarity;
    }

    /// <summary>
    /// The atlas is set before the name, so the name is looked up in the new atlas.
    /// </summary>
    public static void SetSprite(ref UISprite sprite, string spriteName, bool pixelPerfect, UIAtlas atlas) {
        sprite.atlas = atlas;
        SetIcon(ref sprite, spriteName, pixelPerfect);
    }

    public static void SetTexture(ref UITexture texture, string textureName, bool pixelPerfect) {
        texture.mainTexture = Resources.Load<Texture>(TexturePath + textureName);
        if (pixelPerfect) {
            texture.MakePixelPerfect();
        }
    }

    public static UISprite AddSprite(GameObject parent, UIAtlas atlas, string spriteName) {
        // GetComponentInChildren also checks the parent itself, so the first widget found there or
        // below sets the depth.
        UIWidget widget = parent.GetComponentInChildren<UIWidget>();
        UISprite sprite = CreateTransform(parent.transform, spriteName).gameObject.AddComponent<UISprite>();
        if (widget != null) {
            // One above that widget's depth, so the new sprite draws over it.
            sprite.depth = widget.depth + 1;
        }
        SetSprite(ref sprite, spriteName, true, atlas);
        return sprite;
    }

    /// <summary>
    /// First shop player with that id; an empty string when none matches.
    /// </summary>
    public static string GetIconByPlayerId(int playerId) {
        foreach (KShopPlayer player in KShop.Instance.GetPlayers()) {
            if (player.id == playerId) {
                return player.iconName;
            }
        }
        return string.Empty;
    }

    public static string GetSkillIconByName(string playerName) {
        // The name must belong to a KCharacterPropertyItem; otherwise the as cast gives null.
        KCharacterPropertyItem player = KPurchasingItemManager.Instance.GetPurchasingItemByName(playerName) as KCharacterPropertyItem;
        switch (player.GetPlayerSkillType()) {
            case KSkillItem.playerSkillType.ReleaseBlackDog:
                return "releaseDog";
            case KSkillItem.playerSkillType.Skateboard:
                return "skateboard";
            case KSkillItem.playerSkillType.SummonCar:
                return "summonCar";
            case KSkillItem.playerSkillType.AddCoin:
                return "addCoin";
            case KSkillItem.playerSkillType.GuardianBasketBall:
                return "basketBall";
            case KSkillItem.playerSkillType.MagenetWhenRecover:
                return "magnet";
            case KSkillItem.playerSkillType.DevilRocket:
                return "devilRocket";
            case KSkillItem.playerSkillType.SpeedupAndSpring:
                return "speedupAndSpring";
            case KSkillItem.playerSkillType.SpeedupPackage:
                // SpeedupPackage shares the "DoubleJump" icon name.
                return "DoubleJump";
            case KSkillItem.playerSkillType.CrazyShoot:
                return "CrazyShoot";
            case KSkillItem.playerSkillType.FreezeObstacle:
                return "FreezeObstacle";
            case KSkillItem.playerSkillType.Telesport:
                return "Telesport";
            case KSkillItem.playerSkillType.SecondLife:
                return "dadRevive";
        }
        // None, and any skill not listed above, gets an empty name.
        return string.Empty;
    }

    public static string RGB2RichText(string text, int r, int g, int b) {
        // Wraps text in an NGUI colour tag: r 255, g 128, b 0 gives "[ff8000]text[-]". Values
        // above 255 give more than two hex digits.
        return "[" + r.ToString("x2") + g.ToString("x2") + b.ToString("x2") + "]" + text + "[-]";
    }
    #endregion

    #region Marks and guides
    public static GameObject AddExclamationMark(GameObject target, float x, float y, float z = 0f, float angle = 0f) {
        return AddMark(target, "mark", new Vector3(x, y, z), angle);
    }

    public static GameObject AddNewMark(GameObject target, float x, float y) {
        return AddMark(target, "new", new Vector3(x, y, 0f), 0f);
    }

    public static GameObject AddHand(GameObject target, int x, int y, int width, int height, int angle) {
        GameObject hand = AddMark(target, "hand", new Vector3(x, y, 0f), angle);
        UISprite sprite = hand.GetComponent<UISprite>();
        sprite.width = width;
        sprite.height = height;
        return hand;
    }

    public static void AddForceGuide(GameObject target, GameObject button, float x, float y, UIEventListener.VoidDelegate clickAction) {
        AddExclamationMark(target, x, y);
        // The hand goes to (x, −y) while the mark sits at (x, y), at a fixed 90×113 size. Only the
        // hand gets the click handler.
        GameObject hand = AddHand(target, (int)x, (int)-y, 90, 113, 0);
        UIEventListener.Get(hand).onClick += clickAction;
    }

    private static GameObject AddMark(GameObject target, string spriteName, Vector3 pos, float angle) {
        // Every mark is a global-atlas sprite, pixel-perfect and one depth above the target's
        // first widget.
        UISprite sprite = AddSprite(target, Instance.globalAtlas, spriteName);
        sprite.transform.localPosition = pos;
        sprite.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        return sprite.gameObject;
    }
    #endregion

    #region Missions
    public static KMission GetCurrMission() {
        // The first mission in list order that is in the achievement category and not yet
        // rewarded.
        return KMissionManager.Instance.missions.Find(m => m.category == KMissionManager.achievementCategory && !m.rewarded);
    }

    public static int GetAchID() {
        KMission mission = GetCurrMission();
        // int.MaxValue stands for no open achievement mission.
        return mission == null ? int.MaxValue : mission.id;
    }

    public static string GetAchWidget2() {
        KMission mission = GetCurrMission();
        // The mission id indexes achievementWidgets; null when no mission is open or the id is
        // past the array.
        return mission == null || mission.id >= Instance.achievementWidgets.Length ? null : Instance.achievementWidgets[mission.id];
    }
    #endregion

    #region FX
    public static void ShowFX(Transform parent, string fxName, UIWidget widget = null, bool restart = false) {
        // Reuses a child with the effect's name, so repeated calls do not stack copies.
        Transform fx = parent.Find(fxName);
        if (fx == null) {
            fx = TransformUtils.Instantiate(Resources.Load(FXPath + fxName) as GameObject, parent).transform;
            fx.name = fxName;
        } else if (restart) {
            // Deactivating before the SetActive(true) below makes the effect's OnEnable run again,
            // restarting it.
            fx.gameObject.SetActive(false);
        }
        fx.gameObject.SetActive(true);
        if (widget != null) {
            RefreshRQByWidget(widget, RenderQueueModifier.RenderType.FRONT, fx.gameObject);
        }
    }

    public static void RefreshRQByWidget(UIWidget widget, RenderQueueModifier.RenderType type, GameObject fx) {
        // Adds the modifier only once per effect object; later calls just retarget it.
        RenderQueueModifier modifier = fx.GetComponent<RenderQueueModifier>();
        if (modifier == null) {
            modifier = fx.AddComponent<RenderQueueModifier>();
        }
        modifier.target = widget;
        modifier.type = type;
    }
    #endregion

    #region Objects
    public static void DestroyChildren(Transform parent) {
        foreach (Transform child in parent) {
            // Destroy is deferred to the end of the frame, so removing children while looping over
            // them does not break the loop.
            Destroy(child.gameObject);
        }
    }

    public static Transform CreateTransform(Transform parent, string name) {
        Transform t = new GameObject(name).transform;
        t.parent = parent;
        // Resetting the local values puts the new object exactly at the parent's origin with no
        // rotation or scale change.
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return t;
    }

    public static UISprite CreateSpriteFromPlayer(UIAnchor.Side side, Transform parent) {
        Transform t = CreateTransform(parent, "sprite");
        t.localPosition = PlayerPositionFrom(side);
        return t.gameObject.AddComponent<UISprite>();
    }

    public static GameObject CreateGameObjectFromPlayer(UIAnchor.Side side, Transform parent, string name, UIFont font) {
        Transform t = CreateTransform(parent, name);
        t.localPosition = PlayerPositionFrom(side);
        t.gameObject.AddComponent<UILabel>().bitmapFont = font;
        return t.gameObject;
    }

    private static Vector3 PlayerPositionFrom(UIAnchor.Side side) {
        // The player's screen position in pixels, taken relative to the chosen side's anchor point
        // on the screen.
        Vector3 p = Camera.main.WorldToScreenPoint(KPlayer.Instance.transform.position);
        float x = 0f, y = 0f;
        switch (side) {
            case UIAnchor.Side.Top:
            case UIAnchor.Side.Center:
            case UIAnchor.Side.Bottom:
                x = Screen.width / 2f;
                break;
            case UIAnchor.Side.TopRight:
            case UIAnchor.Side.Right:
            case UIAnchor.Side.BottomRight:
                x = Screen.width;
                break;
        }
        switch (side) {
            case UIAnchor.Side.Left:
            case UIAnchor.Side.Center:
            case UIAnchor.Side.Right:
                y = Screen.height / 2f;
                break;
            case UIAnchor.Side.TopLeft:
            case UIAnchor.Side.Top:
            case UIAnchor.Side.TopRight:
                y = Screen.height;
                break;
        }
        // On a 1280×720 screen with the player at (800, 300): Center gives (160, −60), TopLeft
        // gives (800, −420), BottomLeft gives (800, 300).
        return new Vector3(p.x - x, p.y - y, 0f);
    }

    public Transform CreateModel(GameObject model, Vector3 pos, Vector3 euler, Vector3 scale, Transform parent, string layer) {
        Transform t = TransformUtils.Instantiate(model, parent).transform;
        t.localPosition = pos;
        t.localEulerAngles = euler;
        t.localScale = scale;
        int layerIndex = LayerMask.NameToLayer(layer);
        // The true flag includes inactive children, and the list includes the root itself, so the
        // whole model takes the layer.
        foreach (Transform child in t.GetComponentsInChildren<Transform>(true)) {
            child.gameObject.layer = layerIndex;
        }
        return t;
    }

    public void JumpToMain(string widgetName) {
        // Static, so the value survives the scene load and the new controller's Start opens it.
        jumpWidget = widgetName;
        Application.LoadLevel(MainScene);
    }
    #endregion
}
