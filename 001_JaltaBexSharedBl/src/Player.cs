/*
 * Wraps a player's data object, exposes its fields, and builds its game subsystems lazily on first
 * access. All subsystems share the same data, time reader, static storage and optional command
 * registrator. Time moves forward through Actualize: pending actions are dispatched in end-time
 * order up to the current time, with StateTime stamped at each step, and then the subsystems
 * actualize themselves. The first nickname is free and later changes are paid through the Steward.
 * The city can be set only once. Some subsystems receive this player or another subsystem, so the
 * order in which they are built follows the order in which they are first accessed.
 */
using System;
using System.Linq;
using JaltaBex.Shared.Bl.Actions;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using AgumentReality = JaltaBex.Shared.Dto.Entity.AgumentReality;

namespace JaltaBex.Shared.Bl
{
    public class Player
    {
        private readonly ITimeReader _timeReader;
        private readonly IStaticStorage _staticStorage;
        /// <summary>
        /// Every read and write goes to this data object, and subsystems are handed parts of it, so
        /// a change made through one is seen by the others.
        /// </summary>
        private readonly Dto.Entity.Player _player;
        /// <summary>
        /// This is null when the three-argument constructor is used, and RegisterCommand then does
        /// nothing.
        /// </summary>
        private readonly ICommandRegistrator _commandRegistrator;

        /// <summary>
        /// Each subsystem is built by its factory from the constructor on first property access, so
        /// a subsystem that is never used is never created.
        /// </summary>
        private readonly Lazy<Match3> _match3;
        private readonly Lazy<Wallet> _wallet;
        private readonly Lazy<Steward> _steward;
        private readonly Lazy<ActionContainer> _actions;
        private readonly Lazy<BoosterKeeper> _boosterKeeper;
        private readonly Lazy<Shop> _shop;
        private readonly Lazy<ParkManager> _parkManager;
        private readonly Lazy<Gardener> _gardener;
        private readonly Lazy<Album> _album;
        private readonly Lazy<Zoo> _zoo;

        internal Dto.Entity.Player Data
        {
            get { return _player; }
        }

        public string Id
        {
            get { return _player.Id; }
        }

        public string City
        {
            get { return _player.City; }
        }

        public string Nickname
        {
            get { return _player.Nickname; }
        }

        public DateTime StateTime
        {
            get { return _player.StateTime; }
        }

        public AgumentReality AugmentedReality
        {
            get { return _player.AgumentReality; }
        }

        public void SetNickname(string newNickname)
        {
            // Only changes after the first are charged. The explicit check gives a
            // nickname-specific message, and Spend checks again before it removes resources.
            if (IsNicknameSetted)
            {
                var price = _staticStorage.GetChangeNicknamePrice().ToDto();

                if (!Steward.EnoughtTo(price))
                {
                    throw new InvalidOperationException("Not enought resources to change nickname");
                }

                Steward.Spend(price);
            }

            _player.Nickname = newNickname;
            _player.IsNicknameSetted = true;
        }

        public void SetCity(string cityId)
        {
            // Once the city is set it cannot be changed or cleared by this class.
            if (IsCitySetted)
            {
                throw new InvalidOperationException("Can't set city. City is allready setted.");
            }

            _player.IsCitySetted = true;
            _player.City = cityId;
        }

        public bool IsNicknameSetted
        {
            get { return _player.IsNicknameSetted; }
        }

        public bool IsCitySetted
        {
            get { return _player.IsCitySetted; }
        }

        public Player(ITimeReader timeReader, IStaticStorage staticStorage, Dto.Entity.Player player)
            : this(timeReader, staticStorage, player, null)
        {
        }

        public Player(ITimeReader timeReader, IStaticStorage staticStorage, Dto.Entity.Player player, ICommandRegistrator commandRegistrator)
        {
            // Only player is checked here. A null time reader or static storage fails later, when
            // Actualize reads the time or a subsystem that uses it is built.
            if (player == null)
            {
                throw new ArgumentNullException("player");
            }

            _timeReader = timeReader;
            _staticStorage = staticStorage;
            _player = player;
            _commandRegistrator = commandRegistrator;

            _match3 = new Lazy<Match3>(() => InitMach3Game(_player.Match3, _timeReader, _staticStorage));
            _wallet = new Lazy<Wallet>(() => new Wallet(_staticStorage, _player.Resources, this));
            _steward = new Lazy<Steward>(() => new Steward(this));
            _actions = new Lazy<ActionContainer>(() => new ActionContainer(_player.Actions));
            // This factory reads the Actions property, so building BoosterKeeper also builds the
            // action container. In the same way, ParkManager's factory forces Zoo, and Zoo's
            // factory forces Steward.
            _boosterKeeper = new Lazy<BoosterKeeper>(() => new BoosterKeeper(_player.BoosterContainer, _timeReader, Actions, _staticStorage, _commandRegistrator));
            _shop = new Lazy<Shop>(() => new Shop(_staticStorage, this, commandRegistrator));
            _zoo = new Lazy<Zoo>(() => new Zoo(_timeReader, _player.Characters, _staticStorage, _steward.Value, _commandRegistrator));
            _parkManager = new Lazy<ParkManager>(() => new ParkManager(_staticStorage, _timeReader, _player.Parks, _commandRegistrator, _zoo.Value));
            _gardener = new Lazy<Gardener>(() => new Gardener(_player, timeReader, this, _staticStorage, _commandRegistrator));
            _album = new Lazy<Album>(() => new Album(_staticStorage, _player.Album, _commandRegistrator));
        }

        public void Heartbeat()
        {
            Actualize();
        }

        public void Actualize()
        {
            var time = _timeReader.Time;
            // The previous time is captured before the loop overwrites StateTime, so Zoo gets the
            // whole span since the last actualization.
            var prevTime = _player.StateTime;

            // Actions are handled one end time at a time, and each pass relies on dispatching at
            // that end time removing the shortest action. For example, with actions ending at
            // 10:00 and 10:05 and the current time 10:07, this calls Actualize(10:00),
            // Actualize(10:05) and then Actualize(10:07). An action added by a dispatcher that
            // also ends before now is picked up by a later pass.
            for (var minAction = Actions.Shortest; minAction != null && minAction.EndTime() < time; minAction = Actions.Shortest)
            {
                Actualize(minAction.EndTime());
            }

            Actualize(time);

            // Subsystems actualize only after all due actions are dispatched and StateTime equals
            // the current time.
            Match3.Actualize();
            Gardener.Actualize();
            ParkManager.Actualize();
            Zoo.Actualize(prevTime, time);
        }

        public void DispatchActions(DateTime time)
        {
            // The selection is copied to an array, so removing actions inside the loop does not
            // change the sequence being iterated.
            var selectedActions = Actions.SelectCompleted(time).ToArray();

            if (!selectedActions.Any())
            {
                return;
            }

            var factory = ActionContainer.DispatcherFactory;
            foreach (var action in selectedActions)
            {
                // The dispatcher is chosen by action type, and the action is removed only after
                // its dispatch returns. Actions that a dispatcher adds are not in this snapshot.
                factory.Create(action.Type).Dispatch(this, action);
                Actions.Remove(action);
            }
        }

        private void Actualize(DateTime time)
        {
            DispatchActions(time);
            // StateTime is stamped after dispatch, so dispatchers still see the previous state
            // time.
            _player.StateTime = time;
        }

        protected void RegisterCommand(CommandNames commandName, CommandArgs args = null)
        {
            if (_commandRegistrator == null)
            {
                return;
            }

            if (args == null)
            {
                // Callers may omit args, but the registrator always receives a non-null value.
                args = CommandArgs.Empty;
            }

            _commandRegistrator.RegisterCommand(commandName, args);
        }

        /// <summary>
        /// The persisted counter is incremented before formatting. For example, objectId "x" with
        /// the counter at 4 gives "x_5" and leaves the counter at 5, so repeated calls never repeat
        /// a suffix.
        /// </summary>
        internal string GetUniqueCount(string objectId)
        {
            return string.Format("{0}_{1}", objectId, ++_player.UniqueCounter);
        }

        public ActionContainer Actions
        {
            get { return _actions.Value; }
        }

        public BoosterKeeper BoosterKeeper
        {
            get { return _boosterKeeper.Value; }
        }

        public Match3 Match3
        {
            get { return _match3.Value; }
        }

        public Wallet Wallet
        {
            get { return _wallet.Value; }
        }

        public Steward Steward
        {
            get { return _steward.Value; }
        }

        /// <summary>
        /// This is the factory used by the Match3 lazy field. It passes this player and the shared
        /// registrator along with the given data.
        /// </summary>
        private Match3 InitMach3Game(Dto.Entity.Match3 match3, ITimeReader timeReader, IStaticStorage staticStorage)
        {
            return new Match3(this, match3, timeReader, staticStorage, _commandRegistrator);
        }

        public Shop Shop
        {
            get { return _shop.Value; }
        }

        public ParkManager ParkManager
        {
            get { return _parkManager.Value; }
        }

        public Gardener Gardener
        {
            get { return _gardener.Value; }
        }

        public Album Album
        {
            get { return _album.Value; }
        }

        public string Country
        {
            get { return _player.Country; }
        }

        public void SetCountry(string country)
        {
            // Null is rejected here, unlike the nickname and city setters, which accept any value.
            if (country == null)
            {
                throw new ArgumentNullException("country");
            }
            _player.Country = country;
        }

        public AdViewHistory AdViewHistory
        {
            get
            {
                // The history is returned straight from the data object and is not wrapped by a
                // lazily built subsystem.
                return Data.AdViewHistory;
            }
        }

        public Zoo Zoo
        {
            get { return _zoo.Value; }
        }
    }
}
