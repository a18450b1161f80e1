/*
 * Reward of a sticker id. It is serialized as sticker_id after the base fields and given to the
 * player through addSticker; every sticker shares one icon.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class StickerRewardItem : RewardItemBase
    {
        protected static string STICKER_ID = "sticker_id";

        public int stickerId { get; private set; }

        public StickerRewardItem(int stickerId)
        {
            this.stickerId = stickerId;
        }

        /// <summary>
        /// Leaves stickerId to the fromJson override, which the base constructor calls.
        /// </summary>
        public StickerRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.STICKER;
        }

        public override string getSpriteName()
        {
            return "sticker_icon";
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();
            jsonData.add(STICKER_ID, stickerId);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            // Read via JsonNumber so a decoded value of any numeric type converts.
            stickerId = json.getJsonNumber(STICKER_ID).intValue();
        }

        public override void apply(Player player)
        {
            player.addSticker(stickerId);
        }
    }
}
