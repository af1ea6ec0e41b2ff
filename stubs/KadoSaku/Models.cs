// Stand-in for the KadoSaku backend SDK's models and results (see KS.cs).
using System.Collections.Generic;
using System.Linq;

namespace KadoSaku.Api
{
    public enum GiftType { Monologue, Dialogue }
    public enum GiftStatus { Pending, Ended }
    public enum FriendType { Fentaza }

    public interface IPlayerModel
    {
        string ID { get; }
        string Name { get; }
        string PhotoURL { get; }
    }

    public interface IGiftUserModel
    {
        string Id { get; }
        string Name { get; }
        string PhotoURL { get; }
    }

    public interface IGiftItemModel
    {
        string Id { get; }
        string Name { get; }
    }

    public interface IGiftModel
    {
        string Id { get; }
        GiftType Type { get; }
        GiftStatus Status { get; }
        IGiftItemModel Item { get; }
        IGiftUserModel Sender { get; }
        IGiftUserModel Giver { get; }
    }

    public class PlayerModel : IPlayerModel, IGiftUserModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string PhotoURL { get; set; }
        string IGiftUserModel.Id { get { return ID; } }

        public override string ToString()
        {
            return Name + " (" + ID + ")";
        }
    }

    public class GiftItemModel : IGiftItemModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class GiftModel : IGiftModel
    {
        public string Id { get; set; }
        public GiftType Type { get; set; }
        public GiftStatus Status { get; set; }
        public IGiftItemModel Item { get; set; }
        public IGiftUserModel Sender { get; set; }
        public IGiftUserModel Giver { get; set; }
        internal bool listed = true;

        internal GiftModel Copy()
        {
            return (GiftModel)MemberwiseClone();
        }

        public override string ToString()
        {
            return "gift " + Id + " " + Item.Name + " from " + Sender + " to " + Giver + ", " + Type + " " + Status;
        }
    }

    public class GiftRequestModel
    {
        public GiftRequestModel(List<string> friendIds, FriendType friendType, string itemId, int amount, GiftType type)
        {
            FriendIds = friendIds;
            FriendType = friendType;
            ItemId = itemId;
            Amount = amount;
            Type = type;
        }

        public List<string> FriendIds { get; private set; }
        public FriendType FriendType { get; private set; }
        public string ItemId { get; private set; }
        public int Amount { get; private set; }
        public GiftType Type { get; private set; }
    }

    public interface IActionResult
    {
        bool IsSuccess { get; }
        string Error { get; }
    }

    public interface IGiftListResult
    {
        string Error { get; }
        string Cancelled { get; }
        List<IGiftModel> GiftList { get; }
    }

    public interface IFriendListResult
    {
        string Error { get; }
        List<IPlayerModel> Friends { get; }
    }

    public interface IMailResult
    {
        List<string> Announcements { get; }
    }

    public interface ILeadeboardInfoResult
    {
        string Error { get; }
        Dictionary<string, int> Scores { get; }
    }

    class Result : IActionResult, IGiftListResult, IFriendListResult, IMailResult, ILeadeboardInfoResult
    {
        public bool IsSuccess { get { return Error == null; } }
        public string Error { get; set; }
        public string Cancelled { get; set; }
        public List<IGiftModel> GiftList { get; set; }
        public List<IPlayerModel> Friends { get; set; }
        public List<string> Announcements { get; set; }
        public Dictionary<string, int> Scores { get; set; }

        public override string ToString()
        {
            if (Error != null)
            {
                return "error: " + Error;
            }
            if (Announcements != null)
            {
                return "announcements: " + string.Join(" | ", Announcements);
            }
            if (Scores != null)
            {
                return "leaderboard: " + string.Join(", ", Scores.Select(s => s.Key + " " + s.Value));
            }
            return "success";
        }
    }
}
