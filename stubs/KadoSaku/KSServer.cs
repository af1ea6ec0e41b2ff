// Stand-in for the KadoSaku game server (not part of the SDK): the data it starts from, read from
// JSON, and the calls through which the host and the tests play the player's friends.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace KadoSaku.Api
{
    public static class KSServer
    {
        internal static Data data = new Data();
        static int nextId;

        internal class Data
        {
            public PlayerModel player = new PlayerModel();
            public bool session;
            public List<PlayerModel> friends = new List<PlayerModel>();
            public Dictionary<string, string> items = new Dictionary<string, string>();
            public List<GiftJson> gifts = new List<GiftJson>();
            public List<string> announcements = new List<string>();
            public Dictionary<string, Dictionary<string, int>> leaderboards = new Dictionary<string, Dictionary<string, int>>();
            internal List<GiftModel> giftModels = new List<GiftModel>();
        }

        internal class GiftJson
        {
            public GiftType type;
            public GiftStatus status;
            public string item, sender, giver;
        }

        /// <summary>
        /// Starts the server from JSON; nobody is logged in.
        /// </summary>
        public static void Load(string json)
        {
            data = JsonConvert.DeserializeObject<Data>(json);
            nextId = 0;
            KS.IsLogin = false;
            KS.Authentication.Reset();
            foreach (GiftJson g in data.gifts)
            {
                AddGift(g.type, g.status, g.item, User(g.sender), User(g.giver));
            }
        }

        /// <summary>
        /// The friend sends the player a gift of the item.
        /// </summary>
        public static string FriendSendsGift(string friendId, string itemId, GiftType type)
        {
            return AddGift(type, GiftStatus.Ended, itemId, Friend(friendId), data.player).Id;
        }

        /// <summary>
        /// The friend asks the player for the item.
        /// </summary>
        public static string FriendAsks(string friendId, string itemId)
        {
            return AddGift(GiftType.Dialogue, GiftStatus.Pending, itemId, Friend(friendId), data.player).Id;
        }

        /// <summary>
        /// The friend asked by the player's request gives what was asked.
        /// </summary>
        public static void FriendAnswers(string giftId)
        {
            data.giftModels.First(g => g.Id == giftId).Status = GiftStatus.Ended;
        }

        internal static PlayerModel Friend(string id)
        {
            return data.friends.FirstOrDefault(f => f.ID == id);
        }

        static PlayerModel User(string id)
        {
            return id == data.player.ID ? data.player : Friend(id);
        }

        /// <summary>
        /// The gifts in the player's list: those the player sent or was given, not yet taken off.
        /// </summary>
        internal static IEnumerable<GiftModel> PlayerGifts()
        {
            return data.giftModels.Where(g => g.listed && (g.Sender.Id == data.player.ID || g.Giver.Id == data.player.ID));
        }

        internal static GiftModel AddGift(GiftType type, GiftStatus status, string itemId, PlayerModel sender, PlayerModel giver)
        {
            GiftModel gift = new GiftModel
            {
                Id = "g" + (++nextId), Type = type, Status = status, Sender = sender, Giver = giver,
                Item = new GiftItemModel { Id = itemId, Name = data.items[itemId] }
            };
            data.giftModels.Add(gift);
            return gift;
        }
    }
}
