/*
 * Tracks a character's fullness value, stored on the character record, against three stages from
 * the scale, kept in the order red, yellow, green. The stages sit in a doubly linked list between
 * two empty sentinel nodes. Each write to Fullness clamps the value to the range from red's
 * minimum to green's maximum, recomputes the stage by scanning the list, and then updates the
 * stored full flag. The flag turns on only at green's maximum and off only at or below green's
 * minimum, and each change raises OnFullness or OnStarving once.
 */
using JaltaBex.Shared.Dto.Entity.Characters;
using JaltaBex.Shared.StaticData;
using System;

namespace JaltaBex.Shared.Bl.Characters
{

    //шкала сытости
    public class Fullnessmeter
    {
        private readonly Dto.Entity.Characters.Character _character;
        private readonly FullnessScale _fullnessScale;
        /// <summary>
        /// Head and tail sentinels carry no data; real stages always lie strictly between them.
        /// </summary>
        private StageNode _firstStage;
        private StageNode _lastStage;

        internal class StageNode
        {
            internal StageNode Prev;
            internal StageNode Next;
            internal FullnessmeterStage Data;
        }

        public Fullnessmeter(Dto.Entity.Characters.Character character, FullnessScale fullnessScale)
        {
            _character = character;
            _fullnessScale = fullnessScale;
            _firstStage = new StageNode();
            _lastStage = new StageNode();
            _firstStage.Prev = null;
            _firstStage.Next = _lastStage;
            _lastStage.Next = null;
            _lastStage.Prev = _firstStage;

            // Insertion order decides which stage wins on a shared boundary, because the scan
            // returns the first match.
            PushBackStage(new FullnessmeterStage(_fullnessScale.Red));
            PushBackStage(new FullnessmeterStage(_fullnessScale.Yellow));
            PushBackStage(new FullnessmeterStage(_fullnessScale.Green));

            // The stored value is not clamped here, so a value outside every stage makes
            // construction throw. The flag check that follows can only reach the default empty
            // handlers, since nothing has subscribed yet.
            Stage = CalculateStage();

            CalculateFullness();
        }

        /// <summary>
        ///  Наполненность сытостью
        /// </summary>
        public double Fullness
        {
            get
            {
                return _character.CurrentValue;
            }
            set
            {
                // For example, with red starting at 0 and green ending at 100, setting 120 stores
                // 100 and setting -5 stores 0.
                if (value < _fullnessScale.Red.MinValue)
                    value = _fullnessScale.Red.MinValue;

                if (value > _fullnessScale.Green.MaxValue)
                    value = _fullnessScale.Green.MaxValue;

                _character.CurrentValue = value;

                Stage = CalculateStage();
                CalculateFullness();

            }
        }

        /// <summary>
        /// The greatest fullness: the maximum of the green stage.
        /// </summary>
        public double MaxFullness
        {
            get { return _fullnessScale.Green.MaxValue; }
        }

        public FullnessmeterStage Stage { get; private set; }
        public bool IsFullness { get { return _character.IsFullness; } }

        /// <summary>
        /// The empty initial handlers let the meter raise these events without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event Action OnFullness = () => { };
        public event Action OnStarving = () => { };

        private void CalculateFullness()
        {
            // With green 70..100, reaching 100 sets the flag, dropping to 90 keeps it, and
            // dropping to 70 clears it. In between, the flag keeps its last state.
            if (_character.CurrentValue >= _fullnessScale.Green.MaxValue && !_character.IsFullness)
            {
                _character.IsFullness = true;
                OnFullness();
                return;
            }

            if(_character.CurrentValue <= _fullnessScale.Green.MinValue && _character.IsFullness)
            {
                _character.IsFullness = false;
                OnStarving();
            }
        }

        private FullnessmeterStage CalculateStage()
        {
            // The first stage containing the value wins. With red 0..30 and yellow 30..70, a value
            // of 30 maps to red.
            for (var node = _firstStage.Next; node!= _lastStage; node = node.Next)
            {
                if (_character.CurrentValue <= node.Data.Max && _character.CurrentValue >= node.Data.Min)
                {
                    return node.Data;
                }
            }

            throw new InvalidOperationException(
                string.Format("Не смогли определить этап сытости для значения {0}", _character.CurrentValue));
        }

        private void PushBackStage(FullnessmeterStage stage)
        {
            if (stage == null) throw new ArgumentNullException("stage");

            // Linked in just before the tail sentinel, so stages keep the order in which they are
            // pushed.
            var newNode = new StageNode
            {
                Data = stage,
                Prev = _lastStage.Prev,
                Next = _lastStage
            };
            newNode.Prev.Next = newNode;
            _lastStage.Prev = newNode;
        }
    }
}
