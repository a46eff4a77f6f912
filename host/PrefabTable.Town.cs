// The town's prefabs: the town map with its buildings and houses, the home (inventory, sell,
// fragment and bag pages, the fuse page), the fairy house, the alchemist, the blacksmith, the town
// hall, the pearl and secret shops, their rows and icons, and the over-cap popup of scene Main.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class PrefabTable
    {
        /// <summary>
        /// Deactivates and returns the same object, so it can sit inside other calls, as in
        /// Add(Hidden(x).transform, ...).
        /// </summary>
        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Builds the map, then the house interior, then each building. Home has to run before
        /// bagContainer is replaced, because the field takes the BagContainer that Home adds.
        /// </summary>
        static void TownPanel(TownPanel town)
        {
            GameObject map = town.TownContainer;
            // The map carries a 2D sprite and scrolls inside TownScrollView. The scroll view and
            // every building page sit under Container.
            Add(map.transform, typeof(UI2DSprite));
            Under(town.TownScrollView.gameObject, map.transform);
            Under(town.Container, town.TownScrollView, town.HouseContainer.transform, town.townHall, town.alchemist, town.blacksmith,
                town.fairyHouse, town.pearlShop, town.secretShop, town.home);
            // Four resource spots, each a collider with an Icon, Sparkle and Star chain. The
            // container itself is passed along, so the single ResoruceCollect method tells Farm
            // from Mine by its argument.
            foreach (string building in new[] { "Farm", "Forest", "River", "Mine" })
            {
                GameObject container = Child(map, building + "Container", typeof(BoxCollider));
                Child(Child(Child(container, "Icon", typeof(UISprite)), "Sparkle"), "Star");
                Wire(container, town, "ResoruceCollect", container);
            }
            // Houses 1 to 3 follow the same pattern: House1Container passes itself to HouseEnter.
            for (int i = 1; i <= 3; i++)
            {
                GameObject house = Child(map, "House" + i + "Container", typeof(BoxCollider));
                Wire(house, town, "HouseEnter", house);
            }
            Wire(Child(map, "AlchemistHouseContainer"), town.alchemist, "Show");
            Wire(Child(map, "FairyHouseContainer"), town.fairyHouse, "Show");
            // The map's HomeContainer child is the door to the home. The object the field held is
            // destroyed immediately, and the field then points at the door's transform.
            GameObject homeDoor = Child(map, "HomeContainer");
            Wire(homeDoor, town.home, "Show");
            Object.DestroyImmediate(town.HomeContainer.gameObject);
            town.HomeContainer = homeDoor.transform;
            Under(map, town.SecretShopIcon.transform, town.BlacksmithNewIcon.transform, town.SecretShopNewIcon.transform);
            // All four blacksmith cursors are hidden and put on the map; the first is also wired
            // to open the blacksmith.
            foreach (GameObject cursor in new[] { town.BlacksmithCursor1, town.BlacksmithCursor2, town.BlacksmithCursor3, town.BlacksmithCursor4 })
                Under(map, Hidden(cursor).transform);
            Wire(Child(map, "TownHallContainer"), town.townHall, "Show");
            Wire(Child(map, "BlacksmithContainer"), town.blacksmith, "Show");
            Wire(town.BlacksmithCursor1, town.blacksmith, "Show");
            Wire(Child(map, "PearlShopContainer"), town.pearlShop, "Show");
            Wire(town.SecretShopIcon, town.secretShop, "Show");
            // No NPCs: the field holds an empty array, not null.
            town.NPCArray = new UISprite[0];
            // Each of the four building animations gets a UI2DSprite and two blank frames, then
            // moves onto the map.
            foreach (UI2DSpriteAnimation animation in new[] { town.WellAnimation, town.PearlShopAnimation, town.BlacksmithAnimation, town.AlchemistAnimation })
            {
                Add(animation, typeof(UI2DSprite));
                animation.frames = new[] { Sprite.Create(null, new Rect(), Vector2.zero), Sprite.Create(null, new Rect(), Vector2.zero) };
                Under(map, animation);
            }
            // The fish animate by sprite name, with fish_1 and fish_2 added to their frame lists.
            foreach (UISpriteAnimation fish in new[] { town.Fish1Animation, town.Fish2Animation })
            {
                Add(fish, typeof(UISprite));
                fish.frames.AddRange(new[] { "fish_1", "fish_2" });
                Under(map, fish);
            }
            Add(Hidden(town.MaterialIcon).transform, typeof(UI2DSprite));
            town.PickUpClip = Resources.Load<AudioClip>("Sounds/PickUp");
            // The back-blocking collider starts disabled.
            town.BlockBackCollider.enabled = false;

            // The house interior is hidden. Its result box calls WardrobeResultAccept, and each
            // wardrobe passes itself to WardrobeOpen.
            GameObject inside = Hidden(town.HouseContainer);
            Add(inside.transform, typeof(UIWidget));
            GameObject result = Child(inside, "ResultContainer");
            Child(result, "Label", typeof(UILabel));
            Wire(result, town, "WardrobeResultAccept");
            for (int i = 1; i <= 2; i++)
            {
                GameObject wardrobe = Child(inside, "Wardrobe" + i, typeof(UISprite), typeof(BoxCollider));
                Wire(wardrobe, town, "WardrobeOpen", wardrobe);
            }

            Home(town.home);
            // After Home has added the BagContainer script to home.BagContainer, the town's own
            // bag object is destroyed and the field takes that script, so town and home share one
            // bag container.
            Object.DestroyImmediate(town.bagContainer.gameObject);
            town.bagContainer = town.home.BagContainer.GetComponent<BagContainer>();
            FairyHouse(town.fairyHouse);
            Alchemist(town.alchemist);
            Blacksmith(town.blacksmith);
            // Three buildings share the two-page shape. For the pearl shop, ShopButton calls
            // EnterShop, and ShopGrid with PearlLabel go under its hidden ShopContainer.
            TwoPages(town.townHall, town.townHall.MainContainer, town.townHall.UpgradeContainer, "UpgradeButton", "EnterUpgrade", town.townHall.UpgradeGrid);
            TwoPages(town.pearlShop, town.pearlShop.MainContainer, town.pearlShop.ShopContainer, "ShopButton", "EnterShop", town.pearlShop.ShopGrid, town.pearlShop.PearlLabel);
            SecretShopController secret = town.secretShop;
            TwoPages(secret, secret.MainContainer, secret.ShopContainer, "ShopButton", "EnterShop", secret.ShopGrid);
            // Only the secret shop's list page gets a refresh button.
            Wire(Child(secret.ShopContainer, "RefreshButton"), secret, "Refresh");
        }

        static void Blacksmith(Blacksmith smith)
        {
            // The blacksmith's list page holds the craft tabs and list grid. A second main button
            // opens the enhance list, and the two tab buttons switch between normal and special
            // crafts.
            TwoPages(smith, smith.MainContainer, smith.ListContainer, "CreateButton", "EnterCreateList", smith.CraftTabs.transform, smith.ListGrid);
            Wire(Child(smith.MainContainer, "EnhanceButton"), smith, "EnterEnhanceList");
            Under(smith.CraftTabs, smith.NormalCraftButton);
            Wire(smith.NormalCraftButton.gameObject, smith, "NormalCrafts");
            Wire(Child(smith.CraftTabs, "SpecialCraftButton"), smith, "SpecialCrafts");
            // The create and enhance pages are hidden widgets; each gets its labels and its action
            // button below.
            foreach (GameObject page in new[] { Hidden(smith.CreateContainer), Hidden(smith.EnhanceContainer) })
                Add(page.transform, typeof(UIWidget));
            Under(smith.CreateContainer, smith.NameLabel, smith.CostLabel, smith.ResultLabel, smith.CreateButton);
            Wire(smith.CreateButton.gameObject, smith, "Create");
            Under(smith.EnhanceContainer, smith.EnhanceLabel);
            Wire(Child(smith.EnhanceContainer, "EnhanceButton"), smith, "Enhance");
        }

        // A building's main page with the button to its second page, and the second page's parts.
        static void TwoPages(MonoBehaviour building, GameObject main, GameObject second, string button, string method, params Component[] parts)
        {
            // The main page stays active, the second is hidden while the array is built, and both
            // get a UIWidget. Each part is then moved under the second page.
            foreach (GameObject page in new[] { main, Hidden(second) })
                Add(page.transform, typeof(UIWidget));
            Wire(Child(main, button), building, method);
            Under(second, parts);
        }

        static void Home(Home home)
        {
            Add(home.MainContainer.transform, typeof(UIWidget));
            Under(home.MainContainer, home.SpeechLabel);
            Wire(Child(home.MainContainer, "InventoryButton"), home, "EnterInventory");

            GameObject inventory = Hidden(home.InventoryContainer);
            Add(inventory.transform, typeof(UIWidget));
            GameObject command = Child(inventory, "Command");
            GameObject capacity = Child(command, "CapacityBG");
            // The two labels are renamed before they go under CapacityBG, so the capacity box
            // holds UpperLabel and BottomLabel.
            home.ItemCountLabel.name = "UpperLabel";
            home.SortTypeLabel.name = "BottomLabel";
            Under(capacity, home.ItemCountLabel, home.SortTypeLabel);
            Under(command, home.ButtonSort, home.ButtonSell, home.ButtonFragment, home.ButtonSellCancel.transform, home.ButtonFragmentCancel.transform);
            // The scroll view, bottom bar, sell bar and fragment bar sit under the inventory page,
            // and the scroll view gets a UIPanel of its own.
            Under(inventory, home.InventoryScrollView, home.InventoryBottomBar.transform, home.SellBar.transform, home.FragmentBar.transform);
            Under(home.InventoryScrollView.gameObject, home.InventoryGrid);
            Add(home.InventoryScrollView, typeof(UIPanel));
            Child(home.InventoryBottomBar, "Background", typeof(UIWidget));
            Wire(Child(home.InventoryBottomBar, "ButtonManageBag"), home, "ButtonManageBag");
            Wire(home.ButtonSort.gameObject, home, "OnClickButtonSort");
            Wire(home.ButtonSell.gameObject, home, "OnClickButtonSell");
            Wire(home.ButtonFragment.gameObject, home, "OnClickButtonFragment");
            // Both cancel buttons start hidden while already wired.
            Wire(Hidden(home.ButtonSellCancel), home, "OnClickButtonSellCancel");
            Wire(Hidden(home.ButtonFragmentCancel), home, "OnClickButtonFragmentCancel");
            // The sell bar, hidden, has a commit button with a collider, three labels and an
            // amount slider.
            GameObject sell = Hidden(home.SellBar);
            Wire(Child(sell, "ButtonSellCommit", typeof(BoxCollider)), home, "OnClickButtonSellCommit");
            Child(sell, "TotalZenyLabel", typeof(UILabel));
            Child(sell, "PriceLabel", typeof(UILabel));
            Child(sell, "AmountLabel", typeof(UILabel));
            Child(sell, "AmountScroll", typeof(UISlider));
            // The fragment bar, hidden, has a cost label, a count box with an owned label and
            // progress bar, a commit button calling OnFuseFragment, and a reason label.
            GameObject fragment = Hidden(home.FragmentBar);
            Child(fragment, "CostLabel", typeof(UILabel));
            GameObject count = Child(fragment, "CountContainer");
            Child(count, "OwnedLabel", typeof(UILabel));
            Child(count, "ProgressBar", typeof(UIProgressBar));
            Wire(Child(fragment, "ButtonCommit", typeof(BoxCollider)), home, "OnFuseFragment");
            FuseController fuse = home.fuseController;
            // The fuse page is a hidden widget whose FuseButton calls Fuse.
            Add(Hidden(fuse.gameObject).transform, typeof(UIWidget));
            Wire(Child(fuse.gameObject, "FuseButton"), fuse, "Fuse");
            Child(fragment, "ReasonLabel", typeof(UILabel));

            // The BagContainer script goes on the hidden bag page, and it is the target of the
            // paging, fill and clear buttons below.
            BagContainer bags = (BagContainer)Prefabs.AddFilled(Hidden(home.BagContainer), typeof(BagContainer));
            Add(bags, typeof(UIWidget));
            Under(bags.ScrollView.gameObject, bags.Grid);
            Add(bags.Grid, typeof(UICenterOnChild));
            // Ten bags of five slots make 50 slot objects, Bag1/Slot1 to Bag10/Slot5, each with an
            // image, count and name, and each calling ManageBag. Each bag also gets one Dot with
            // an On child, Dot1 to Dot10.
            for (int i = 1; i <= 10; i++)
            {
                GameObject bag = Child(bags.Grid.gameObject, "Bag" + i);
                for (int j = 1; j <= 5; j++)
                {
                    GameObject slot = Child(bag, "Slot" + j);
                    Child(slot, "Image", typeof(UI2DSprite));
                    Child(slot, "ItemCountLabel", typeof(UILabel));
                    Child(slot, "ItemNameLabel", typeof(UILabel));
                    Wire(slot, home, "ManageBag");
                }
                Child(Child(bags.DotContainer.gameObject, "Dot" + i), "On");
            }
            // The previous and next buttons pass themselves to ChangePage, so one method pages
            // both ways.
            foreach (string page in new[] { "ButtonPrev", "ButtonNext" })
            {
                GameObject button = Child(home.BagContainer, page);
                Wire(button, bags, "ChangePage", button);
            }
            Wire(Child(home.BagContainer, "ButtonFillUp"), bags, "FillUp");
            Wire(Child(home.BagContainer, "ButtonClear"), bags, "ClearAll");
            // ButtonAllItems calls the home, not the bag container.
            Wire(Child(home.BagContainer, "ButtonAllItems"), home, "ButtonAllItems");

            // The older inventory code sits on the same page with the same objects; no button
            // leads to it.
            InventoryController older = inventory.AddComponent<InventoryController>();
            // Its fields point at the objects Home uses, so both scripts share one scroll view,
            // grid, bottom bar, command row and sell bar. Items starts as an empty array, and its
            // bag container is the same one.
            older.ScrollView = home.InventoryScrollView;
            older.Grid = home.InventoryGrid;
            older.BottomBar = home.InventoryBottomBar;
            older.Command = command;
            older.SellBar = home.SellBar;
            older.Items = new GameObject[0];
            older.bagContainer = bags;
        }

        static void FairyHouse(FairyHouse fairy)
        {
            Add(fairy.MainContainer.transform, typeof(UIWidget));
            Under(fairy.MainContainer, fairy.SpeechLabel);
            Wire(Child(fairy.MainContainer, "GiftButton"), fairy, "ShowGiftList");
            Add(Hidden(fairy.GiftListContainer).transform, typeof(UIWidget));
            Under(fairy.GiftListContainer, fairy.Grid);
            GameObject fairies = Hidden(fairy.FairyListContainer);
            Add(fairies.transform, typeof(UIWidget));
            Child(fairies, "HeaderLabel", typeof(UILabel));
            Under(fairies, fairy.BodyContainer);
            // Four places, each a container under BodyContainer with an earring sprite and Heart1
            // to Heart5. Its Button passes the container to Send.
            foreach (string place in new[] { "Farm", "River", "Forest", "Mine" })
            {
                GameObject container = Child(fairy.BodyContainer.gameObject, place + "Container");
                Wire(Child(container, "Button", typeof(BoxCollider)), fairy, "Send", container);
                Child(container, "ImageEarring", typeof(UISprite));
                for (int i = 1; i <= 5; i++)
                    Child(container, "Heart" + i, typeof(UISprite));
            }
            // The result panel is hidden and is itself wired to HideResult. Its result container
            // holds a console with Name and Text labels beside three images.
            Wire(Hidden(fairy.ResultPanel), fairy, "HideResult");
            Under(fairy.ResultPanel, fairy.ResultContainer);
            GameObject console = Child(fairy.ResultContainer.gameObject, "Console");
            Child(console, "Name", typeof(UILabel));
            Child(console, "Text", typeof(UILabel));
            foreach (string image in new[] { "ImageBody", "ImageEmotion", "ImageEarring" })
                Child(fairy.ResultContainer.gameObject, image, typeof(UISprite));
            // The blocker starts hidden.
            Hidden(fairy.Blocker);
        }

        static void Alchemist(Alchemist alchemist)
        {
            // The alchemist's main page stays active, while the list and create pages start
            // hidden.
            foreach (GameObject page in new[] { alchemist.MainContainer, Hidden(alchemist.ListContainer), Hidden(alchemist.CreateContainer) })
                Add(page.transform, typeof(UIWidget));
            // The create button lives inside the main page's ButtonGrid.
            Wire(Child(Child(alchemist.MainContainer, "ButtonGrid"), "CreateButton"), alchemist, "EnterCreateItemList");
            Under(alchemist.ListContainer, alchemist.ListGrid);
            Under(alchemist.CreateContainer, alchemist.NameLabel, alchemist.CostLabel, alchemist.MaterialLabel, alchemist.ResultLabel, alchemist.CreateButton);
            Wire(alchemist.CreateButton.gameObject, alchemist, "Create");
        }

        // The inventory icon (prefab "Item").
        static void ItemIconPrefab(GameObject prefab)
        {
            // The icon comes from AddFilled and then gets a collider and UIDragScrollView, so a
            // drag on it scrolls its view. The selection mark and warning start hidden.
            ItemIcon icon = (ItemIcon)Prefabs.AddFilled(prefab, typeof(ItemIcon));
            Add(icon, typeof(UIDragScrollView), typeof(BoxCollider));
            Hidden(icon.SelectedMark);
            Hidden(icon.WarningLabel.gameObject);
        }

        static void GiftRow(GameObject prefab)
        {
            // A gift row: an image inside ImageContainer, name and description labels, and a
            // clickable button carrying its price label.
            Child(Child(prefab, "ImageContainer"), "Image", typeof(UISprite));
            Child(prefab, "NameLabel", typeof(UILabel));
            Child(prefab, "DescriptionLabel", typeof(UILabel));
            Child(Child(prefab, "Button", typeof(BoxCollider), typeof(UIButton), typeof(UIOnClick)), "PriceLabel", typeof(UILabel));
        }

        static void CraftRow(GameObject prefab)
        {
            Child(prefab, "NameLabel", typeof(UILabel));
            Child(prefab, "CostLabel", typeof(UILabel));
        }

        /// <summary>
        /// The grid moves under the container before it gets its UIGrid.
        /// </summary>
        static void BagSelect(BagSelectItemContainer select)
        {
            Add(select.Container.transform, typeof(UIWidget));
            Under(select.Container, select.Grid.transform);
            Add(select.Grid.transform, typeof(UIGrid));
        }

        // Scene Main: the over-cap popup, and the status bar's labels that the town's icons fly to.
        public static void TownScene(GameObject ui, HeaderFooterPanel header)
        {
            // The zeny label is tagged ZenyLabel, and the KarmaLabel field's object is tagged
            // StardustLabel.
            header.StatusBar.ZenyLabel.gameObject.tag = "ZenyLabel";
            header.StatusBar.KarmaLabel.gameObject.tag = "StardustLabel";
            // The over-cap popup has its own UIPanel under ui. The background sits under the
            // overlay and holds the unit and item blocks.
            OverCapPanel popup = (OverCapPanel)Prefabs.AddFilled(Child(ui, "OverCapPanel", typeof(UIPanel)), typeof(OverCapPanel));
            Add(popup.OverRay.transform, typeof(UISprite));
            Under(popup.OverRay, popup.Background);
            Under(popup.Background.gameObject, popup.Unit.transform, popup.Item.transform);
            // Both shop buttons, in the unit block and the item block, call ButtonExpend; the
            // other two open units or items.
            Wire(Child(popup.Unit, "ButtonUnits"), popup, "ButtonUnits");
            Wire(Child(popup.Unit, "ButtonShop"), popup, "ButtonExpend");
            Wire(Child(popup.Item, "ButtonInventory"), popup, "ButtonItems");
            Wire(Child(popup.Item, "ButtonShop"), popup, "ButtonExpend");
            Wire(Child(popup.Background.gameObject, "ButtonClose"), popup, "Hide");
        }
    }
}
