/*
 * Keeps a set of Action records for lookups and queries, and mirrors each successful Add and
 * Remove into the list the caller passed in so that list stays in step with the set. Queries
 * filter the set lazily, and one static dispatcher factory is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Actions;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using Action = JaltaBex.Shared.Dto.Entity.Action;

namespace JaltaBex.Shared.Bl
{
    public class ActionContainer
    {
        private readonly HashSet<Action> _actions;
        /// <summary>
        /// The caller's list is kept by reference and changed only through Add and Remove.
        /// Duplicates present at construction stay in it but collapse to one set entry.
        /// </summary>
        private readonly IList<Action> _originalActions;

        private static readonly ActionDispatcherFactory ActionDispatcherFactory = new ActionDispatcherFactory();

        public ActionContainer(IList<Action> actions)
        {
            if (actions == null)
            {
                throw new ArgumentNullException(nameof(actions));
            }
            _originalActions = actions;
            _actions = new HashSet<Action>(actions);
        }

        public bool Exists(string actionId)
        {
            return _actions.Any(x => x.Guid == actionId);
        }

        public bool TryGetAction(string actionId, out Action action)
        {
            // This is a linear scan by Guid. If several actions share a Guid, which one comes back
            // depends on set order.
            action = _actions.FirstOrDefault(x => x.Guid == actionId);
            return action != null;
        }

        public bool IsEmpty => !_actions.Any();
        public bool HasActionOfType(ActionType type)
        {
            return _actions.Any(x => x.Type == type);
        }

        public IEnumerable<Action> SelectBySourceObject(string objectId)
        {
            // Deferred query that reads the set only when enumerated, so a successful Add or
            // Remove while iterating the result makes the set enumerator throw.
            return _actions.Where(x => x.SourceId == objectId);
        }

        public IEnumerable<Action> SelectCompleted(DateTime onTime)
        {
            return _actions.Where(x => x.EndTime() <= onTime);
        }

        /// <summary>
        /// Picks the action with the earliest start plus duration in seconds, e.g. a 10:00 start
        /// with 300 beats a 09:50 start with 900. Returns null when the set is empty.
        /// </summary>
        public Action Shortest => _actions.OrderBy(x => x.StartTime.AddSeconds(x.Duration)).FirstOrDefault();

        public static ActionDispatcherFactory DispatcherFactory => ActionDispatcherFactory;

        public void Add(Action action)
        {
            // The list is touched only when the set changed, so re-adding an existing action never
            // duplicates it there.
            if (_actions.Add(action))
            {
                _originalActions.Add(action);
            }
        }

        public void Remove(Action action)
        {
            if (_actions.Remove(action))
            {
                _originalActions.Remove(action);
            }
        }
    }
}
