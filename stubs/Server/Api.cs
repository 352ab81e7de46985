// Stand-in for the game server's methods: sign-in, static data, profiles kept in memory, ratings, countries, ads, augmented reality and payments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.Dto.Response;
using JaltaBex.Shared.Dto.Response.Ep;
using JaltaBex.Shared.StaticData;
using Newtonsoft.Json;
using AgumentReality = JaltaBex.Shared.Dto.Entity.AgumentReality;
using Player = JaltaBex.Shared.Bl.Player;

namespace JaltaBex.Server
{
    public static class Countries
    {
        public class Country
        {
            public string Id;
            public string Name;
            public List<City> Cities = new List<City>();
        }
    }

    /// <summary>
    /// One method a call: each reads its request and answers an operation state and a response.
    /// </summary>
    public class Api
    {
        private class Account
        {
            public string GuestId;
            public string Token;
            public Profile Profile;
        }

        private static readonly string[] Bundles =
        {
            "gardens", "city/tree_stages/common", "common/icons/arphotoicons", "common/icons/building_icons_big",
            "common/icons/objectsicons", "common/icons/subtypesicons", "common/icons/technologiesicons",
            "common/icons/workericonsbig", "common/icons/workericonssmall"
        };

        private readonly StaticStorage _storage;
        private readonly string _baseUrl;
        private readonly List<Countries.Country> _countries;
        private readonly Dictionary<string, Account> _byToken = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> _byGuest = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> _bySocial = new Dictionary<string, Account>();

        public Api(StaticStorage storage, string baseUrl, List<Countries.Country> countries)
        {
            _storage = storage;
            _baseUrl = baseUrl;
            _countries = countries;
        }

        /// <summary>
        /// The file the server hands out for a bundle: a blank placeholder that names it.
        /// </summary>
        public static string BlankBundle(string name) => "blank asset bundle " + name;

        private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        private static (int, object) Answer<TState>(TState state, object response = null) where TState : Enum
        {
            return (Convert.ToInt32(state), response ?? new object());
        }

        public (int state, object response) Call(string method, string token, string body)
        {
            T Read<T>() => JsonConvert.DeserializeObject<T>(body);
            _byToken.TryGetValue(token ?? "", out var account);
            switch (method)
            {
                case "GuestSignIn":
                    return GuestSignIn(Read<GuestSignInRequest>());
                case "SocialSignIn":
                    return SocialSignIn(Read<SocialSignInRequest>());
                case "SocialBind":
                    return SocialBind(account, Read<SocialBindRequest>());
                case "SocialUnbind":
                    var unbound = _bySocial.Where(x => x.Value == account).Select(x => x.Key).ToList();
                    unbound.ForEach(x => _bySocial.Remove(x));
                    return Answer(unbound.Any() ? SocialUnbindOperationState.Done : SocialUnbindOperationState.NotBinded, new SocialUnbindResponse());
                case "ServerTime":
                    return Answer(ServerTimeOperationState.Done, new ServerTimeResponse { ServerTime = DateTime.UtcNow, Speed = 1 });
                case "StaticDataGet":
                    var format = Read<StaticDataGetRequest>().Format == DataFormat.Xml ? "xml" : "json";
                    return Answer(StaticDataGetOperationState.Done, new StaticDataGetResponse { Version = _storage.StaticData.Version, Url = $"{_baseUrl}/static/StaticData.{format}" });
                case "LocaleDataGet":
                    var language = (JaltaBexLanguages) Read<LocaleDataGetRequest>().LanguageId;
                    return Enum.IsDefined(typeof(JaltaBexLanguages), language)
                        ? Answer(LocaleDataGetOperationState.Done, new LocaleDataGetResponse { LocaleFileUrl = $"{_baseUrl}/locale/{language}.json" })
                        : Answer(LocaleDataGetOperationState.DefaultReturned, new LocaleDataGetResponse { LocaleFileUrl = $"{_baseUrl}/locale/{JaltaBexLanguages.English}.json" });
                case "ProfileGet":
                    if (account == null)
                        return Answer(ProfileGetOperationState.ProfileNotFound);
                    account.Profile.AugumentFreeTryTime = ArResponse<AgumentRealityResponse>(account).TimeToFreeTry;
                    return Answer(ProfileGetOperationState.Done, new ProfileGetResponse { Profile = account.Profile });
                case "BulkCommand":
                    return Answer(BulkCommandOperationState.Done, new BulkCommandResponse());
                case "AssetList":
                    var platform = Read<AssetListRequest>().Platform;
                    return Answer(AssetListOperationState.Done, new AssetListResponse { Assets = Bundles.Select(x => Bundle(platform, x)).ToList() });
                case "WorldRating":
                    return WorldRating(account, Read<WorldRatingRequest>());
                case "PersonalRating":
                    var personal = Read<PersonalRatingRequest>();
                    return Answer(PersonalRatingOperationState.Done, new PersonalRatingResponse { Ratings = PersonalRows(_byGuest.Values, personal.StartPlace, personal.EndPlace) });
                case "CityRating":
                    var city = Read<CityRatingRequest>();
                    return Answer(CityRatingOperationState.Done, new CityRatingResponse
                    {
                        Ratings = PersonalRows(_byGuest.Values.Where(x => x.Profile.Player.City == account?.Profile.Player.City), city.StartPlace, city.EndPlace)
                    });
                case "Country":
                    return Answer(CountryOperationState.Done, new CountryResponse { Countries = _countries.Select(x => new Country { Id = x.Id, Name = x.Name }).ToList() });
                case "CitiesByCountry":
                    var country = _countries.FirstOrDefault(x => x.Id == Read<CitiesByCountryRequest>().CountryIso3);
                    return Answer(CitiesByCountryOperationState.Done, new CitiesByCountryResponse { Cities = country?.Cities ?? new List<City>() });
                case "ChangeCountry":
                    return ChangeCountry(account, Read<ChangeCountryRequest>().Country);
                case "ChangeCity":
                    return ChangeCity(account, Read<ChangeCityRequest>().CityId);
                case "ChangeNickname":
                    return ChangeNickname(account, Read<ChangeNicknameRequest>().Nickname);
                case "AdView":
                    return AdView(account, Read<AdViewRequest>().RewardType);
                case "AgumentReality":
                    return Answer(AgumentRealityOperationState.Done, ArResponse<AgumentRealityResponse>(account));
                case "AgumentRealityTry":
                    return ArTry(account);
                case "AgumentRealityClaim":
                    return ArClaim(account);
                case "AgumentRealityDiscard":
                    account.Profile.Player.AgumentReality = new AgumentReality { LastFreeTryTime = account.Profile.Player.AgumentReality?.LastFreeTryTime };
                    return Answer(AgumentRealityDiscardOperationState.Done, new AgumentRealityDiscardResponse());
                case "Payment":
                    // No store here can vouch for a purchase, so every payment is invalid.
                    return Answer(PaymentOperationState.InvalidPayment, new PaymentResponse());
                default:
                    return (-1, new object());
            }
        }

        private Player Rules(Account account)
        {
            return new Player(new TimeController(DateTime.UtcNow), _storage, account.Profile.Player);
        }

        private Asset Bundle(Platform platform, string name)
        {
            var url = $"{_baseUrl}/bundles/{platform}/{name}";
            return new Asset
            {
                Name = name,
                Url = url,
                Size = BlankBundle(name).Length,
                Md5 = Md5(BlankBundle(name)),
                UploadTime = new DateTime(2026, 1, 1),
                ManifestUrl = url + ".manifest",
                ManifestSize = BlankBundle(name + ".manifest").Length,
                ManifestMd5 = Md5(BlankBundle(name + ".manifest"))
            };
        }

        /// <summary>
        /// A new player starts with the static data's start pack, its match-3 lives and level, its
        /// first album, and the parks and gardens that the rules build from static data. Its nickname
        /// is made from its id and is not counted as set, so the player's first own name stays free.
        /// </summary>
        private Account NewAccount()
        {
            var match3 = _storage.StaticData.Match3;
            var guestId = Guid.NewGuid().ToString("N");
            var data = new Shared.Dto.Entity.Player
            {
                Id = guestId,
                Nickname = "Player" + guestId.Substring(0, 6),
                Resources = new List<Shared.Dto.Entity.AmountObject>(),
                Match3 = new Shared.Dto.Entity.Match3 { Lives = match3.InitialLivesCount, Level = match3.InitialLevel },
                AgumentReality = new AgumentReality(),
                Album = new Shared.Dto.Entity.Album { Id = _storage.StaticData.Albums.FirstOrDefault()?.Id },
                StateTime = DateTime.UtcNow,
                IsFirstTimeHere = true
            };
            var account = new Account { GuestId = guestId, Token = Guid.NewGuid().ToString("N"), Profile = new Profile { UserId = guestId, Player = data } };
            var player = Rules(account);
            player.Steward.TakeObjectPack(_storage.StaticData.StartPack);
            player.ParkManager.Actualize();
            player.Gardener.Actualize();
            _byGuest[guestId] = account;
            _byToken[account.Token] = account;
            return account;
        }

        private (int, object) GuestSignIn(GuestSignInRequest request)
        {
            if (request.Id == null || !_byGuest.TryGetValue(request.Id, out var account))
                account = NewAccount();
            account.Profile.LastLoginTime = DateTime.UtcNow;
            return Answer(GuestSignInOperationState.Done, new GuestSignInResponse { GuestId = account.GuestId, Signature = account.Token });
        }

        /// <summary>
        /// A social account not seen before signs up as a new player.
        /// </summary>
        private (int, object) SocialSignIn(SocialSignInRequest request)
        {
            var key = $"{request.Type}:{request.Id}";
            if (!_bySocial.TryGetValue(key, out var account))
                _bySocial[key] = account = NewAccount();
            account.Profile.LastLoginTime = DateTime.UtcNow;
            return Answer(SocialSignInOperationState.Done, new SocialSignInResponse { Signature = account.Token });
        }

        private (int, object) SocialBind(Account account, SocialBindRequest request)
        {
            var key = $"{request.Type}:{request.Id}";
            if (_bySocial.ContainsKey(key))
                return Answer(SocialBindOperationState.AllreadyBinded, new SocialBindResponse());
            _bySocial[key] = account;
            return Answer(SocialBindOperationState.Done, new SocialBindResponse());
        }

        /// <summary>
        /// A player's points are the match-3 levels won.
        /// </summary>
        private static int Points(Account account)
        {
            return account.Profile.Player.Match3.Level - 1;
        }

        private static List<PersonalRating> PersonalRows(IEnumerable<Account> accounts, int startPlace, int endPlace)
        {
            return accounts.OrderByDescending(Points)
                .Select((x, i) => new PersonalRating { Place = i + 1, Points = Points(x), TreeId = x.Profile.Player.Id, Nickname = x.Profile.Player.Nickname, City = x.Profile.Player.City })
                .Where(x => x.Place >= startPlace && x.Place <= endPlace)
                .ToList();
        }

        /// <summary>
        /// Cities rank by the points of their players; the player's own city comes along.
        /// </summary>
        private (int, object) WorldRating(Account account, WorldRatingRequest request)
        {
            if (request.StartPlace < 1 || request.EndPlace < request.StartPlace)
                return Answer(WorldRatingOperationState.WrongPlaceParameters);
            var cities = _byGuest.Values.Where(x => x.Profile.Player.City != null)
                .GroupBy(x => x.Profile.Player.City)
                .Select(x => new { City = x.Key, Points = x.Sum(Points) })
                .OrderByDescending(x => x.Points)
                .Select((x, i) => new Shared.Dto.Entity.WorldRating { City = x.City, Points = x.Points, Place = i + 1 })
                .ToList();
            var own = cities.FirstOrDefault(x => x.City == account?.Profile.Player.City)
                      ?? new Shared.Dto.Entity.WorldRating { City = account?.Profile.Player.City, Place = cities.Count + 1 };
            return Answer(WorldRatingOperationState.Done, new WorldRatingResponse
            {
                Ratings = cities.Where(x => x.Place >= request.StartPlace && x.Place <= request.EndPlace).ToList(),
                OwnCity = own
            });
        }

        private (int, object) ChangeCountry(Account account, string country)
        {
            if (_countries.All(x => x.Id != country))
                return Answer(ChangeCountryOperationState.WrongCountryString, new ChangeCountryResponse());
            Rules(account).SetCountry(country);
            return Answer(ChangeCountryOperationState.Done, new ChangeCountryResponse());
        }

        private (int, object) ChangeCity(Account account, string cityId)
        {
            if (_countries.SelectMany(x => x.Cities).All(x => x.Id != cityId))
                return Answer(ChangeCityOperationState.CityNotFound, new ChangeCityResponse());
            var player = Rules(account);
            if (player.IsCitySetted)
                return Answer(ChangeCityOperationState.CantChangeCityName, new ChangeCityResponse());
            player.SetCity(cityId);
            return Answer(ChangeCityOperationState.Done, new ChangeCityResponse());
        }

        /// <summary>
        /// The rules charge for every name after the first.
        /// </summary>
        private (int, object) ChangeNickname(Account account, string nickname)
        {
            if (string.IsNullOrWhiteSpace(nickname))
                return Answer(ChangeNicknameOperationState.ErrorName, new ChangeNicknameResponse());
            try
            {
                Rules(account).SetNickname(nickname);
            }
            catch (InvalidOperationException)
            {
                return Answer(ChangeNicknameOperationState.ResourcesNotEnought, new ChangeNicknameResponse());
            }
            return Answer(ChangeNicknameOperationState.Done, new ChangeNicknameResponse());
        }

        /// <summary>
        /// A view of a kind pays once a cooldown, counted in hours from the last view of that kind.
        /// </summary>
        private (int, object) AdView(Account account, AdRewardType rewardType)
        {
            var now = DateTime.UtcNow;
            var history = account.Profile.Player.AdViewHistory;
            var ad = _storage.StaticData.Ad;
            var gold = rewardType == AdRewardType.Gold;
            var next = gold ? history.GoldLastSeenTime?.AddHours(ad.GoldCooldown) : history.Match3LiveLastSeenTime?.AddHours(ad.Match3LiveCooldown);
            if (next > now)
                return Answer(AdViewOperationState.NotAvailableYet);
            if (gold)
                history.GoldLastSeenTime = now;
            else if (rewardType == AdRewardType.Match3Live)
                history.Match3LiveLastSeenTime = now;
            return Answer(AdViewOperationState.Done, new AdViewResponse { EventTime = now });
        }

        /// <summary>
        /// The next free try comes a cooldown after the last one; null means a try is free now.
        /// </summary>
        private T ArResponse<T>(Account account) where T : AgumentRealityResponse, new()
        {
            var ar = account.Profile.Player.AgumentReality ?? new AgumentReality();
            var next = ar.LastFreeTryTime?.AddSeconds(_storage.StaticData.AgumentReality.Cooldown);
            return new T { Reward = ar.Reward, Character = ar.Character, TimeToFreeTry = next > DateTime.UtcNow ? next : null };
        }

        private (int, object) ArTry(Account account)
        {
            var settings = _storage.StaticData.AgumentReality;
            var player = account.Profile.Player;
            var ar = player.AgumentReality ?? (player.AgumentReality = new AgumentReality());
            if (!ar.Reward.IsNullOrEmpty())
                return Answer(AgumentRealityTryOperationState.TakeRewardFirst);
            if (ArResponse<AgumentRealityResponse>(account).TimeToFreeTry != null)
                return Answer(AgumentRealityTryOperationState.TimeNotReady);

            var first = ar.LastFreeTryTime == null;
            ar.Reward = first ? settings.FirstTimeReward.ToDto() : new RewardGenerator(_storage).GenerateReward(settings.DropTable);
            var characters = _storage.StaticData.Characters;
            ar.Character = first ? settings.FirstTimeCharacther : characters[RandomExtension.Rng.Next(characters.Length)].Id;
            ar.LastFreeTryTime = DateTime.UtcNow;
            var response = ArResponse<AgumentRealityTryResponse>(account);
            response.LastFreeTryTime = ar.LastFreeTryTime;
            return Answer(AgumentRealityTryOperationState.Done, response);
        }

        private (int, object) ArClaim(Account account)
        {
            var ar = account.Profile.Player.AgumentReality;
            if (ar == null || ar.Reward.IsNullOrEmpty())
                return Answer(AgumentRealityClaimOperationState.NoRewardToClaim);
            var player = Rules(account);
            if (!player.Steward.HasFreePlaceFor(ar.Reward))
                return Answer(AgumentRealityClaimOperationState.NoFreePlaceFoReward);
            player.Steward.TakeObjectPack(ar.Reward);
            ar.Reward = null;
            return Answer(AgumentRealityClaimOperationState.Done, new AgumentRealityClaimResponse());
        }
    }
}
