/*
 * Reward that grants an avatar id. It is serialized as avatar_id after the base reward fields and
 * applied through Player.addAvatar.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class AvatarRewardItem : RewardItemBase
    {
        protected static string AVATAR_ID = "avatar_id";

        public int avatarId { get; private set; }

        public AvatarRewardItem(int avatarId)
        {
            this.avatarId = avatarId;
        }

        /// <summary>
        /// The base constructor calls the virtual fromJson, so this class's override sets avatarId
        /// before this body runs.
        /// </summary>
        public AvatarRewardItem(JsonObject json)
            : base(json)
        {
        }

        /// <summary>
        /// The base toJson writes this as 4 under reward_type, and RewardItemBase.build reads it
        /// back to pick this class.
        /// </summary>
        public override RewardType getRewardType()
        {
            return RewardType.AVATAR;
        }

        public override string getSpriteName()
        {
            // This is a bit hardcoded yeahhhh
            string avatarName = null;
            // Only five ids have icons, e.g. 15 gives "pango_avatar_icon"; any other id returns
            // null.
            switch (avatarId)
            {
                case 18 : avatarName = "dandidoo"; break;
                case 15 : avatarName = "pango"; break;
                case 16 : avatarName = "pompom"; break;
                case 1 : avatarName = "toejammer"; break;
                case 17 : avatarName = "whisp"; break;
            }

            if (avatarName == null)
            {
                return null;
            }

            return string.Format("{0}_avatar_icon", avatarName);
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();
            jsonData.add(AVATAR_ID, avatarId);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            // Read through JsonNumber so a decoded value of any numeric type converts.
            avatarId = json.getJsonNumber(AVATAR_ID).intValue();
        }

        public override void apply(Player player)
        {
            player.addAvatar(avatarId);
        }
    }
}
