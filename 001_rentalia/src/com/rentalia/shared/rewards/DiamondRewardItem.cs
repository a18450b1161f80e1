/*
 * Reward of a diamond amount. It is serialized under "amount" after the base fields and added to
 * the player by apply.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class DiamondRewardItem : RewardItemBase
    {
        protected static string AMOUNT_ID = "amount";

        /// <summary>
        /// The private setter means only the constructors and fromJson change it.
        /// </summary>
        public long amount { get; private set; }

        public DiamondRewardItem(long amount)
        {
            this.amount = amount;
        }

        public DiamondRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.DIAMONDS;
        }

        public override string getSpriteName()
        {
            // Only amounts strictly above 10 get the larger icon: 10 gives diamond_01_icon, 11
            // gives diamond_05_icon.
            if (amount > 10)
            {
                return "diamond_05_icon";
            }
            else
            {
                return "diamond_01_icon";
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
            // Read via longValue so either an int or a long in the decoded data converts.
            amount = json.getJsonNumber(AMOUNT_ID).longValue();
        }

        public override void apply(Player player)
        {
            player.addDiamonds(amount);
        }
    }
}
