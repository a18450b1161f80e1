/*
 * Base of all reward kinds. build reads reward_type from JSON and constructs the matching
 * subclass, whose JSON constructor runs that subclass's fromJson override from here. Each
 * subclass's toJson adds its own fields to the base object holding reward_type and rarity_type,
 * and apply grants the reward to a Player.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    //Base class for sent reward info
    public abstract class RewardItemBase
    {
        /// <summary>
        /// toJson writes these numeric values and build switches on them, so they must stay fixed.
        /// </summary>
        public enum RewardType
        {
            UNKNOWN = 0,
            GOLD = 1,
            DIAMONDS = 2,
            STICKER = 3,
            AVATAR = 4,
            POWERUP = 5,
            STOREITEM = 6,
			BUFFITEM = 7
        }

        public enum RarityType
        {
            COMMON,
            RARE
        }

        protected static string REWARD_TYPE_ID = "reward_type";
        protected static string RARITY_TYPE_ID = "rarity_type";

        public RarityType rarity;

        public RewardItemBase()
        {
        }

        public RewardItemBase(JsonObject json)
        {
            // This is a virtual call from a constructor: the subclass override runs here, before
            // the subclass constructor body, so subclass fields are already set when that body
            // starts.
            fromJson(json);
        }

        public virtual RewardType getRewardType()
        {
            return RewardType.UNKNOWN;
        }

        public virtual string getSpriteName()
        {
            return null;
        }

        public virtual JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = GameServerStateBase.getJsonFactory().createObjectBuilder();
            jsonData.add(REWARD_TYPE_ID, (int)getRewardType());
            jsonData.add(RARITY_TYPE_ID, (int)rarity);            
            return jsonData;
        }

        public virtual void fromJson(JsonObject json)
        {
            // A missing rarity_type converts from null to 0, which is COMMON.
            rarity = (RarityType)json.getJsonNumber(RARITY_TYPE_ID).intValue();
        }

        public virtual void apply(Player player)
        {
        }

        public static RewardItemBase build(JsonObject obj)
        {
            if (!obj.containsKey(REWARD_TYPE_ID))
            {
                return null;
            }

            // {"reward_type":2,"amount":50,"rarity_type":1} yields a DiamondRewardItem of 50
            // marked RARE. UNKNOWN or any unlisted number falls through to null.
            RewardType type = (RewardType)obj.getInt(REWARD_TYPE_ID);

            switch (type)
            {
                case RewardType.AVATAR: return new AvatarRewardItem(obj);
                case RewardType.STICKER: return new StickerRewardItem(obj);
                case RewardType.POWERUP: return new PowerupRewardItem(obj);
                case RewardType.GOLD: return new GoldRewardItem(obj);
                case RewardType.DIAMONDS: return new DiamondRewardItem(obj);
                case RewardType.STOREITEM: return new StoreRewardItem(obj);
				case RewardType.BUFFITEM: return new BuffRewardItem(obj);
            }

            return null; // can't create a reward without the proper type and fields.
        }
    }
}
