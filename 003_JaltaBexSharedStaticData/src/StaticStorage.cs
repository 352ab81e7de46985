using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Attributes;
using JaltaBex.Shared.StaticData.Types;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Indexes by id every object held in a [StaticObject] field of the static data, whether the
    /// field is an array or a single object.
    /// </summary>
    public class StaticStorage : IStaticStorage
    {
        private readonly Dictionary<string, BaseObject> _objects = new Dictionary<string, BaseObject>();

        public StaticData StaticData { get; }

        public StaticStorage(StaticData staticData)
        {
            StaticData = staticData ?? throw new ArgumentNullException(nameof(staticData));
            Init();
        }

        /// <summary>
        /// Levels are declared as the abstract ObjectLevel, so the serializer is told of Match3Level.
        /// </summary>
        public static StaticStorage LoadFromStringXml(string xml)
        {
            var serializer = new XmlSerializer(typeof(StaticData), new[] { typeof(Match3Level) });
            using (var reader = new StringReader(xml))
            {
                return new StaticStorage((StaticData) serializer.Deserialize(reader));
            }
        }

        /// <summary>
        /// Rebuilds the index; two objects with one id throw.
        /// </summary>
        public void Init()
        {
            _objects.Clear();
            foreach (var field in typeof(StaticData).GetFields())
            {
                if (field.GetCustomAttribute<StaticObjectAttribute>() == null)
                    continue;

                var value = field.GetValue(StaticData);
                var objects = value as BaseObject[] ?? (value is BaseObject single ? new[] { single } : new BaseObject[0]);
                foreach (var staticObject in objects)
                {
                    // XmlSerializer sets an absent list attribute to null instead of keeping the
                    // empty default that the constructors give.
                    staticObject.Subtypes = staticObject.Subtypes ?? new StaticSubtypes[0];
                    if (staticObject is Emotion emotion)
                        emotion.Actors = emotion.Actors ?? new string[0];
                    _objects.Add(staticObject.Id, staticObject);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no object of type T has the id.
        /// </summary>
        public T Get<T>(string id) where T : BaseObject
        {
            if (id != null && _objects.TryGetValue(id, out var staticObject) && staticObject is T result)
                return result;

            throw new KeyNotFoundException($"No static {typeof(T).Name} with id '{id}'");
        }

        public PricePack GetChangeNicknamePrice()
        {
            return StaticData.ChangeNicknamePrice;
        }
    }
}
