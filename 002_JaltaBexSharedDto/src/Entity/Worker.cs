/*
 * Worker record with a level, an unlocked flag and its own Technologies list. With no constructor,
 * that list starts null. Its ILevel methods map straight onto Level.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Worker : ILevel
    {
        public string ObjectId;
        public int Level;
        public bool IsUnlocked;
        public List<Technology> Technologies;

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
