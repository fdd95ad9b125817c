/*
 * Builds and drives a popup that lists, for each unlocked room, which collection items the player
 * has gathered, and pages between those rooms with a slide animation. Init fills the room list
 * once from the configuration. Show then picks a starting room, and InitContent rebuilds the item
 * grid, the room character and the badge toggles from the user state. The arrow handlers move a
 * wrapping room index, and AnimateAndUpdate swaps the content while the panel is off screen. When
 * Show highlights an item and the room counts as complete, HighlightAllItems runs as a coroutine
 * that bounces the items and flies the new badge onto the character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class CollectionsPopupView : View
{
    /// <summary>
    /// The numeric values match the upgrade level from userState.GetCollectionUpgradeLevel, which
    /// SetBadge and HighlightAllItems compare against.
    /// </summary>
    public enum Badge
    {
        None = 0,
        Bronze = 1,
        Silver = 2,
        Gold = 3
    }

    /// <summary>
    /// The backing field starts as an empty lambda, so invoking it never needs a null check, even
    /// with no subscribers.
    /// </summary>
    private event Action _onClose = () => {};
    public event Action onClose
    {
        add { this._onClose = (Action) Delegate.Combine(this._onClose, value); }
        remove { this._onClose = (Action) Delegate.Remove(this._onClose, value); }
    }

    private event Action _onCollectionCompleted = () => {};
    public event Action onCollectionCompleted
    {
        add { this._onCollectionCompleted = (Action) Delegate.Combine(this._onCollectionCompleted, value); }
        remove { this._onCollectionCompleted = (Action) Delegate.Remove(this._onCollectionCompleted, value); }
    }

    [Inject]
    public UserState userState { get; set; }

    [Inject]
    public Configuration configuration { get; set; }

    [Inject]
    public HiddenObjects hiddenObjects { get; set; }

    [Inject]
    public Localization localization { get; set; }

    public Toggle bronzeBadge;
    public GameObject bronzeAnimation;
    public Toggle silverBadge;
    public GameObject silverAnimation;
    public Toggle goldBadge;
    public GameObject goldAnimation;
    public GameObject silverFrame;
    public GameObject goldFrame;
    public GameObject row1;
    public GameObject row2;
    public SkeletonGraphic staffGuy;
    public GameObject content;
    public GameObject main;
    public GameObject levelUpCharacterShine;

    public List<SpecialCharacterContainer> specialCharacters;

    /// <summary>
    /// Holds the ids of unlocked rooms that have a collection, in the enumeration order of the
    /// collections dictionary. _currentRoomIndex indexes into it.
    /// </summary>
    private List<string> _rooms = new List<string>();
    private int _currentRoomIndex;

    public void Init()
    {
        content.SetActive(false);
        Dictionary<string, RoomData> rooms = configuration.hiddenObject.rooms;

        // A room is kept only if it has a collection entry and also a rooms entry marked unlocked.
        foreach (string roomId in configuration.hiddenObject.collections.Keys)
        {
            if (rooms.ContainsKey(roomId) && rooms[roomId].unlocked)
            {
                _rooms.Add(roomId);
            }
        }
    }

    public void Show(bool highlightItem = false)
    {
        content.SetActive(true);
        staffGuy.Skeleton.flipX = true;
        ClearItems();

        // Show resets the index on every opening, so paging from an earlier opening is not kept.
        _currentRoomIndex = 0;

        if (highlightItem)
        {
            // Opens on the room of the current hidden object and passes its id so that InitContent
            // can highlight it and check for completion.
            _currentRoomIndex = _rooms.IndexOf(hiddenObjects.currentItem.roomId);
            InitContent(hiddenObjects.currentItem.id);
        }
        else
        {
            // Without a highlight, the popup opens on the first room, as reset above.
            InitContent();
        }
    }

    // ui events

    public void OnArrowLeft()
    {
        Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
        _currentRoomIndex -= 1;
        // Wraps backwards. With 4 rooms, stepping left from index 0 gives -1, which becomes 3.
        _currentRoomIndex = _currentRoomIndex != -1 ? _currentRoomIndex : _rooms.Count - 1;
        AnimateAndUpdate(false);
    }

    public void OnArrowRight()
    {
        Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
        _currentRoomIndex += 1;
        // Wraps forwards. With 4 rooms, index 3 plus 1 is 4, and 4 % 4 gives 0.
        _currentRoomIndex %= _rooms.Count;
        AnimateAndUpdate(true);
    }

    public void OnClose()
    {
        Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
        content.SetActive(false);
        StopAllCoroutines();
        _onClose();
    }

    // animation

    private void AnimateAndUpdate(bool animateToRightSide)
    {
        // Stops a completion coroutine that is still running before the content it animates is
        // destroyed.
        StopAllCoroutines();
        staffGuy.AnimationState.SetAnimation(0, "blink", false);
        ShowIdleAnimation();

        int direction = animateToRightSide ? 1 : -1;

        // Slides the panel 2000 units off the side it moves toward, then puts it on the opposite
        // side. It rebuilds the items there, waits 0.1s and slides it back to 0, so the swap
        // happens off screen. InitContent is called without a highlight, so paging never starts
        // the completion animation.
        DOTween.Sequence()
            .Append(main.transform.DOLocalMoveX(2000*direction, 0.3f).SetEase(Ease.InCubic))
            .AppendCallback(() =>
            {
                main.transform.localPosition = new Vector3(-2000*direction, 0, 0);
                ClearItems();
                InitContent();
            })
            .AppendInterval(0.1f)
            .AppendCallback(() => { main.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutCubic); });
    }

    // show roomItems

    private void ClearItems()
    {
        // Collects the items from both rows before destroying any of them. Unity's Destroy takes
        // effect at the end of the frame.
        List<CollectionItem> items = new List<CollectionItem>();
        items.AddRange(row1.GetComponentsInChildren<CollectionItem>());
        items.AddRange(row2.GetComponentsInChildren<CollectionItem>());

        foreach (CollectionItem item in items)
        {
            Destroy(item.gameObject);
        }
    }

    private void InitContent(string highlightItem = "")
    {
        string roomId = _rooms[_currentRoomIndex];

        SetupCharacterSkin(roomId);
        ShowIdleAnimation();
        levelUpCharacterShine.SetActive(false);

        List<string> roomItems = configuration.hiddenObject.collections[roomId];

        int activeItemsCount = 0;

        for (int i = 0; i < roomItems.Count; i++)
        {
            bool isItemActive = IsItemActive(roomItems[i], roomId);
            // A new item is created for every entry on each rebuild, so ClearItems must run first
            // or the rows would collect duplicates.
            GameObject collectionItem = SetupItem(roomItems[i], isItemActive);

            if (roomItems[i] == highlightItem)
            {
                staffGuy.AnimationState.SetAnimation(0, "cheer", false);
                collectionItem.GetComponent<CollectionItem>().Highlight();
            }

            // The first three items go in row1 and the rest in row2. With 5 items, indexes 0 to 2
            // are in row1 and 3 to 4 are in row2.
            collectionItem.transform.SetParent(i >= 3 ? row2.transform : row1.transform);

            if (isItemActive)
            {
                activeItemsCount++;
            }
        }

        int badgeState = userState.GetCollectionUpgradeLevel(roomId);

        // Completion plays only when an item id was passed in, which happens only when Show is
        // called with highlightItem. Otherwise the badges are simply set to the stored level.
        if (isCollectionComplete(badgeState, activeItemsCount) && highlightItem != string.Empty)
        {
            Singleton.Get<AudioService>().PlayEffect(AudioId.UICollectionComplete);
            CollectionCompleteAnimation();
            _onCollectionCompleted();
        }
        else
        {
            SetBadge(badgeState);
        }
    }

    private void SetupCharacterSkin(string roomId)
    {
        string staffSkin = configuration.hiddenObject.rooms[roomId].characterSkin;

        // Exactly one matching special container replaces the staff character. With zero or
        // several matches, the code falls back to the skinned staff character.
        List<SpecialCharacterContainer> specialCharacterObjects = specialCharacters.FindAll(obj => obj.id == roomId.ToString());

        if (specialCharacterObjects.Count == 1)
        {
            staffGuy.gameObject.SetActive(false);

            foreach (SpecialCharacterContainer characterObj in specialCharacters)
            {
                characterObj.gameObject.SetActive(characterObj.id == roomId.ToString());
            }
        }
        else
        {
            specialCharacters.ForEach(obj => obj.gameObject.SetActive(false));
            staffGuy.gameObject.SetActive(true);

            CharacterHelmetId helmetId = CharacterHelmetId.Default;

            List<UserState.Collection> collections = userState.collections.FindAll(obj => obj.id == roomId);

            // The helmet comes from the user's collection for this room only when exactly one
            // entry matches. Otherwise it stays Default.
            if (collections.Count == 1)
            {
                helmetId = collections[0].GetHelmetId();
            }

            // The skeleton is reinitialised before the skin is applied. After the skin is set,
            // SetToSetupPose and Apply make the new attachments show at once.
            staffGuy.Initialize(true);

            Spine.Skeleton skeleton = staffGuy.Skeleton;
            CharacterSkinData data = new CharacterSkinData
            {
                character = staffSkin,
                uniform = localization.uniformId,
                helmet = helmetId
            };

            SpineSkineUtils.SetStaffSkin(skeleton, data);

            skeleton.SetToSetupPose();
            staffGuy.AnimationState.Apply(skeleton);
        }
    }

    private GameObject SetupItem(string id, bool isActive)
    {
        // Each call loads the prefab from Resources and instantiates a fresh copy.
        GameObject item = Instantiate(Resources.Load("Prefabs/CollectionItem")) as GameObject;
        item.GetComponent<CollectionItem>().SetItem(id);
        item.GetComponent<CollectionItem>().IsActive = isActive;

        // Items marked Large get their background shrunk to 0.8 scale.
        if (configuration.hiddenObject.items[id].size == HiddenObjectSizeId.Large)
        {
            item.GetComponent<CollectionItem>().background.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        return item;
    }

    private bool isCollectionComplete(int badgeState, int activeItems)
    {
        // True only when the room has an upgrade level above zero and none of its items counts as
        // collected.
        return badgeState > 0 && activeItems == 0;
    }

    private void SetBadge(int badgeState)
    {
        // The toggles cascade downward. Level 3 turns on gold, silver, bronze and both frames.
        // Level 2 turns on silver, bronze and the silver frame. Level 1 turns on bronze only.
        // Level 0 turns all of them off.
        goldBadge.isOn = badgeState == (int) Badge.Gold;
        goldFrame.SetActive(goldBadge.isOn);
        silverBadge.isOn = goldBadge.isOn || badgeState == (int)Badge.Silver;
        silverFrame.SetActive(silverBadge.isOn);
        bronzeBadge.isOn = silverBadge.isOn || badgeState == (int) Badge.Bronze;
    }

    private bool IsItemActive(string itemId, string roomId)
    {
        // The first collection with this room id decides. If the room has no collection entry, the
        // item counts as not collected.
        foreach (UserState.Collection collection in userState.collections)
        {
            if (collection.id == roomId)
            {
                return collection.collectedItems.Contains(itemId);
            }
        }

        return false;
    }

    // animation

    private void ShowIdleAnimation()
    {
        // Queues a looping blink. Each time a loop completes, Spine raises Complete and
        // SecondIdleAnimation gets a chance to add an idle.
        staffGuy.AnimationState.AddAnimation(0, "blink", true, 0).Complete += (x =>
        {
            SecondIdleAnimation();
        });
    }

    private void SecondIdleAnimation()
    {
        // Random.Range with integers returns 0 to 9, so only 8 or 9 pass, a 2-in-10 chance. After
        // the idle finishes, ShowIdleAnimation queues another blink.
        if (UnityEngine.Random.Range(0, 10) > 7)
        {
            staffGuy.AnimationState.AddAnimation(0, "idle", false, 0).Complete += (x =>
            {
                ShowIdleAnimation();
            });
        }
    }

    private void CollectionCompleteAnimation()
    {
        StartCoroutine(HighlightAllItems());
    }

    private IEnumerator HighlightAllItems()
    {
        // The grid is rebuilt with every item shown as collected, whatever the user state says.
        ClearItems();

        string roomId = _rooms[_currentRoomIndex];
        int badgeState = userState.GetCollectionUpgradeLevel(roomId);

        GameObject targetBadgeImage = null;
        Toggle targetBadge = null;

        switch (badgeState)
        {
            case (int) Badge.Bronze:
                targetBadgeImage = bronzeAnimation;
                targetBadge = bronzeBadge;
                break;

            case (int) Badge.Silver:
                targetBadgeImage = silverAnimation;
                targetBadge = silverBadge;
                // Lower badges are switched on at once. Only the target badge waits until the
                // items have bounced.
                bronzeBadge.isOn = true;
                break;

            case (int) Badge.Gold:
                targetBadgeImage = goldAnimation;
                targetBadge = goldBadge;
                bronzeBadge.isOn = true;
                silverBadge.isOn = true;
                break;
        }

        List<string> roomItems = configuration.hiddenObject.collections[roomId];
        List<CollectionItem> collectionItems = new List<CollectionItem>();

        for (int i = 0; i < roomItems.Count; i++)
        {
            GameObject collectionItemObject = SetupItem(roomItems[i], true);
            collectionItemObject.transform.SetParent(i >= 3 ? row2.transform : row1.transform);
            collectionItems.Add(collectionItemObject.GetComponent<CollectionItem>());
        }

        // The items bounce 0.2s apart, then there is a 0.5s pause. With 6 items, the badge flight
        // starts about 1.7s after the coroutine begins.
        foreach (CollectionItem collectionItem in collectionItems)
        {
            collectionItem.Bounce();
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.5f);

        targetBadge.isOn = true;

        Vector3 originalPosition = targetBadgeImage.transform.position;
        Vector3 screenCenter = new Vector3(Screen.width/2, Screen.height/2, 0);
        Vector3 staffGuyCenter = new Vector3(staffGuy.transform.position.x, staffGuy.transform.position.y + 300, 0);

        DG.Tweening.Sequence sequence = DOTween.Sequence();

        // The badge image appears at screen centre at 1.5 scale and fades in over 1s. Over 0.5s it
        // moves to 300 units above the character while shrinking to 0.5. The character then plays
        // its new-helmet and looping level-up animations, the image returns to its original place
        // and scale, and the shine appears 3.5s later.
        sequence
            .AppendCallback(() =>
            {
                targetBadgeImage.transform.position = screenCenter;
                targetBadgeImage.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
            })
            .Append(targetBadgeImage.GetComponent<Image>().DOFade(0, 1).From())
            .Append(targetBadgeImage.transform.DOMove(staffGuyCenter, 0.5f))
            .Join(targetBadgeImage.transform.DOScale(0.5f, 0.5f))
            .AppendCallback(() =>
            {
                staffGuy.AnimationState.SetAnimation(0, "helmet-new", false);
                staffGuy.AnimationState.AddAnimation(0, "popup-level-up", true, 0);

                targetBadgeImage.transform.position = originalPosition;
                targetBadgeImage.transform.localScale = Vector3.one;

                SetBadge(badgeState);
            })
            .AppendInterval(3.5f)
            .AppendCallback(() => {levelUpCharacterShine.SetActive(true); });
    }
}
