/*
 * Reward of one store item by id. apply looks up the item's StoreItemInfo, and handleStoreItem
 * grants it according to its Type string. Bundles are handled by recursing into the item ids they
 * list, each with its own amount.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class StoreRewardItem : RewardItemBase
    {
        protected static string ITEM_ID = "item_id";

        public int itemID { get; private set; }

        public StoreRewardItem(int id)
        {
            itemID = id;
        }

        public StoreRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.STOREITEM;
        }

        public StoreItemInfo getStoreItemInfo()
        {
            return StoreItems.getStoreItemInfo(itemID);
        }

        public override string getSpriteName()
        {
            return getStoreItemInfo().Image;
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();
            jsonData.add(ITEM_ID, itemID);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            itemID = json.getInt(ITEM_ID);
        }

        public override void apply(Player player)
        {
            // A top-level item is granted with amount 1; only bundle entries carry other amounts.
            handleStoreItem(player, getStoreItemInfo(), 1);
        }

        public void handleStoreItem(Player player, StoreItemInfo storeItemInfo, int itemAmount)
        {
            // A null info is skipped with no effect, also for bundle entries.
            if (storeItemInfo != null)
            {
                string type = storeItemInfo.Type;

                if (type == "BUNDLE_PACK")
                {
                    // Bundle is a JSON object mapping item id to amount. {"12":3,"40":1} grants
                    // item 12 with amount 3 and item 40 with amount 1, in Hashtable key order,
                    // which is unspecified.
                    JsonObject Bundledata = JsonReader.createReader(storeItemInfo.Bundle).readObject();

                    foreach (string currItemID in Bundledata.obj.Keys)
                    {
                        // int.Parse throws FormatException on any key that is not a plain integer.
                        handleStoreItem(player, StoreItems.getStoreItemInfo(int.Parse(currItemID)), Bundledata.getInt(currItemID));
                    }
                }
                else if (type == "DIAMONDS")
                {
                    // These two types write straight to PlayerStats instead of going through the
                    // player object.
                    PlayerStats.Diamonds += itemAmount;
                }
                else if (type == "COINS")
                {
                    PlayerStats.Coins += itemAmount;
                }
                else if (type == "REFILL")
                {
                    player.refillLives();
                }
                else if (type == "PLUS_ONE_LIFE")
                {
                    player.setMaxLives(itemAmount);
                }
                else if (type == "FASTER_REFILL")
                {
                    player.purchaseFasterRefill(itemAmount);
                }
                else if (type == "RANDOM" ||
                    type == "BOMB" ||
                    type == "CROSS" ||
                    type == "PAINT_BOMB")
                {
                    // The powerup name itself is the Type string, so PlayerStats receives a name
                    // such as "BOMB" along with the amount.
                    PlayerStats.AdjustPowerupCount(type, itemAmount);
                }
                else if (type == "INFINITE_LIVES")
                {
                    // -1 selects the permanent case, which sets the unlock flag and an end time of
                    // -1. Any other amount passes 3600000 times itemAmount, e.g. 2 gives 7200000.
                    if (itemAmount == -1)
                    {
                        //this is unlimited infinite lives, should be one time purchase.
                        PlayerStats.UnlockInfiniteLives = true;		
                        PlayerStats.SetInfiniteLivesEndTime(-1);
                    }
                    else
                    {
                        //this gets added to the existing infinite lives count if one exists.                
                        PlayerStats.SetInfiniteLivesEndTime(3600000 * itemAmount);
                    }
                }
            }
        }
    }
}
