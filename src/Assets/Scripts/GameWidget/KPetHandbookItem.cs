/*
 * One row of the pet handbook holding three slots. OnEnable allocates the three-element itemArr,
 * InitItem fills slot index from children named by that index and ties it to pet petIndex, and
 * RefreshItem styles a slot as locked or unlocked. Each slot's click goes to
 * KPetHandbookWidget.Instance.ClickPet, so that instance has to exist when InitItem runs.
 */
using UnityEngine;

//宠物图鉴展示
public class KPetHandbookItem : KNGUIWidget
{
    public class Item
    {
        public int index;
        public int indexInItem;
        public UILabel lineageLabel;
        public UISprite levelIcon;
        public KNGUILabel nameLabel;
        public KNGUILabel contentLabel;
        public GameObject go;
        public GameObject bg;
        public GameObject bg1;
        public UISprite icon;
    }

    public Item[] itemArr;

    /// <summary>
    /// Label style indices applied by RefreshItem; since they are public static, a change affects
    /// every row.
    /// </summary>
    public static int UnlockedNameLS = 33;
    public static int UnlockedContentLS = 34;
    public static int LockedNameLS = 35;
    public static int LockedContentLS = 36;

    // 打开界面
    public void Open(int index)
    {
        base.Open();
    }

    public void InitItem(int index, int petIndex)
    {
        // index has to be 0, 1 or 2 for the array from OnEnable; children are found as "index",
        // "index/numbg", "index/bg", "index/bg1" and "index/icon", labels as "nameLabel" or
        // "contentLabel" plus the index.
        itemArr[index] = new Item();
        itemArr[index].indexInItem = petIndex;
        itemArr[index].levelIcon = transform.Find(index.ToString() + "/numbg").GetComponent<UISprite>();
        itemArr[index].nameLabel = GetGOById("nameLabel" + index.ToString()).GetComponent<KNGUILabel>();
        itemArr[index].contentLabel = GetGOById("contentLabel" + index.ToString()).GetComponent<KNGUILabel>();
        itemArr[index].go = transform.Find(index.ToString()).gameObject;
        UIEventListener.Get(itemArr[index].go).onClick += KPetHandbookWidget.Instance.ClickPet;
        // UIDragScrollView lets drags that start on the slot scroll the surrounding view.
        itemArr[index].go.AddComponent<UIDragScrollView>();
        itemArr[index].bg = transform.Find(index.ToString() + "/bg").gameObject;
        itemArr[index].bg1 = transform.Find(index.ToString() + "/bg1").gameObject;
        itemArr[index].icon = transform.Find(index.ToString() + "/icon").GetComponent<UISprite>();
        // Renames the slot to the pet index, for example slot 1 showing pet 7 becomes "7", so the
        // lookups by index name above have to happen before this.
        itemArr[index].go.name = petIndex.ToString();
    }

    public void RefreshItem(int index, bool lockFlag)
    {
        if (lockFlag)
        {
            itemArr[index].nameLabel.styleIndex = LockedNameLS;
            itemArr[index].nameLabel.Refresh();
            itemArr[index].contentLabel.styleIndex = LockedContentLS;
            itemArr[index].contentLabel.Refresh();

            // A zero duration sets the alpha at once: half opacity when locked, full when
            // unlocked.
            TweenAlpha.Begin(itemArr[index].go, 0, 0.5f);
            TweenAlpha.Begin(itemArr[index].levelIcon.gameObject, 0, 0.5f);
            TweenAlpha.Begin(itemArr[index].nameLabel.gameObject, 0, 0.5f);
            TweenAlpha.Begin(itemArr[index].icon.gameObject, 0, 0.5f);
            TweenAlpha.Begin(itemArr[index].contentLabel.gameObject, 0, 0.5f);
        }
        else
        {
            itemArr[index].nameLabel.styleIndex = UnlockedNameLS;
            itemArr[index].nameLabel.Refresh();
            itemArr[index].contentLabel.styleIndex = UnlockedContentLS;
            itemArr[index].contentLabel.Refresh();

            TweenAlpha.Begin(itemArr[index].go, 0, 1f);
            TweenAlpha.Begin(itemArr[index].levelIcon.gameObject, 0, 1f);
            TweenAlpha.Begin(itemArr[index].nameLabel.gameObject, 0, 1f);
            TweenAlpha.Begin(itemArr[index].icon.gameObject, 0, 1f);
            TweenAlpha.Begin(itemArr[index].contentLabel.gameObject, 0, 1f);
        }

        // bg shows for unlocked slots and bg1 for locked ones.
        itemArr[index].bg.SetActive(!lockFlag);
        itemArr[index].bg1.SetActive(lockFlag);
    }

    // 这个方法会在创建时调用
    public override void OnEnable()
    {
        base.OnEnable();

        // Reallocated on every enable, so each slot needs InitItem again afterwards.
        itemArr = new Item[3];
    }
}
