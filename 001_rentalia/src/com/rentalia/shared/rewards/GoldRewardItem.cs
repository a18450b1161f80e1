/*
 * Reward of a coin amount. It serializes under "amount", picks one of four icons by size and
 * credits the player through addCoins.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class GoldRewardItem : RewardItemBase
    {
        protected static string AMOUNT_ID = "amount";

        /// <summary>
        /// Settable only by the constructors and fromJson.
        /// </summary>
        public long amount { get; private set; }

        public GoldRewardItem(long amount)
        {
            this.amount = amount;
        }

        public GoldRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.GOLD;
        }

        public override string getSpriteName()
        {
            // Thresholds are inclusive lower bounds checked from the top. 250 gives
            // coins_200_icon, 400 or more gives coins_400_icon, and anything under 200, including
            // 0 or negatives, gives coins_100_icon.
            if (amount >= 400)
            {
                return "coins_400_icon";
            }
            else if (amount >= 300)
            {
                return "coins_300_icon";
            }
            else if (amount >= 200)
            {
                return "coins_200_icon";
            }
            else
            {
                return "coins_100_icon";
            }
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();
            jsonData.add(AMOUNT_ID, amount);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            // Read through longValue so a decoded value of any numeric type converts.
            amount = json.getJsonNumber(AMOUNT_ID).longValue();
        }

        public override void apply(Player player)
        {
            player.addCoins(amount);
        }
    }
}
