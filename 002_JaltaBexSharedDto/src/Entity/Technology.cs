/*
 * Technology record keyed by ObjectId with a level and an unlocked flag. Its ILevel methods map
 * straight onto Level with no validation.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Technology : ILevel
    {
        public string ObjectId;
        public int Level;
        public bool IsUnlocked;

        public int GetLevel()
        {
            return Level;
        }

        public void SetLevel(int level)
        {
            Level = level;
        }
    }
}
